using System.Diagnostics;

using UnityEngine;
using WorldBuilder.Core.Utils;
using WorldBuilder.Plugins;
using Debug = UnityEngine.Debug;

namespace WorldBuilder.Core.Commands
{
    public class StopPlayCommand : Command
    {
        /// <summary>
        /// Looks up the process manager in the scene each time and ends the process registered as
        /// "http-server-process", the server TestModeManager starts; there is no null check on the lookup.
        /// </summary>
        public override bool Do(IReferenceProvider referenceProvider)
        {
            var processManager = Object.FindObjectOfType<ExternalProcessManager>();
            processManager.EndExternalProcess("http-server-process");
            return true;
        }
    }



}
