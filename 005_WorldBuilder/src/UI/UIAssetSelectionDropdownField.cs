/*
 * Builds a dropdown that lists every asset of one type found by AssetDatabase.Instance.Search,
 * with an optional leading "none" choice, and reports the chosen Asset through a callback. The
 * asset list and the dropdown's choices are kept in the same order, so the dropdown's index picks
 * the matching asset. SetValueWithoutNotify uses the same pairing to select a choice by asset id
 * without raising the change event.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;
using System.Collections.Generic;
using System.Linq;
using WorldBuilder.AssetManagment;
using WorldBuilder.Plugins;

namespace WorldBuilder.UI
{
    public class UIAssetSelectionDropdownField : IUIAssetSelectionDropdownField
    {
        public DropdownField DropdownField { get { return m_DropdownField; } }
        private DropdownField m_DropdownField;
        private System.Action<Asset> m_OnSelectedCallback;
        /// <summary>
        /// Entry i is the asset shown as choice i. A null entry stands for the none choice.
        /// </summary>
        private List<Asset> m_Assets;

        public UIAssetSelectionDropdownField(UIDropdownFactory dropdownFactory, VisualElement parent,
                                       DropdownStyles dropdownStyles, LabelStyles labelStyles,
                                       AssetTypes assetType, string label,
                                       System.Guid selectedAssetId, System.Action<Asset> onSelectedCallback,
                                       bool createNoneEntry, string noneEntryLabel)
        {
            m_Assets = AssetDatabase.Instance.Search(new List<AssetTypes>() { assetType });
            List<string> filteredAssetNames = m_Assets.Select(x => x.MetaData.Name).ToList();

            if (createNoneEntry)
            {
                // Inserting at index 0 in both lists keeps them aligned. With assets A and B the
                // choices become [none, A, B], and index 2 maps to B.
                m_Assets.Insert(0, null);
                filteredAssetNames.Insert(0, noneEntryLabel);
            }

            // The initial index stays 0 when the id is empty or matches nothing, which selects the
            // none choice or the first asset. The loop does not break, so if several assets match,
            // the last one is selected.
            int index = 0;
            if (selectedAssetId != Guid.Empty)
            {
                for (int i = 0; i < m_Assets.Count; i++)
                {
                    var asset = m_Assets[i];
                    // The null-conditional skips the none entry, because a null id never equals
                    // selectedAssetId.
                    if (asset?.MetaData.Id == selectedAssetId)
                    {
                        index = i;
                    }
                }
            }

            m_DropdownField = dropdownFactory.CreateDropdownField(
                parent,
                label,
                filteredAssetNames,
                index,
                dropdownStyles,
                labelStyles);

            m_OnSelectedCallback = onSelectedCallback;

            // The handler reads the field's index rather than the event's string, so an asset is
            // found by its position even if two assets share a name.
            m_DropdownField.RegisterValueChangedCallback(evt =>
            {
                int i = m_DropdownField.index;
                if (m_Assets != null && m_Assets.Count > i)
                {
                    // The callback field is read when the event fires, so a callback set later
                    // through AddOnSelectedCallback is used.
                    m_OnSelectedCallback?.Invoke(m_Assets[i]);
                }
            });
        }

        public void SetValue(int index)
        {
            if (m_DropdownField.choices == null || m_DropdownField.choices.Count <= 0)
            {
                return;
            }

            m_DropdownField.value = m_DropdownField.choices[index];
            m_DropdownField.label = m_DropdownField.value;
        }

        /// <summary>
        /// An empty Guid selects the none entry (the null asset), and any other id selects the
        /// asset with that id. If nothing matches, the value is left unchanged, and no change event
        /// is raised.
        /// </summary>
        public void SetValueWithoutNotify(System.Guid selectedAssetId)
        {
            if (m_Assets == null || m_Assets.Count == 0)
            {
                return;
            }

            for (int i = 0; i < m_Assets.Count; i++)
            {
                Asset asset = m_Assets[i];
                if (asset == null && selectedAssetId == Guid.Empty)
                {
                    m_DropdownField.SetValueWithoutNotify(
                        m_DropdownField.choices[i]);
                    return;
                }
                else if (asset != null && asset.MetaData.Id == selectedAssetId)
                {
                    m_DropdownField.SetValueWithoutNotify(
                        m_DropdownField.choices[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// This replaces the current callback instead of adding another one.
        /// </summary>
        public void AddOnSelectedCallback(Action<Asset> onSelectedCallback)
        {
            m_OnSelectedCallback = onSelectedCallback;
        }

        public int GetIndex()
        {
            return m_DropdownField.index;
        }
    }
}
