using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UIElements;
using WorldBuilder.Core.Components;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Wraps a dropdown listing the scene's objects that have a component of the filter type
    /// (all objects without a filter), keeping object list and choice list at matching indices.
    /// </summary>
    public class UIObjectSelectionDropdownField : IUIObjectSelectionDropdownField
    {
        private readonly DropdownField m_DropdownField;
        private readonly List<ObjectIdentifierData> m_Objects;

        /// <summary>
        /// With createNoneEntry the first entry stands for no object, and choosing it passes null
        /// to the callback; an id that matches no object selects the first entry.
        /// </summary>
        public UIObjectSelectionDropdownField(UIDropdownFactory dropdownFactory, VisualElement parent,
                                              DropdownStyles dropdownStyles, LabelStyles labelStyles,
                                              string label, Guid selectedObjectId, Type filterDataType,
                                              Action<ObjectIdentifierData> onSelectedCallback,
                                              bool createNoneEntry, string noneEntryLabel)
        {
            m_Objects = ObjectManager.Instance.Objects
                .Where(obj => filterDataType == null || obj.gameObject.GetComponent(filterDataType) != null)
                .ToList();
            List<string> names = m_Objects.Select(obj => obj.Name).ToList();

            if (createNoneEntry)
            {
                m_Objects.Insert(0, null);
                names.Insert(0, noneEntryLabel);
            }

            int index = Math.Max(0, m_Objects.FindIndex(obj => obj != null && obj.Guid == selectedObjectId));

            m_DropdownField = dropdownFactory.CreateDropdownField(parent, label, names, index, dropdownStyles, labelStyles);
            m_DropdownField.RegisterValueChangedCallback(evt =>
            {
                int i = m_DropdownField.index;
                if (i >= 0 && i < m_Objects.Count)
                    onSelectedCallback?.Invoke(m_Objects[i]);
            });
        }
    }
}
