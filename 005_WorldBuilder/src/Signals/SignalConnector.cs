namespace WorldBuilder.Signals
{
    /// <summary>
    /// The signals a value of a data component sends and receives.
    /// </summary>
    public class SignalConnector
    {
    }
}
