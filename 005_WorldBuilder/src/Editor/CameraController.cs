using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.Editor
{
    /// <summary>
    /// The location view's camera: it shows the world while the location view is open.
    /// </summary>
    public class CameraController : MonoBehaviour
    {
        #region Serialized Fields
        [SerializeField] private Camera m_Camera;
        #endregion

        #region Properties
        public bool IsWorldViewOpen { get; private set; }
        #endregion

        #region Methods - Public
        public void OnWorldViewOpen(bool open, VisualElement pageRoot)
        {
            IsWorldViewOpen = open;
            m_Camera.enabled = open;
        }
        #endregion
    }
}
