/*
 * Gives ValueSignal an int type with the INT flag; a new signal's default and value are 0.
 */
namespace WorldBuilder.Signals
{
    /// <summary>
    /// A signal holding an int.
    /// </summary>
    public class IntSignal : ValueSignal<int>
    {
        #region Properties
        public override SignalTypes SignalType => SignalTypes.INT;
        #endregion

        #region Constructors
        public IntSignal(string name, bool alwaysInvoke) : base(name, alwaysInvoke, 0)
        {
        }
        #endregion
    }
}
