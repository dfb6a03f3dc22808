/*
 * Lays out path rows. CreateRow makes the styled horizontal container with a labelled text field,
 * and each public method adds a button that opens SFB's StandaloneFileBrowser file dialog. The
 * chosen path is written to the text field's value, so the field's change callbacks see chosen
 * paths just as they see typed ones. CreateSetApplicationPathGUI ties the field to a settings key.
 * The other two methods filter the dialog by the given extensions: one returns the text field, and
 * the other returns a UIPathsElement that reads the field back as a list.
 */
using SFB;
using UnityEngine.UIElements;
using WorldBuilder.Settings;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds a row of a text field holding a path and a button that opens a file dialog; the
    /// chosen path is written into the text field.
    /// </summary>
    public class UISetPathGUIFactory
    {
        private const string SET_PATH_STYLE_NAME = "set-path";
        private const string SET_PATH_BUTTON_STYLE_NAME = "set-path-button";

        /// <summary>
        /// The text field starts with the path stored under parameterKey, and every change of it,
        /// typed or chosen, is stored there.
        /// </summary>
        public VisualElement CreateSetApplicationPathGUI(VisualElement parent, string label, string buttonLabel, ISettingsSystem settingsSystem, string parameterKey, UIContainerFactory containerFactory, UITextFieldFactory textFieldFactory, UIButtonFactory buttonFactory, TextFieldStyles textFieldStyles, string name)
        {
            VisualElement container = CreateRow(parent, label, containerFactory, textFieldFactory, textFieldStyles, name, out TextField textField);
            // Set without notifying, so loading the stored value does not write it straight back.
            // An unset key gives an empty field.
            textField.SetValueWithoutNotify(settingsSystem.ReadString(parameterKey, ""));
            // Runs on every change, so each typed character stores the whole current text under
            // the key.
            textField.RegisterValueChangedCallback(evt => settingsSystem.WriteString(parameterKey, evt.newValue, true));

            Button button = buttonFactory.CreateButton(container, buttonLabel);
            button.AddToClassList(SET_PATH_BUTTON_STYLE_NAME);
            // This dialog has no extension filters and no start folder, and only the first chosen
            // file is kept. A cancelled dialog leaves the field untouched.
            button.clicked += () => StandaloneFileBrowser.OpenFilePanelAsync(label, "", new ExtensionFilter[0], false, paths =>
            {
                if (paths.Length > 0)
                    textField.value = paths[0];
            });
            return container;
        }

        /// <summary>
        /// Passes the text field back to the caller through textField. The dialog picks a single
        /// file, so a choice replaces the field's text with one path.
        /// </summary>
        public VisualElement CreateSetPathGUI(VisualElement parent, string label, UIContainerFactory containerFactory, UITextFieldFactory textFieldFactory, UIButtonFactory buttonFactory, string extentionLabel, string[] extentions, out TextField textField, TextFieldStyles textFieldStyle, string name, string buttonLabel)
        {
            VisualElement container = CreateRow(parent, label, containerFactory, textFieldFactory, textFieldStyle, name, out TextField pathTextField);
            AddChooseButton(container, buttonFactory, buttonLabel, label, extentionLabel, extentions, false, pathTextField);
            textField = pathTextField;
            return container;
        }

        /// <summary>
        /// With multiplePaths the dialog may return several paths, which replace the text field's
        /// paths.
        /// </summary>
        public IUIPathsElement CreateSetPathsGUI(VisualElement parent, string label, UIContainerFactory containerFactory, UITextFieldFactory textFieldFactory, UIButtonFactory buttonFactory, bool multiplePaths, string extentionLabel, string[] extentions, TextFieldStyles textFieldStyle, string name, string buttonLabel)
        {
            VisualElement container = CreateRow(parent, label, containerFactory, textFieldFactory, textFieldStyle, name, out TextField textField);
            AddChooseButton(container, buttonFactory, buttonLabel, label, extentionLabel, extentions, multiplePaths, textField);
            return new UIPathsElement(textField);
        }

        /// <summary>
        /// The given label becomes the text field's label, and the callers also use it as the
        /// dialog's title.
        /// </summary>
        private VisualElement CreateRow(VisualElement parent, string label, UIContainerFactory containerFactory, UITextFieldFactory textFieldFactory, TextFieldStyles textFieldStyles, string name, out TextField textField)
        {
            VisualElement container = containerFactory.CreateContainer(parent, ContainerStyles.HorizontalDirection, name);
            container.AddToClassList(SET_PATH_STYLE_NAME);
            textField = textFieldFactory.CreateTextField(container, label, textFieldStyles);
            return container;
        }

        private void AddChooseButton(VisualElement container, UIButtonFactory buttonFactory, string buttonLabel, string title, string extentionLabel, string[] extentions, bool multiplePaths, TextField textField)
        {
            Button button = buttonFactory.CreateButton(container, buttonLabel);
            button.AddToClassList(SET_PATH_BUTTON_STYLE_NAME);
            button.clicked += () =>
            {
                // The filter is built at each click from the array captured when the row was made,
                // so later changes to that array's contents take effect.
                ExtensionFilter[] filters = { new ExtensionFilter(extentionLabel, extentions) };
                StandaloneFileBrowser.OpenFilePanelAsync(title, "", filters, multiplePaths, paths =>
                {
                    if (paths.Length > 0)
                        textField.value = string.Join(UIPathsElement.PATH_SEPARATOR, paths);
                });
            };
        }
    }
}
