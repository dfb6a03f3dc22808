using System;
using UnityEngine;

namespace Daltavio.Processes
{
    /// <summary>
    /// Runs every process as one of its coroutines and tells the dashboard when one is added,
    /// moves on or ends.
    /// </summary>
    public class ProcessManager : MonoBehaviour
    {
        #region Static Fields
        private static ProcessManager m_Instance;
        #endregion

        #region Events
        public event Action<Process> OnProcessAdded;
        public event Action OnUpdateProgressUI;
        public event Action<Process> OnProcessFinished;
        #endregion

        #region Static Properties
        /// <summary>
        /// The scene's manager; one is made when the scene holds none.
        /// </summary>
        public static ProcessManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = FindAnyObjectByType<ProcessManager>() ?? new GameObject("ProcessManager").AddComponent<ProcessManager>();
                }
                return m_Instance;
            }
        }
        #endregion

        #region Methods - Private
        /// <summary>
        /// The scene's manager is the instance, also when another was made before it.
        /// </summary>
        private void Awake()
        {
            m_Instance = this;
        }
        #endregion

        #region Methods - Internal
        internal void StartProcess(Process process)
        {
            process.onFinished += _ => OnProcessFinished?.Invoke(process);
            OnProcessAdded?.Invoke(process);
            StartCoroutine(process.Run());
        }

        internal void UpdateProgress()
        {
            OnUpdateProgressUI?.Invoke();
        }
        #endregion
    }
}
