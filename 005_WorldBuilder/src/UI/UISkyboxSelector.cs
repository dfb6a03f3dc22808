using System;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.AssetManagment;
using WorldBuilder.Core;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Window for choosing the loaded location's skybox among the image assets; the choice is
    /// stored as the location's skybox asset id, and its "Default" entry restores the default
    /// skybox.
    /// </summary>
    public class UISkyboxSelector : MonoBehaviour
    {
        #region Serialized Fields
        [SerializeField] private UIDocument m_Document;
        [SerializeField] private ReferenceProvider m_ReferenceProvider;
        #endregion

        #region Const Fields
        private const string PARENT_NAME = "LocationViewWorkSpace";
        private const string DEFAULT_ENTRY_LABEL = "Default";
        #endregion

        #region Fields
        private VisualElement m_Window;
        private bool m_IsShowing = false;
        #endregion

        #region Methods - Public
        public void ToggleVisibility()
        {
            if (m_IsShowing)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        /// <summary>
        /// Safe to call before the window exists.
        /// </summary>
        public void Hide()
        {
            if (m_Window == null) { return; }

            m_Window.style.display = DisplayStyle.None;
            m_IsShowing = false;
        }
        #endregion

        #region Methods - Private
        /// <summary>
        /// The window is built anew on every show, so that it shows the loaded location's choice.
        /// </summary>
        private void Show()
        {
            m_Window?.RemoveFromHierarchy();

            IUIElementFactory uiFactory = m_ReferenceProvider.ElementFactory;
            LocationData locationData = ((Location)m_ReferenceProvider.LoadedLocation)?.LocationData;
            // With no location loaded there is no skybox to choose.
            if (locationData == null) { return; }

            m_Window = uiFactory.CreateWindow(m_Document.rootVisualElement.Q(PARENT_NAME), WindowStyles.Close, "SkyboxSelector", false);
            Button closeButton = uiFactory.CreateButton(m_Window, "", ButtonStyles.IconOnly, "", "", m_ReferenceProvider.IconProvider.GetIconByName("Close2"));
            closeButton.clicked += Hide;

            Guid.TryParse(locationData.SkyboxAssetId, out Guid skyboxAssetId);
            uiFactory.CreateAssetSelectionDropdownField(m_Window, AssetTypes.Images, "Skybox", skyboxAssetId, asset =>
            {
                locationData.SkyboxAssetId = asset != null ? asset.MetaData.Id.ToString() : new LocationData().SkyboxAssetId;
            }, true, DEFAULT_ENTRY_LABEL);

            m_IsShowing = true;
        }
        #endregion
    }
}
