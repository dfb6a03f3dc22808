/*
 * Keeps boolean flags by key in memory for as long as this component lives; a write overwrites the
 * key, and a read falls back to the caller's default.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WorldBuilder.Parameter
{
    /// <summary>
    /// The global runtime flags, kept while the builder runs.
    /// </summary>
    public class ParameterSystem : MonoBehaviour, IParameterSystem
    {
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public void WriteBool(string key, bool value)
        {
            m_Bools[key] = value;
        }

        public bool ReadBool(string key, bool defaultValue)
        {
            // A key that was never written gives defaultValue, not false.
            return m_Bools.TryGetValue(key, out bool value) ? value : defaultValue;
        }
    }
}
