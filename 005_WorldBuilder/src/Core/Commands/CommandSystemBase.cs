/*
 * Holds the most recently awoken command system as the global instance through which
 * Command.Execute hands commands on.
 */
using UnityEngine;

namespace WorldBuilder.Core.Commands
{
    public abstract class CommandSystemBase : MonoBehaviour
    {
        public static CommandSystemBase Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = this;
        }

        public abstract void ExecuteCommand(Command command);
    }
}
