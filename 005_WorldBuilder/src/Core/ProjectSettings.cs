/*
 * Plain serializable data for a project's settings: creator and legal details, display metadata, a
 * domain and a multi-user switch, stored in the file named by PROJECT_SETTINGS_FILE_NAME.
 */
using UnityEngine;

namespace WorldBuilder.Core
{
    [System.Serializable]
    public class ProjectSettings
    {
        public const string PROJECT_SETTINGS_FILE_NAME = "projectSettings.json";

        public CreatorInfo CreatorInfo;
        public MetaInfos MetaInfos;
        public string Domain;
        public bool IsMultiUser;
    }

    [System.Serializable]
    public class CreatorInfo
    {
        public string UUID;
        public bool LegalNoticeAsLink;
        public string LegalNotice;
        public string Copyright;
    }

    [System.Serializable]
    public class MetaInfos
    {
        public bool IsNameVisible;
        /// <summary>
        /// A Unity Color, which is why UnityEngine is imported.
        /// </summary>
        public Color NameColor;
        public string Name;
        public string Description;
        public string IconAddress;
        public string PortalModelAddress;
        public string PortalTextureAddress;
    }
}
