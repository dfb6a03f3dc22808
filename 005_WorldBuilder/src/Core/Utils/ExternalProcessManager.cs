using System.Collections.Generic;
using UnityEngine;

namespace WorldBuilder.Core.Utils
{
    /// <summary>
    /// Keeps the programs the builder started, by name, and ends them.
    /// </summary>
    public class ExternalProcessManager : MonoBehaviour
    {
        private readonly Dictionary<string, System.Diagnostics.Process> m_Processes = new Dictionary<string, System.Diagnostics.Process>();

        public void AddExternalProcess(string name, System.Diagnostics.Process process)
        {
            m_Processes[name] = process;
        }

        /// <summary>
        /// Ends the named program, with the programs it started; an unknown name does nothing.
        /// </summary>
        public void EndExternalProcess(string name)
        {
            if (!m_Processes.TryGetValue(name, out var process))
            {
                return;
            }
            m_Processes.Remove(name);
            if (!process.HasExited)
            {
                process.Kill(true);
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Ends the programs it started when the application quits.
        /// </summary>
        private void OnApplicationQuit()
        {
            foreach (var name in new List<string>(m_Processes.Keys))
            {
                EndExternalProcess(name);
            }
        }
    }
}
