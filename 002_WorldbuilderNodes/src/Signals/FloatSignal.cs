/*
 * Gives ValueSignal a float type and the FLOAT flag that type filters match against.
 */
namespace WorldBuilder.Signals
{
    /// <summary>
    /// A signal holding a float.
    /// </summary>
    public class FloatSignal : ValueSignal<float>
    {
        #region Properties
        public override SignalTypes SignalType => SignalTypes.FLOAT;
        #endregion

        #region Constructors
        /// <summary>
        /// Default and current value start at 0; loading sets the value to the saved default.
        /// </summary>
        public FloatSignal(string name, bool alwaysInvoke) : base(name, alwaysInvoke, 0f)
        {
        }
        #endregion
    }
}
