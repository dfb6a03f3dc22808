using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.Themes;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Lists the custom themes shipped with the builder (the theme files in
    /// StreamingAssets/Themes, named by their file names), keeps whether a custom theme is used
    /// and which one, in the builder settings, and gives the builder's panels that theme.
    /// </summary>
    public class UICustomThemeLoader : MonoBehaviour, IUIThemeLoader
    {
        #region Const Fields
        public const string THEMES_FOLDER_NAME = "Themes";
        public const string THEME_FILE_EXTENSION = ".tss";
        public const string USE_CUSTOM_THEME_KEY = "useCustomTheme";
        public const string CUSTOM_THEME_NAME_KEY = "customThemeName";
        #endregion

        #region Serialized Fields
        [SerializeField] private ReferenceProvider m_ReferenceProvider;
        /// <summary>The panels' own theme, given back when no custom theme is used.</summary>
        [SerializeField] private ThemeStyleSheet m_DefaultTheme;
        #endregion

        #region Properties
        /// <summary>
        /// A theme can be chosen when at least one custom theme exists.
        /// </summary>
        public bool IsThemeSelectionAllowed => AvailableThemeNames.Count > 0;

        public bool UseSelectedTheme => m_ReferenceProvider.BuilderSettings.ReadBool(USE_CUSTOM_THEME_KEY, false);

        /// <summary>
        /// The theme names in name order.
        /// </summary>
        public List<string> AvailableThemeNames
        {
            get
            {
                string folder = Path.Combine(Application.streamingAssetsPath, THEMES_FOLDER_NAME);
                if (!Directory.Exists(folder))
                    return new List<string>();
                return Directory.GetFiles(folder, "*" + THEME_FILE_EXTENSION).Select(Path.GetFileNameWithoutExtension).OrderBy(name => name).ToList();
            }
        }
        #endregion

        #region Methods - Public
        public void SetUseSelectedTheme(bool useSelectedTheme)
        {
            m_ReferenceProvider.BuilderSettings.WriteBool(USE_CUSTOM_THEME_KEY, useSelectedTheme, true);
            ApplyTheme();
        }

        public bool DoesThemeExist(string themeName)
        {
            return AvailableThemeNames.Contains(themeName);
        }

        /// <summary>
        /// The stored theme while it exists, otherwise the first available one.
        /// </summary>
        public string GetCurrentThemeName()
        {
            string themeName = m_ReferenceProvider.BuilderSettings.ReadString(CUSTOM_THEME_NAME_KEY, "");
            return DoesThemeExist(themeName) ? themeName : AvailableThemeNames.FirstOrDefault();
        }

        /// <summary>
        /// The current theme's place among the available themes.
        /// </summary>
        public int GetCurrentThemeId()
        {
            return AvailableThemeNames.IndexOf(GetCurrentThemeName());
        }

        /// <summary>
        /// Makes the theme the current one and applies it; with save it is written to the settings
        /// file at once.
        /// </summary>
        public void ChangeTheme(string themeName, bool save)
        {
            m_ReferenceProvider.BuilderSettings.WriteString(CUSTOM_THEME_NAME_KEY, themeName, save);
            ApplyTheme();
        }
        #endregion

        #region Methods - Private
        private void Start()
        {
            if (UseSelectedTheme)
                ApplyTheme();
        }

        /// <summary>
        /// Gives the panels of the builder's documents the current theme, read from its file, while a
        /// custom theme is used, otherwise their own theme.
        /// </summary>
        private void ApplyTheme()
        {
            ThemeStyleSheet theme = UseSelectedTheme
                ? ThemeStyleSheet.Load(Path.Combine(Application.streamingAssetsPath, THEMES_FOLDER_NAME, GetCurrentThemeName() + THEME_FILE_EXTENSION))
                : m_DefaultTheme;
            foreach (UIDocument document in FindObjectsOfType<UIDocument>())
                document.panelSettings.themeStyleSheet = theme;
        }
        #endregion
    }
}
