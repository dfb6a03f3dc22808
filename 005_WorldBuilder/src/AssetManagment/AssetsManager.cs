/*
 * Holds the list of asset providers and connects the serialized special-assets provider to the
 * placing manager. Setup stores the list, prepares the special provider, and then hands that
 * provider to PlacingManager.Setup.
 */
using Daltavio.Processes;
using UnityEngine;
using System.Collections.Generic;
using WorldBuilder.Core;
using WorldBuilder.Core.Commands;
using WorldBuilder.Core.Components;
using WorldBuilder.Plugins;

namespace WorldBuilder.AssetManagment
{
    public class AssetsManager : MonoBehaviour, IAssetsProviderManager
    {
        #region Public Properties

        public List<IAssetsProvider> AssetProviders => m_AssetProviders;
        public SpecialAssetsProvider SpecialAssetsProvider => m_SpecialAssetsProvider;

        #endregion Public Properties

        #region Public Methods

        public void Setup(List<IAssetsProvider> assetsProviders)
        {
            m_AssetProviders = assetsProviders;
            // This must run before the placing manager's setup, because its fixed slots are built
            // from this provider's assets.
            m_SpecialAssetsProvider.Setup();
            m_PlacingManager.Setup(m_SpecialAssetsProvider);
        }

        #endregion Public Methods

        #region Private Fields

        [SerializeField] private SpecialAssetsProvider m_SpecialAssetsProvider;
        [SerializeField] private PlacingManager m_PlacingManager;
        private List<IAssetsProvider> m_AssetProviders;

        #endregion Private Fields
    }
}
