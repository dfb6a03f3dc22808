/*
 * Runs as one Process whose coroutine, once per frame, starts children whose dependency has
 * succeeded, drops those whose dependency failed or was dropped, and reports the finished share as
 * progress. The child list is copied when the coroutine begins, so children added after that are
 * never started by it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Daltavio.Processes
{
    /// <summary>
    /// Runs its children together; a child added with a dependency starts only once that one
    /// has finished, and is dropped when that one fails or is dropped. SUCCESS only when all succeed.
    /// </summary>
    public class ContainerProcess : Process
    {
        #region Fields
        private readonly List<(Process Process, Process DependsOn)> m_Children = new List<(Process, Process)>();
        #endregion

        #region Constructors
        public ContainerProcess(string name) : base(name)
        {
        }
        #endregion

        #region Methods - Public
        public void Add(Process process)
        {
            Add(process, null);
        }

        public void Add(Process process, Process dependsOn)
        {
            m_Children.Add((process, dependsOn));
        }
        #endregion

        #region Methods - Protected
        protected override IEnumerator ProcessFunc()
        {
            var waiting = new List<(Process Process, Process DependsOn)>(m_Children);
            var dropped = new List<Process>();
            while (true)
            {
                // Iterates a copy because waiting shrinks inside the loop, and changing a List
                // during foreach throws.
                foreach (var child in waiting.ToList())
                {
                    if (child.DependsOn == null || child.DependsOn.Status == ProcessStatus.SUCCESS)
                    {
                        waiting.Remove(child);
                        child.Process.Start();
                    }
                    else if (child.DependsOn.Status == ProcessStatus.Failed || dropped.Contains(child.DependsOn))
                    {
                        waiting.Remove(child);
                        dropped.Add(child.Process);
                    }
                }
                // E.g. 3 of 4 children finished gives 0.75; with no children it is 0f / 0, which
                // is NaN.
                ChangeProgress((float)m_Children.Count(c => c.Process.IsFinished()) / m_Children.Count);
                // Dropped children never start and stay NotStarted, so they count as done here.
                if (waiting.Count == 0 && m_Children.All(c => c.Process.IsFinished() || c.Process.Status == ProcessStatus.NotStarted))
                {
                    break;
                }
                yield return null;
            }
            // Any dropped or failed child makes the result Failed, while no children at all gives
            // SUCCESS; Run keeps this status because it is no longer Running.
            m_Status = m_Children.All(c => c.Process.Status == ProcessStatus.SUCCESS) ? ProcessStatus.SUCCESS : ProcessStatus.Failed;
        }
        #endregion
    }
}
