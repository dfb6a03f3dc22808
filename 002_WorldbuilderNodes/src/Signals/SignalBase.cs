namespace WorldBuilder.Signals
{
    /// <summary>
    /// A named value of a location that logic and components read and write.
    /// </summary>
    public abstract class SignalBase
    {
    }
}
