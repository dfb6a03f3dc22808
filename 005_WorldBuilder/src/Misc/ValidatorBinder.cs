using System;
using UnityEngine.UIElements;

namespace WorldBuilder.Misc
{
    /// <summary>
    /// Marks a text field as invalid while its text fails a check.
    /// </summary>
    public static class ValidatorBinder
    {
        public const string INVALID_STYLE_NAME = "text-field-invalid";

        /// <summary>
        /// The check runs on the field's text now and on every change of it.
        /// </summary>
        public static void BindValidationToTextField(TextField textField, Func<string, bool> validator)
        {
            textField.EnableInClassList(INVALID_STYLE_NAME, !validator(textField.value));
            textField.RegisterValueChangedCallback(evt => textField.EnableInClassList(INVALID_STYLE_NAME, !validator(evt.newValue)));
        }
    }
}
