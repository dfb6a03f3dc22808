/*
 * Gives ValueSignal a bool type and the BOOL flag, which GetAllSignalsByTypes matches against.
 */
namespace WorldBuilder.Signals
{
    /// <summary>
    /// A signal holding a bool.
    /// </summary>
    public class BoolSignal : ValueSignal<bool>
    {
        #region Properties
        public override SignalTypes SignalType => SignalTypes.BOOL;
        #endregion

        #region Constructors
        /// <summary>
        /// The default and the current value both start at false.
        /// </summary>
        public BoolSignal(string name, bool alwaysInvoke) : base(name, alwaysInvoke, false)
        {
        }
        #endregion
    }
}
