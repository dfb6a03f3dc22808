using System;
using WorldBuilder.Plugins;

namespace WorldBuilder.Core.Commands
{
    /// <summary>
    /// Closes the open project, losing unsaved changes, and tells the projects hub to show
    /// itself.
    /// </summary>
    public class ExitProjectCommand : Command
    {
        public static event Action OnExitProjectFinished;

        public override bool Do(IReferenceProvider referenceProvider)
        {
            LocationManager.ChangeCurrentLocation(null);
            ProjectManager.SetCurrentProject(null);
            OnExitProjectFinished?.Invoke();
            return true;
        }
    }
}
