/*
 * Builds a UI Toolkit TreeView over the scene objects held by an ObjectManager and wraps it in a
 * UIHierarchyTreeView. Each row is a plain element that is rebuilt on every bind. The tree item id
 * is looked up in ObjectManager.Objects, and the row shows an icon taken from that object's last
 * data component, followed by its name.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Core.Components;
using WorldBuilder.Core.Localization;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;

namespace WorldBuilder.UI
{
    [Serializable]
    public class UIHierachyTreeViewFactory
    {
        /// <summary>
        /// Must be set in the Inspector. Its Objects collection is read by id on every row bind,
        /// and it is also handed to the returned wrapper.
        /// </summary>
        [SerializeField] private ObjectManager m_ObjectManager;
        /// <summary>
        /// Supplies the row icons through GetDataComponentIcon.
        /// </summary>
        [SerializeField] private UIInspectorController m_InspectorController;

        const string OBJECT_HIERARCHY_ENTRY_LABEL_STYLE_NAME = "object-hierarchy-entry-label";
        const string OBJECT_HIERARCHY_ENTRY_ICON_STYLE_NAME = "object-hierarchy-entry-icon";

        public IUIHierarchyTreeView CreateHierarchyTreeView(UIElementFactory elementFactory, VisualElement parent, SelectionType selectionType, Func<ObjectIdentifierData, IManipulator> addManipulator, bool isReorderable)
        {
            TreeView tree = new TreeView();

            tree.makeItem = () => { return MakeItem(elementFactory); };
            // The lambda reads the m_ObjectManager field at bind time rather than at creation, and
            // it captures this tree and addManipulator.
            tree.bindItem = (VisualElement element, int index) => { BindItem(element, index, tree, m_ObjectManager, addManipulator); };
            tree.autoExpand = true;
            tree.horizontalScrollingEnabled = true;
            tree.selectionType = selectionType;
            // Matches the 35-pixel row container height set in BindItem; keep the two values in
            // step.
            tree.fixedItemHeight = 35;
            tree.reorderable = isReorderable;
            parent.Add(tree);

            return new UIHierarchyTreeView(tree, m_ObjectManager);
        }

        private VisualElement MakeItem(UIElementFactory elementFactory)
        {
            return new VisualElement();
        }

        private void BindItem(VisualElement element, int index, TreeView treeView, ObjectManager objectManager, Func<ObjectIdentifierData, IManipulator> addManipulator)
        {
            // Converts the visible row index to the item id. That id is used as the key into
            // objectManager.Objects, so tree item ids must match that collection's keys.
            int id = treeView.GetIdForIndex(index);
            ObjectIdentifierData obj = objectManager.Objects[id];

            // TreeView reuses row elements, so existing children are removed before rebuilding.
            // Without this, a recycled row would show the old content next to the new.
            element.Clear();

            VisualElement mainContainer = new VisualElement();
            mainContainer.style.flexDirection = FlexDirection.Row;
            mainContainer.style.height = 35;
            element.Add(mainContainer);
            if (addManipulator != null)
            {
                // A fresh manipulator is built for each bind and attached to the newly created
                // container. It is therefore dropped with the cleared content on the next bind
                // instead of piling up.
                mainContainer.AddManipulator(addManipulator.Invoke(obj));
            }
            VisualElement icon = new VisualElement();
            icon.style.backgroundImage = GetIcon(obj);
            icon.AddToClassList(OBJECT_HIERARCHY_ENTRY_ICON_STYLE_NAME);
            mainContainer.Add(icon);
            Label label = new Label();
            label.text = obj.Name;
            label.AddToClassList(OBJECT_HIERARCHY_ENTRY_LABEL_STYLE_NAME);
            mainContainer.Add(label);
        }

        private Texture2D GetIcon(ObjectIdentifierData obj)
        {
            // Uses the last DataComponentBase on the object's GameObject. With none attached,
            // comps.Length - 1 is -1 and the indexing throws.
            DataComponentBase[] comps = obj.gameObject.GetComponents<DataComponentBase>();
            return m_InspectorController.GetDataComponentIcon(comps[comps.Length - 1]);
        }
    }

}
