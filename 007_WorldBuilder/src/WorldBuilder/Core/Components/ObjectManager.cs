using System.Collections.Generic;
using UnityEngine;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// The scene's objects; the scene's one is Instance.
    /// </summary>
    public class ObjectManager : MonoBehaviour
    {
        public static ObjectManager Instance { get; private set; }

        public List<ObjectIdentifierData> Objects { get; } = new List<ObjectIdentifierData>();

        private void Awake()
        {
            Instance = this;
        }
    }
}
