namespace WorldBuilder.Nodes.IO
{
    using System;

    /// <summary>
    /// The task node's task list output; as text it gives the name of the current task.
    /// </summary>
    public class TaskDescriptionOutput : StringOutput
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeTree">The node tree</param>
        /// <param name="ownerGuid">The owner guid</param>
        /// <param name="outputGuid">The output guid</param>
        /// <param name="getValue">Callback for the task description</param>
        public TaskDescriptionOutput(NodeTree nodeTree, Guid ownerGuid, Guid outputGuid, Func<TaskNode.TaskDescription> getValue)
            : base(nodeTree, ownerGuid, outputGuid, () => getValue().CurrentTask, false)
        {
        }
    }
} // WorldBuilder.Nodes.IO
