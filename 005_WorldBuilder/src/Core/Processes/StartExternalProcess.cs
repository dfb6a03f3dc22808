using System;
using System.Collections;
using Daltavio.Processes;
using UnityEngine;

namespace WorldBuilder.Core.Processes
{
    /// <summary>
    /// Starts a program with arguments and succeeds once it runs; when the program exits later,
    /// the exit callback runs on the engine's loop.
    /// </summary>
    public class StartExternalProcess : Process
    {
        private readonly string m_FileName;
        private readonly string m_Arguments;
        private readonly Action m_OnExited;
        private System.Diagnostics.Process m_Process;

        public System.Diagnostics.Process Process => m_Process;

        public StartExternalProcess(string fileName, string arguments, Action onExited) : base("Start " + fileName)
        {
            m_FileName = fileName;
            m_Arguments = arguments;
            m_OnExited = onExited;
        }

        protected override IEnumerator ProcessFunc()
        {
            m_Process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(m_FileName, m_Arguments) { UseShellExecute = false });
            ProcessManager.Instance.StartCoroutine(WaitForExit());
            yield break;
        }

        private IEnumerator WaitForExit()
        {
            yield return new WaitUntil(() => m_Process.HasExited);
            m_OnExited?.Invoke();
        }
    }
}
