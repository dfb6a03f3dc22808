using System;
using SFB;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Opens the system's folder dialog.
    /// </summary>
    public class UIPathPanelFactory
    {
        /// <summary>
        /// onPathSelected receives the chosen folder; a cancelled dialog calls nothing.
        /// </summary>
        public void OpenFolderPathPanel(string title, string directory, Action<string> onPathSelected)
        {
            StandaloneFileBrowser.OpenFolderPanelAsync(title, directory, false, paths =>
            {
                if (paths.Length > 0)
                    onPathSelected?.Invoke(paths[0]);
            });
        }
    }
}
