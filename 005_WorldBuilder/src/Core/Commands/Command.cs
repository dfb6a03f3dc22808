using WorldBuilder.Plugins;

namespace WorldBuilder.Core.Commands
{
    /// <summary>
    /// An action of the user. Execute hands it to the command system, which decides whether it
    /// runs.
    /// </summary>
    public abstract class Command
    {
        public abstract bool Do(IReferenceProvider referenceProvider);

        public void Execute()
        {
            CommandSystemBase.Instance.ExecuteCommand(this);
        }
    }
}
