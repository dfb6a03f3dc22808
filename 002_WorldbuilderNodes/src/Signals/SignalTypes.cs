using System;

namespace WorldBuilder.Signals
{
    /// <summary>
    /// The kinds of signal, as flags so that a connector can allow several. The *Signal names are
    /// the same flags under the signal class names.
    /// </summary>
    [Flags]
    public enum SignalTypes
    {
        BOOL = 1,
        INT = 2,
        FLOAT = 4,
        STRING = 8,
        OBJECT = 16,
        ALL = BOOL | INT | FLOAT | STRING | OBJECT,

        BoolSignal = BOOL,
        IntSignal = INT,
        FloatSignal = FLOAT,
        StringSignal = STRING,
        ObjectSignal = OBJECT,
    }
}
