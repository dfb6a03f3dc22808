/*
 * Builds a UI Toolkit Button in one call and returns it. CreateButton sets the name, text and
 * tooltip, then adds an optional icon child and an optional sub caption child. It then turns each
 * set ButtonStyles flag into a USS class through AddStyleClass, and last attaches the button to
 * the parent. The factory keeps no state besides constants, so one instance can be shared and its
 * calls can come in any order.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds buttons with an optional icon and sub caption and adds them to their parent; each
    /// style flag adds its style class.
    /// </summary>
    public class UIButtonFactory
    {
        /// <summary>
        /// Names of the child elements, so callers can find these parts later, for example with
        /// button.Q("Icon").
        /// </summary>
        private const string ICON_ELEMENT_NAME = "Icon";
        private const string SUB_CAPTION_ELEMENT_NAME = "SubCaption";
        private const string ICON_STYLE_NAME = "button-icon";
        private const string SUB_CAPTION_STYLE_NAME = "button-sub-caption";

        /// <summary>
        /// USS classes, one per ButtonStyles flag; the pairing of flag and class is made in the
        /// AddStyleClass calls of CreateButton.
        /// </summary>
        private const string SMALL_BUTTON_STYLE_NAME = "button-small";
        private const string LARGE_BUTTON_STYLE_NAME = "button-large";
        private const string TILED_BUTTON_STYLE_NAME = "button-tiled";
        private const string ICON_ONLY_BUTTON_STYLE_NAME = "button-icon-only";
        private const string ICON_FIT_CONTENT_BUTTON_STYLE_NAME = "button-icon-fit-content";
        private const string DROPDOWN_MENU_BUTTON_STYLE_NAME = "button-dropdown-menu";
        private const string MANAGED_BY_PARENT_WIDTH_BUTTON_STYLE_NAME = "button-managed-by-parent-width";
        private const string FOLD_OUT_VERTICAL_BUTTON_STYLE_NAME = "button-fold-out-vertical";
        private const string PRIMARY_BUTTON_STYLE_NAME = "button-primary";
        private const string ASSET_MANAGEMENT_DIALOG_BUTTON_STYLE_NAME = "button-asset-management-dialog";
        private const string HALF_HEIGHT_BUTTON_STYLE_NAME = "button-half-height";
        private const string MARGIN_RIGHT_BUTTON_STYLE_NAME = "button-margin-right";
        private const string MARGIN_BOTTOM_BUTTON_STYLE_NAME = "button-margin-bottom";

        /// <summary>
        /// The icon is the texture, else the sprite; without either the button has no icon
        /// element. An empty or null sub caption adds no sub caption label.
        /// </summary>
        public Button CreateButton(VisualElement parent, string labelText, ButtonStyles styles = ButtonStyles.None, string name = "", string tooltip = "", Texture2D iconTexture = null, Sprite iconSprite = null, string subCaption = "")
        {
            Button button = new Button();
            button.name = name;
            button.text = labelText;
            button.tooltip = tooltip;

            // A given texture wins over a given sprite; when both are passed, the sprite is
            // ignored.
            if (iconTexture != null || iconSprite != null)
            {
                VisualElement icon = new VisualElement();
                icon.name = ICON_ELEMENT_NAME;
                icon.AddToClassList(ICON_STYLE_NAME);
                icon.style.backgroundImage = iconTexture != null ? new StyleBackground(iconTexture) : new StyleBackground(iconSprite);
                button.Add(icon);
            }

            // The icon is added before this label, so it comes first among the button's children.
            if (!string.IsNullOrEmpty(subCaption))
            {
                Label subCaptionLabel = new Label(subCaption);
                subCaptionLabel.name = SUB_CAPTION_ELEMENT_NAME;
                subCaptionLabel.AddToClassList(SUB_CAPTION_STYLE_NAME);
                button.Add(subCaptionLabel);
            }

            // Each flag is checked on its own, so flags combine: Small | PRIMARY adds both
            // "button-small" and "button-primary". A flag that is not checked here adds no class.
            AddStyleClass(button, ButtonStyles.Small, styles, SMALL_BUTTON_STYLE_NAME);
            AddStyleClass(button, ButtonStyles.Large, styles, LARGE_BUTTON_STYLE_NAME);
            AddStyleClass(button, ButtonStyles.Tiled, styles, TILED_BUTTON_STYLE_NAME);
            AddStyleClass(button, ButtonStyles.IconOnly, styles, ICON_ONLY_BUTTON_STYLE_NAME);
            AddStyleClass(button, ButtonStyles.ICON_FIT_CONTENT, styles, ICON_FIT_CONTENT_BUTTON_STYLE_NAME);
            AddStyleClass(button, ButtonStyles.DropdownMenu, styles, DROPDOWN_MENU_BUTTON_STYLE_NAME);
            AddStyleClass(button, ButtonStyles.MANAGED_BY_PARENT_WIDTH_STYLE, styles, MANAGED_BY_PARENT_WIDTH_BUTTON_STYLE_NAME);
            AddStyleClass(button, ButtonStyles.FOLD_OUT_VERTICAL, styles, FOLD_OUT_VERTICAL_BUTTON_STYLE_NAME);
            AddStyleClass(button, ButtonStyles.PRIMARY, styles, PRIMARY_BUTTON_STYLE_NAME);
            AddStyleClass(button, ButtonStyles.AssetManagementDialog, styles, ASSET_MANAGEMENT_DIALOG_BUTTON_STYLE_NAME);
            AddStyleClass(button, ButtonStyles.HalfHeight, styles, HALF_HEIGHT_BUTTON_STYLE_NAME);
            AddStyleClass(button, ButtonStyles.MarginRight, styles, MARGIN_RIGHT_BUTTON_STYLE_NAME);
            AddStyleClass(button, ButtonStyles.MarginBottom, styles, MARGIN_BOTTOM_BUTTON_STYLE_NAME);

            // With a null parent the button is only returned, and the caller has to place it in a
            // tree.
            parent?.Add(button);
            return button;
        }

        private void AddStyleClass(Button button, ButtonStyles checkStyle, ButtonStyles styles, string className)
        {
            // Any shared bit counts as a match. For example, styles = Small | Large checked
            // against Large gives a nonzero result, so the Large class is added.
            if ((styles & checkStyle) != 0)
                button.AddToClassList(className);
        }
    }
}
