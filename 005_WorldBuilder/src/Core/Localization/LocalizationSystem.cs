using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace WorldBuilder.Core.Localization
{
    /// <summary>
    /// Gives the texts of one language, read from the strings file
    /// StreamingAssets/Localization/&lt;language&gt;.json (a JSON object of key and text) on the
    /// first request. A named argument fills each {NAME} placeholder of the text.
    /// </summary>
    public class LocalizationSystem : MonoBehaviour, ILocalizationSystem
    {
        #region Const Fields
        public const string LOCALIZATION_FOLDER_NAME = "Localization";
        #endregion

        #region Serialized Fields
        [SerializeField] private string m_Language = "en";
        #endregion

        #region Fields
        private Dictionary<string, string> m_Texts;
        #endregion

        #region Methods - Public
        /// <summary>
        /// An unknown key, and a null one, gives the key itself.
        /// </summary>
        public string Localize(string key, Dictionary<string, string> arguments = null)
        {
            if (m_Texts == null)
                m_Texts = Load(m_Language);

            string text = key != null && m_Texts.TryGetValue(key, out string found) ? found : key;
            if (arguments != null && text != null)
            {
                foreach (KeyValuePair<string, string> argument in arguments)
                    text = text.Replace("{" + argument.Key + "}", argument.Value);
            }
            return text;
        }
        #endregion

        #region Methods - Private
        private static Dictionary<string, string> Load(string language)
        {
            string path = Path.Combine(Application.streamingAssetsPath, LOCALIZATION_FOLDER_NAME, language + ".json");
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
        }
        #endregion
    }
}
