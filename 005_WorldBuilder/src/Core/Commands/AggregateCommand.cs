using WorldBuilder.Plugins;

namespace WorldBuilder.Core.Commands
{
    /// <summary>
    /// An undoable command that takes in the following commands of its type, as one undo step,
    /// until it is marked as completed.
    /// </summary>
    public abstract class AggregateCommand : UndoableCommand
    {
        private bool m_IsComplete;

        public bool IsComplete => m_IsComplete;

        public void MarkAsCompleted()
        {
            m_IsComplete = true;
        }

        /// <summary>
        /// Runs the other command's change into this one; false when the two cannot be combined.
        /// </summary>
        public abstract bool TryCombine(IReferenceProvider referenceProvider, AggregateCommand other);
    }
}
