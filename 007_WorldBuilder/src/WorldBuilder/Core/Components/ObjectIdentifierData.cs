using System;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// Identifies a placed object by its id.
    /// </summary>
    public class ObjectIdentifierData : DataComponentBase
    {
        #region Properties
        public Guid Guid { get; } = Guid.NewGuid();
        #endregion
    }
}
