/*
 * Carries the values gathered for one asset import; the constructor copies each argument into a
 * get-only property and turns both path sequences into lists.
 */
using System.Collections.Generic;
using System.Linq;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// What the import panel collects for one asset: its type and description, the creator, the
    /// licence, the chosen thumbnail files and the chosen asset files.
    /// </summary>
    public class ImportData
    {
        #region Public Properties

        public AssetTypes AssetType { get; }
        public string Name { get; }
        public string Description { get; }
        public string IconPath { get; }
        /// <summary>
        /// Get-only stops reassignment, but the list itself stays open to Add and Remove by any
        /// holder.
        /// </summary>
        public List<string> ThumbnailPaths { get; }
        public string CreatorName { get; }
        public string CreatorIconPath { get; }
        public string CreatorUrl { get; }
        public string License { get; }
        public List<string> AssetPaths { get; }

        #endregion Public Properties

        #region Public Constructors

        public ImportData(AssetTypes assetType, string name, string description, string iconPath, IEnumerable<string> thumbnailPaths,
            string creatorName, string creatorIconPath, string creatorUrl, string license, IEnumerable<string> assetPaths)
        {
            AssetType = assetType;
            Name = name;
            Description = description;
            IconPath = iconPath;
            // A null sequence stays null rather than becoming an empty list; otherwise ToList
            // makes a new list, so later changes to the passed sequence do not show here.
            ThumbnailPaths = thumbnailPaths?.ToList();
            CreatorName = creatorName;
            CreatorIconPath = creatorIconPath;
            CreatorUrl = creatorUrl;
            License = license;
            AssetPaths = assetPaths?.ToList();
        }

        #endregion Public Constructors
    }
}
