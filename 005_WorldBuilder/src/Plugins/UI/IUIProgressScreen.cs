using Daltavio.Processes;

namespace WorldBuilder.Plugins.UI
{
    public interface IUIProgressScreen
    {
        /// <summary>
        /// Shows the process's progress over the screen until it finishes.
        /// </summary>
        void Show(Process process);
    }
}
