/*
 * Builds selections on top of UISelection, handing each the element that holds its entries and the
 * style class those entries get. A list lives in a scroll view from the scroll view factory, and a
 * tab bar in a horizontal element. The inspector variant wraps a tab bar in a row, so the tab bar
 * and an optional signal connector share one line.
 */
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
using WorldBuilder.Signals;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds selections: a scrolling list, a tab bar, and the inspector's tab bar with an
    /// optional signal connector beside it.
    /// </summary>
    public class UISelectionFactory
    {
        private const string LIST_ENTRY_STYLE_NAME = "selection-list-entry";
        private const string TAB_SELECTION_STYLE_NAME = "tab-selection";
        private const string TAB_ENTRY_STYLE_NAME = "tab-selection-entry";
        private const string INSPECTOR_TAB_SELECTION_STYLE_NAME = "tab-selection-inspector";
        private const string INSPECTOR_ENTRY_STYLE_NAME = "data-component-inspector-entry";

        public IUISelection CreateSelectionList(VisualElement parent, UIScrollViewFactory scrollViewFactory, ScrollViewMode scrollViewMode, ScrollViewStyles scrollViewStyle, string name)
        {
            ScrollView scrollView = scrollViewFactory.CreateScrollView(parent, scrollViewMode, scrollViewStyle, name);
            // A list is never multi-selection; only tab bars let the caller choose.
            return new UISelection(scrollView, false, LIST_ENTRY_STYLE_NAME);
        }

        public IUISelection CreateTabSelection(VisualElement parent, bool isMultiSelection, string name)
        {
            VisualElement root = new VisualElement();
            root.name = name;
            root.style.flexDirection = FlexDirection.Row;
            root.AddToClassList(TAB_SELECTION_STYLE_NAME);
            // With a null parent the tab bar is built but left unattached, and the caller must add
            // selection.Root itself.
            parent?.Add(root);
            return new UISelection(root, isMultiSelection, TAB_ENTRY_STYLE_NAME);
        }

        /// <summary>
        /// The tab bar sits in a row of its own, where the signal connector, if one is given, is
        /// placed after it.
        /// </summary>
        public IUISelection CreateInspectorTabSelection(IReferenceProvider referenceProvider, UISignalConnectorFactory signalConnectorFactory, VisualElement parent, bool isMultiSelection, string name, SignalConnector signalConnector)
        {
            VisualElement row = new VisualElement();
            row.style.flexDirection = FlexDirection.Row;
            row.AddToClassList(INSPECTOR_ENTRY_STYLE_NAME);
            parent?.Add(row);

            // Reusing the plain tab bar gives inspector tabs the same entry style, with the
            // inspector class added only on the root.
            IUISelection selection = CreateTabSelection(row, isMultiSelection, name);
            selection.Root.AddToClassList(INSPECTOR_TAB_SELECTION_STYLE_NAME);
            // Growing to fill the row pushes any signal connector to the row's right end.
            selection.Root.style.flexGrow = 1f;

            if (signalConnector != null)
                signalConnectorFactory.CreateSignalConnector(referenceProvider, row, signalConnector);

            return selection;
        }
    }
}
