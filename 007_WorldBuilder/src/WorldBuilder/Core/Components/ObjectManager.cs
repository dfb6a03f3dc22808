using System;
using System.Collections.Generic;
using UnityEngine;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// The scene's list of the loaded location's objects, found by their id.
    /// </summary>
    public class ObjectManager : MonoBehaviour
    {
        #region Static Properties
        public static ObjectManager Instance { get; private set; }
        #endregion

        #region Fields
        private readonly List<ObjectIdentifierData> m_Objects = new List<ObjectIdentifierData>();
        #endregion

        #region Properties
        /// <summary>
        /// Objects destroyed since they were registered are left out.
        /// </summary>
        public List<ObjectIdentifierData> Objects
        {
            get
            {
                m_Objects.RemoveAll(x => x == null);
                return m_Objects;
            }
        }
        #endregion

        #region Methods - Public
        public void RegisterObject(ObjectIdentifierData objectIdentifierData)
        {
            if (!m_Objects.Contains(objectIdentifierData))
            {
                m_Objects.Add(objectIdentifierData);
            }
        }

        /// <summary>
        /// Null when no object has the id.
        /// </summary>
        public ObjectIdentifierData GetObjectIdentifierData(Guid id)
        {
            return Objects.Find(x => x.Guid == id);
        }

        /// <summary>
        /// Destroys every object of the list (at the end of the frame) and empties it.
        /// </summary>
        public void DestroyAllObjects()
        {
            foreach (ObjectIdentifierData objectIdentifierData in Objects)
            {
                Destroy(objectIdentifierData.gameObject);
            }
            m_Objects.Clear();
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
