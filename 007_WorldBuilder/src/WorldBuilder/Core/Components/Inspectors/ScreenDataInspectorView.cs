/*
 * Base inspector for screen components, also extended by the image and video screen views. It
 * builds a three-tab screen type selector, height and width fields in metres, and a shadow on/off
 * selector. The chosen screen type decides which size fields are editable, both when the panel is
 * built and when a type tab is clicked. The two size fields are kept as members so the type tabs
 * and each other's change handlers can reach them after creation.
 */
using System;
using UnityEngine;
using CyvaZo;
using UnityEngine.UIElements;

namespace WorldBuilder.Core.Components.Inspectors
{
    public class ScreenDataInspectorView : GenericDataComponentInspectorViewBase<ScreenData>
    {
        /// <summary>
        /// Held so that the width field's handler and OnScreenTypeChanged can update it. It is
        /// replaced every time the entries are created.
        /// </summary>
        private FloatField m_HeightField = null;
        private FloatField m_WidthField = null;

        public ScreenDataInspectorView(Texture2D icon) : base(icon)
        {
        }

        protected override void CreateInspectorEntries(UnityEngine.UIElements.VisualElement window, Plugins.IReferenceProvider referenceProvider, Plugins.UI.IUIElementFactory elementFactory, ScreenData instance)
        {
            // Nothing is built when any of these three is null. referenceProvider is not checked
            // here, yet AddScreenTypeSelectionEntry reads its IconProvider.
            if (window != null && elementFactory != null && instance != null)
            {
                elementFactory.CreateLabel(window, "Screen Type", UI.LabelStyles.InspectorDesc);
                var screenTypeSelection = elementFactory.CreateInspectorTabSelection(window, false);
                AddScreenTypeSelectionEntry(referenceProvider, screenTypeSelection, instance, ScreenData.ScreenTypes.Perspective, "#FIXED_WIDTH", "LockedWidth");
                AddScreenTypeSelectionEntry(referenceProvider, screenTypeSelection, instance, ScreenData.ScreenTypes.Orthographic, "#FIXED_HEIGHT", "LockedHeight");
                AddScreenTypeSelectionEntry(referenceProvider, screenTypeSelection, instance, ScreenData.ScreenTypes.Fit, "#FIXED_WIDTH_AND_HEIGHT", "LockedWidthAndHeight");
                // The tab index is the screen type's position in Enum.GetValues, which orders
                // values by their underlying number. It matches the right tab only while the three
                // tabs above are added in that same order.
                int selectionIndex = Array.IndexOf(Enum.GetValues(typeof(ScreenData.ScreenTypes)), instance.ScreenType);
                screenTypeSelection.SelectNoNotify(selectionIndex);

                // After a height edit, the width field is reset from instance.Width so it shows
                // whatever width the data holds afterwards. m_WidthField is assigned below, before
                // any user edit can run this handler.
                m_HeightField = elementFactory.CreateInspectorFloatFieldLocalized(window, "HEIGHT", instance.Height, (x, y) => { instance.ChangeHeight(y, false); m_WidthField.value = instance.Width; }, "m");
                // Height is editable for Orthographic and Fit, and width (below) for Perspective
                // and Fit. This is the same rule OnScreenTypeChanged applies when the type is
                // switched.
                if (instance.ScreenType == ScreenData.ScreenTypes.Orthographic || instance.ScreenType == ScreenData.ScreenTypes.Fit)
                    m_HeightField.SetEnabled(true);
                else
                    m_HeightField.SetEnabled(false);

                m_WidthField = elementFactory.CreateInspectorFloatFieldLocalized(window, "WIDTH", instance.Width, (x, y) => { instance.ChangeWidth(y, false); m_HeightField.value = instance.Height; }, "m");
                if (instance.ScreenType == ScreenData.ScreenTypes.Perspective || instance.ScreenType == ScreenData.ScreenTypes.Fit)
                    m_WidthField.SetEnabled(true);
                else
                    m_WidthField.SetEnabled(false);

                elementFactory.CreateLabel(window, "Has Shadow", UI.LabelStyles.InspectorDesc);
                var shadowSelection = elementFactory.CreateInspectorTabSelection(window, false);
                shadowSelection.Add("on", () => { instance.ChangeHasShadow(true); });
                shadowSelection.Add("off", () => { instance.ChangeHasShadow(false); });
                // Tab 0 is "on" and tab 1 "off"; the state is shown without calling
                // ChangeHasShadow.
                shadowSelection.SelectNoNotify(instance.HasShadow ? 0 : 1);
            }
        }

        /// <summary>
        /// Updates which size fields are editable after a type switch: Perspective leaves only
        /// width editable, Orthographic only height, and Fit both. Both fields must already have
        /// been created by CreateInspectorEntries.
        /// </summary>
        void OnScreenTypeChanged(ScreenData.ScreenTypes value)
        {
            if (value == ScreenData.ScreenTypes.Perspective)
            {
                m_HeightField.SetEnabled(false);
                m_WidthField.SetEnabled(true);
            }
            else if (value == ScreenData.ScreenTypes.Orthographic)
            {
                m_HeightField.SetEnabled(true);
                m_WidthField.SetEnabled(false);
            }
            else if (value == ScreenData.ScreenTypes.Fit)
            {
                m_HeightField.SetEnabled(true);
                m_WidthField.SetEnabled(true);
            }
        }

        /// <summary>
        /// Adds one screen-type tab, looking up its icon by name. Clicking the tab stores the type
        /// on the data first and then updates which size fields can be edited.
        /// </summary>
        void AddScreenTypeSelectionEntry(Plugins.IReferenceProvider referenceProvider, UI.IUISelection selection, ScreenData instance, ScreenData.ScreenTypes screenType, string tooltipKey, string iconName)
        {
            var iconOfScreenType = referenceProvider.IconProvider.GetIconByName(iconName);
            selection.Add(tooltipKey, iconOfScreenType, () => { instance.ChangeScreenType(screenType); OnScreenTypeChanged(screenType); });
        }
    }
}
