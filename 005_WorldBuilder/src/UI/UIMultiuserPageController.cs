/*
 * Shows the multiuser settings page: an enable toggle, an address field and a port field. Each is
 * loaded from the project settings and written back to them whenever it changes. The address and
 * port fields are enabled only while the toggle is on, both when the page is built and whenever
 * the toggle later changes.
 */
using Daltavio.Processes;
using WorldBuilder.Core;
using WorldBuilder.Core.Commands;
using WorldBuilder.Plugins;
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    public class UIMultiuserPageController : MonoBehaviour
    { 
        [SerializeField] private UIElementFactory m_ElementFactory;
        [SerializeField] private ReferenceProvider m_ReferenceProvider;

        private bool m_IsOpen;
        private VisualElement m_PageRoot;

        public void BuildPage(bool open, VisualElement pageRoot)
        {
            m_IsOpen = open;

            if (!open)
            {
                return;
            }

            pageRoot.Clear();
            m_PageRoot = pageRoot;
            BuildPageContent();
            
            m_IsOpen = true;
        }

        private void BuildPageContent()
        {
            m_ElementFactory.CreateLabelLocalized(m_PageRoot, "WORLD_MENU_MULTIUSER_LABEL", LabelStyles.Header1);
            
            // Unset values fall back to disabled, to port 8080, and, for the address, to whatever
            // ReadString returns without a default.
            var multiuserEnabled = m_ReferenceProvider.Project.ProjectSettings.ReadBool("MultiuserEnable", false);
            var activateToggle = m_ElementFactory.CreateToggleLocalized(m_PageRoot,"WORLD_MENU_MULTIUSER_ACTIVATE_TOGGLE", multiuserEnabled, ToggleStyles.Plain);

            var address = m_ReferenceProvider.Project.ProjectSettings.ReadString("MultiuserAddress");
            var addressTextField = m_ElementFactory.CreateTextFieldLocalized(m_PageRoot, "WORLD_MENU_MULTIUSER_ADDRESS", TextFieldStyles.Plain);
            // Set without notify so that filling the fields does not fire the change callbacks
            // registered below and write the settings straight back.
            addressTextField.SetValueWithoutNotify(address);
            addressTextField.SetEnabled(multiuserEnabled);

            var port = m_ReferenceProvider.Project.ProjectSettings.ReadInt("MultiuserPort", 8080);
            var portIntField = m_ElementFactory.CreateIntegerFieldLocalized(m_PageRoot, "WORLD_MENU_MULTIUSER_PORT");
            portIntField.SetValueWithoutNotify(port);
            portIntField.SetEnabled(multiuserEnabled);

            // Toggling switches both fields and stores the new flag in the same callback.
            activateToggle.RegisterValueChangedCallback(evt =>
            {
                addressTextField.SetEnabled(evt.newValue);
                portIntField.SetEnabled(evt.newValue);
                m_ReferenceProvider.Project.ProjectSettings.WriteBool("MultiuserEnable", evt.newValue, true);
            });

            addressTextField.RegisterValueChangedCallback(evt =>
            {
                // Every keystroke or edit is written to the settings at once from its callback.
                m_ReferenceProvider.Project.ProjectSettings.WriteString("MultiuserAddress", evt.newValue, true);   
            });

            portIntField.RegisterValueChangedCallback(evt =>
            {
                m_ReferenceProvider.Project.ProjectSettings.WriteInt("MultiuserPort", evt.newValue, true);   
            });
        }
    }
}
