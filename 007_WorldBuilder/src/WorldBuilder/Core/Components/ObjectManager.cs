using System;
using System.Collections.Generic;
using UnityEngine;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// Finds the placed objects by their ids.
    /// </summary>
    public class ObjectManager : MonoBehaviour
    {
        #region Static Properties
        public static ObjectManager Instance { get; private set; }
        #endregion

        #region Fields
        private readonly Dictionary<Guid, ObjectIdentifierData> m_Objects = new Dictionary<Guid, ObjectIdentifierData>();
        #endregion

        #region Methods - Public
        public void RegisterObject(ObjectIdentifierData objectIdentifierData)
        {
            m_Objects[objectIdentifierData.Guid] = objectIdentifierData;
        }

        /// <summary>
        /// The object with that id, or null when there is none.
        /// </summary>
        public ObjectIdentifierData GetObjectIdentifierData(Guid objectId)
        {
            return m_Objects.TryGetValue(objectId, out ObjectIdentifierData data) ? data : null;
        }
        #endregion

        #region Methods - Private
        private void Awake()
        {
            Instance = this;
        }
        #endregion
    }
}
