/*
 * Holds one asset ready for placing. An assignable slot loads the asset on assignment before
 * announcing it. OnAssetAssignmentChanged fires with null when the slot is cleared, and with the
 * asset once it is loaded, either at once or after a LoadAssetProcess shown on the progress screen
 * finishes.
 */
using System;
using Daltavio.Processes;
using WorldBuilder.Plugins;

namespace WorldBuilder.AssetManagment
{
    public class PlacingSlot
    {
        #region Public Events

        public event Action<Asset> OnAssetAssignmentChanged;

        #endregion Public Events

        #region Public Properties

        public bool IsAssignable => m_IsAssignable;
        public bool IsAssigned => m_Asset != null;
        public Asset Asset => m_Asset;

        #endregion

        #region Public Constructors

        public PlacingSlot(bool isAssignable, Asset asset = null)
        {
            m_IsAssignable = isAssignable;
            m_Asset = asset;
        }

        #endregion

        #region Public Methods

        public void AssignAsset(IReferenceProvider referenceProvider, Asset asset)
        {
            // Fixed slots built with isAssignable false ignore every assignment, so their asset
            // never changes after construction.
            if (!m_IsAssignable)
                return;

            // An asset not allowed in a dynamic slot clears the slot instead, going through the
            // null path below.
            if (asset != null && !asset.CanBeInADynamicSlot())
            {
                AssignAsset(referenceProvider, null);
                return;
            }

            m_Asset = asset;

            if (m_Asset == null)
            {
                OnAssetAssignmentChanged?.Invoke(m_Asset);
                return;
            }

            if (m_Asset.IsLoaded)
            {
                OnAssetAssignmentChanged?.Invoke(m_Asset);
                return;
            }

            // While a load is running, a further assignment replaces m_Asset but starts no new
            // process. The running process's callback then reports whatever m_Asset holds when it
            // ends.
            if (m_LoadAssetProcess == null)
            {
                m_LoadAssetProcess = new LoadAssetProcess(m_Asset);
                m_LoadAssetProcess.onFinished += (status) =>
                {
                    if (status == Process.ProcessStatus.SUCCESS)
                    {
                        OnAssetAssignmentChanged?.Invoke(m_Asset);
                    }
                    else
                    {
                        // On a failed load the slot is cleared.
                        AssignAsset(referenceProvider, null);
                    }
                    // Cleared after the callback so the next assignment of an unloaded asset can
                    // start a fresh process.
                    m_LoadAssetProcess = null;
                };

                referenceProvider.ProgressScreen.Show(m_LoadAssetProcess);
                m_LoadAssetProcess.Start();
            }
        }

        #endregion Public Methods

        #region Private Fields

        private bool m_IsAssignable;
        private Asset m_Asset;
        private Process m_LoadAssetProcess;

        #endregion Private Fields
    }
}
