/*
 * Gives ValueSignal a string type with the STRING flag.
 */
namespace WorldBuilder.Signals
{
    /// <summary>
    /// A signal holding a string.
    /// </summary>
    public class StringSignal : ValueSignal<string>
    {
        #region Properties
        public override SignalTypes SignalType => SignalTypes.STRING;
        #endregion

        #region Constructors
        /// <summary>
        /// Writing "" to a new signal raises no event unless AlwaysInvoke is set, as old and new
        /// compare equal.
        /// </summary>
        public StringSignal(string name, bool alwaysInvoke) : base(name, alwaysInvoke, "")
        {
        }
        #endregion
    }
}
