namespace WorldBuilder.Nodes
{
    /// <summary>
    /// Runs the logic graphs of the open location.
    /// </summary>
    public interface ILogicRunner
    {
        /// <summary>
        /// True while the simulation is on.
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// The graph of the loaded location.
        /// </summary>
        NodeTree LocationNodeTree { get; }
    }
}
