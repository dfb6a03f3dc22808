using System;

namespace WorldBuilder.Signals
{
    /// <summary>
    /// The kinds of signals, as flags, so that a set of kinds fits one value.
    /// </summary>
    [Flags]
    public enum SignalTypes
    {
        BOOL = 1 << 0,
        FLOAT = 1 << 2,
        OBJECT = 1 << 4
    }
}
