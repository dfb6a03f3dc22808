/*
 * Builds the themes settings page: a localized title, a toggle for using a selected theme, and a
 * dropdown of the available theme names. Toggle changes go straight to the theme loader and also
 * enable or disable the dropdown. Picking a theme opens a yes/no confirmation, and confirming
 * applies it through the loader. Declining, or choosing a name the loader does not know, puts the
 * dropdown back on the current theme without raising its change callback again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
namespace WorldBuilder.UI
{
    public class UISettingsThemesPageController : MonoBehaviour
    {
        [SerializeField] private ReferenceProvider m_ReferenceProvider = default;
        [SerializeField] private UICustomThemeLoader m_ThemeLoader = default;
        [SerializeField] private UIElementFactory m_ElementFactory = default;
        [SerializeField] private PopupSystem m_PopupSystem = default;
        private const string THEMES_SETTINGS_PAGE_TITLE_KEY = "THEMES_SETTINGS_PAGE_TITLE";
        private const string THEMES_SETTINGS_PAGE_USE_CUSTOM_THEME_KEY = "THEMES_SETTINGS_PAGE_USE_CUSTOM_THEME";
        private const string THEMES_SETTINGS_PAGE_THEME_SELECTION_KEY = "THEMES_SETTINGS_PAGE_THEME_SELECTION";
        private const string THEMES_SETTINGS_PAGE_CONFIRM_TITLE_KEY = "THEMES_SETTINGS_PAGE_CONFIRM_TITLE";
        private const string THEMES_SETTINGS_PAGE_CONFIRM_TEXT_KEY = "THEMES_SETTINGS_PAGE_CONFIRM_TEXT";
        /// <summary>
        /// False when no theme loader is assigned, so callers can ask before the page is built.
        /// </summary>
        public bool IsThemeSelectionAllowed => m_ThemeLoader != null && m_ThemeLoader.IsThemeSelectionAllowed;

        public void BuildPage(bool open, VisualElement pageRoot)
        {
            // Building happens only when the page opens; on close, the existing content is kept.
            if (!open)
            {
                return;
            }

            // Clearing first makes each reopen rebuild the page from the loader's current state
            // instead of appending a second set of controls.
            pageRoot.Clear();
            m_ElementFactory.CreateLabelLocalized(pageRoot, THEMES_SETTINGS_PAGE_TITLE_KEY, LabelStyles.Header1);
            var useCustomTheme = m_ElementFactory.CreateToggleLocalized(pageRoot, THEMES_SETTINGS_PAGE_USE_CUSTOM_THEME_KEY, m_ThemeLoader.UseSelectedTheme, ToggleStyles.NONE);
            useCustomTheme.RegisterValueChangedCallback(evt =>
            {
                m_ThemeLoader.SetUseSelectedTheme(evt.newValue);
            });
            var themeSelectionDropdown = m_ElementFactory.CreateDropdownFieldLocalized(pageRoot, THEMES_SETTINGS_PAGE_THEME_SELECTION_KEY, m_ThemeLoader.AvailableThemeNames, m_ThemeLoader.GetCurrentThemeId(), DropdownStyles.Normal, LabelStyles.Normal);
            themeSelectionDropdown.RegisterValueChangedCallback(evt =>
            {
                DropDownValueChangedCallback(themeSelectionDropdown, evt.newValue);
            });
            // The dropdown's enabled state is set one frame after the build, from the loader's
            // current flag.
            StartCoroutine(SetInitialDropdownStatusCoroutine(themeSelectionDropdown));
            // This second handler on the same toggle keeps the dropdown's enabled state in step
            // with later toggle changes.
            useCustomTheme.RegisterValueChangedCallback(evt =>
            {
                themeSelectionDropdown.SetEnabled(evt.newValue);
            });
        }

        private void DropDownValueChangedCallback(DropdownField dropdown, string newValue)
        {
            if (m_ThemeLoader.DoesThemeExist(newValue))
            {
                // The localized confirmation text substitutes these two keys; switching from Dark
                // to Light, for example, fills in Dark as the active name and Light as the new
                // one.
                var replacements = new Dictionary<string, string>
                {
                    { "ACTIVE_THEME_NAME", m_ThemeLoader.GetCurrentThemeName() },
                    { "NEW_THEME_NAME", newValue }
                };
                m_PopupSystem.ShowYesNoPopup(
                    m_ReferenceProvider.LocalizationSystem.Localize(THEMES_SETTINGS_PAGE_CONFIRM_TITLE_KEY),
                    m_ReferenceProvider.LocalizationSystem.Localize(THEMES_SETTINGS_PAGE_CONFIRM_TEXT_KEY, replacements),
                    () => { ChangeTheme(newValue); },
                    () =>
                    {
                        // SetValueWithoutNotify keeps this revert from raising the change
                        // callback, which would otherwise open the popup again.
                        dropdown.SetValueWithoutNotify(m_ThemeLoader.GetCurrentThemeName());
                    });
            }
            else
            {
                dropdown.SetValueWithoutNotify(m_ThemeLoader.GetCurrentThemeName());
            }
        }

        private void ChangeTheme(string name)
        {
            m_ThemeLoader.ChangeTheme(name, true);
        }

        private IEnumerator SetInitialDropdownStatusCoroutine(DropdownField dropdown)
        {
            yield return null;
            dropdown.SetEnabled(m_ThemeLoader.UseSelectedTheme);
        }
    }
}
