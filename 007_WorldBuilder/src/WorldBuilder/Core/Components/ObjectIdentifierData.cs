using System;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// The identity of a scene object: its id and name.
    /// </summary>
    public class ObjectIdentifierData : DataComponentBase
    {
        public Guid Guid { get; private set; } = Guid.NewGuid();
        public string Name { get; private set; } = "";

        public void ChangeName(string name)
        {
            Name = name;
        }
    }
}
