/*
 * A process whose only work is one wait of the given seconds, after which it ends with SUCCESS.
 */
using System.Collections;
using UnityEngine;

namespace Daltavio.Processes
{
    /// <summary>
    /// Waits its time on the engine's clock.
    /// </summary>
    public class WaitProcess : Process
    {
        private readonly float m_Seconds;

        public WaitProcess(string name, float seconds) : base(name)
        {
            m_Seconds = seconds;
        }

        protected override IEnumerator ProcessFunc()
        {
            // WaitForSeconds counts scaled time, so a time scale of zero keeps this process
            // running.
            yield return new WaitForSeconds(m_Seconds);
        }
    }
}
