/*
 * Builds the tools settings page when it opens: clears the page root, adds a localized title, then
 * a path selection control bound to the builder settings under the "hopperPath" key.
 */
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
namespace WorldBuilder.UI
{
    public class UISettingsToolsPageController : MonoBehaviour
    {
        [SerializeField] private ReferenceProvider m_ReferenceProvider = default;
        [SerializeField] private UIElementFactory m_ElementFactory = default;
        private const string TOOLS_SETTINGS_PAGE_TITLE_KEY = "TOOLS_SETTINGS_PAGE_TITLE";

        public void BuildPage(bool open, VisualElement pageRoot)
        {
            if (!open)
            {
                return;
            }

            pageRoot.Clear();
            m_ElementFactory.CreateLabelLocalized(pageRoot, TOOLS_SETTINGS_PAGE_TITLE_KEY, LabelStyles.Header1);
            // The label and button texts here are literal strings, not localization keys like the
            // title's.
            m_ElementFactory.CreateSetApplicationPathGUI(pageRoot, "Hopper path", "Change Path", m_ReferenceProvider.BuilderSettings, "hopperPath", TextFieldStyles.CONTINUED_STYLE);
        }
    }
}
