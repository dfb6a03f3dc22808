/*
 * Wraps Asset.Load in a Process so a progress screen can follow it. Progress jumps to 0.3, one
 * frame passes, loading starts, and progress reaches 1 once the asset reports it is loaded.
 */
using System.Collections;
using Daltavio.Processes;
using UnityEngine;
using static Daltavio.Processes.Process;

namespace WorldBuilder.AssetManagment
{
    public class LoadAssetProcess : Process
    {
        #region Public Constructors

        public LoadAssetProcess(Asset asset, string name = "Load Asset") : base(name)
        {
            m_Asset = asset;
        }

        #endregion Public Constructors

        #region Protected Methods

        protected override IEnumerator ProcessFunc()
        {
            // Wait a frame so the progress bar can update before loading starts
            ChangeProgress(0.3f);
            yield return null;
            m_Asset.Load();
            // Checked once per frame with no time limit, so the process keeps waiting for as long
            // as IsLoaded stays false.
            yield return new WaitUntil(() => m_Asset.IsLoaded);
            ChangeProgress(1);
        }

        #endregion Protected Methods

        #region Private Fields

        private Asset m_Asset;

        #endregion Private Fields
    }
}
