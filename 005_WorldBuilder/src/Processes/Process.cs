using System;
using System.Collections;

namespace Daltavio.Processes
{
    /// <summary>
    /// A job that runs as a coroutine of the scene's ProcessManager. ProcessFunc does the work; a
    /// status it sets stands after it ends, otherwise the process ends with SUCCESS.
    /// </summary>
    public abstract class Process
    {
        public enum ProcessStatus
        {
            NotStarted,
            Running,
            SUCCESS,
            Failed
        }

        #region Fields
        protected ProcessStatus m_Status = ProcessStatus.NotStarted;
        private readonly string m_Name;
        private float m_Progress;
        #endregion

        #region Events
        public event Action<ProcessStatus> onFinished;
        #endregion

        #region Properties
        public string Name => m_Name;
        /// <summary>
        /// From 0 to 1.
        /// </summary>
        public float Progress => m_Progress;
        public ProcessStatus Status => m_Status;
        #endregion

        #region Constructors
        protected Process() : this("")
        {
        }

        protected Process(string name)
        {
            m_Name = name;
        }
        #endregion

        #region Methods - Public
        public void Start()
        {
            m_Status = ProcessStatus.Running;
            ProcessManager.Instance.StartProcess(this);
        }

        public bool IsFinished()
        {
            return m_Status == ProcessStatus.SUCCESS || m_Status == ProcessStatus.Failed;
        }
        #endregion

        #region Methods - Protected
        protected abstract IEnumerator ProcessFunc();

        protected void ChangeProgress(float progress)
        {
            m_Progress = progress;
            ProcessManager.Instance.UpdateProgress();
        }
        #endregion

        #region Methods - Internal
        /// <summary>
        /// Runs ProcessFunc; an exception in it fails the process instead of ending the coroutine
        /// silently.
        /// </summary>
        internal IEnumerator Run()
        {
            IEnumerator work = ProcessFunc();
            while (true)
            {
                try
                {
                    if (!work.MoveNext())
                    {
                        break;
                    }
                }
                catch (Exception exception)
                {
                    UnityEngine.Debug.LogException(exception);
                    m_Status = ProcessStatus.Failed;
                    break;
                }
                yield return work.Current;
            }
            if (m_Status == ProcessStatus.Running)
            {
                m_Status = ProcessStatus.SUCCESS;
            }
            m_Progress = 1;
            onFinished?.Invoke(m_Status);
        }
        #endregion
    }
}
