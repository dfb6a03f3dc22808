/*
 * Toggles test mode only when the hopper path setting names a file that exists. Otherwise it shows
 * a localized popup with an OK button and a button that opens the Tools page of the settings menu.
 * The sidebar and settings controllers are passed in so that button can navigate. Do returns true
 * on both paths, so a missing hopper never counts as a failed command.
 */
using System.IO;
using UnityEngine;
using WorldBuilder.Plugins;
using WorldBuilder.UI;

namespace WorldBuilder.Core.Commands
{
    public class ToggleTestModeCommand : Command
    {
        public ToggleTestModeCommand(UISideBarController sideBarController, UISettingsMenuController settingsMenuController)
        {
            m_SideBarController = sideBarController;
            m_SettingsMenuController = settingsMenuController;
        }


        public override bool Do(IReferenceProvider referenceProvider)
        {
            // An unset key reads as the empty default and leads to the popup.
            string hopperPath = referenceProvider.BuilderSettings.ReadString(TestModeManager.SETTINGS_HOPPER_PATH_KEY, "");
            if (string.IsNullOrEmpty(hopperPath) || !File.Exists(hopperPath))
            {
                ShowInfoPopup(referenceProvider);
                return true;
            }

            // The manager is looked up in the scene on each call; if none is found, nothing
            // toggles.
            var testModeManager = Object.FindObjectOfType<TestModeManager>();
            testModeManager?.ToggleTestMode();
            return true;
        }

        private void ShowInfoPopup(IReferenceProvider referenceProvider)
        {
            string title = referenceProvider.LocalizationSystem.Localize("HOPPER_NOT_FOUND_POPUP_TITLE");
            string okButtonLabel = referenceProvider.LocalizationSystem.Localize("POPUP_BUTTON_OK");
            string gotoHopperSettingsButtonLabel = referenceProvider.LocalizationSystem.Localize("HOPPER_NOT_FOUND_POPUP_GO_THERE_BUTTON");
            string message = referenceProvider.LocalizationSystem.Localize("HOPPER_NOT_FOUND_POPUP_TEXT");

            // The OK button gets no click handler of its own here.
            var closePopupButton = new PopupButton { label = okButtonLabel };
            var gotoHopperSettingsButton = new PopupButton { label = gotoHopperSettingsButtonLabel };
            gotoHopperSettingsButton.onClick += () =>
            {
                // Settings is opened in the sidebar first, then its Tools entry.
                m_SideBarController.OpenMenuItem("Settings");
                m_SettingsMenuController.OpenMenuItem("Tools");
            };

            var buttons = new PopupButton[] { closePopupButton, gotoHopperSettingsButton };
            referenceProvider.PopupSystem.ShowEmptyPopup(title, buttons, message);
        }

        private UISideBarController m_SideBarController;
        private UISettingsMenuController m_SettingsMenuController;
    }
}
