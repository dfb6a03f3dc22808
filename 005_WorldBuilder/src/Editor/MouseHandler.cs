using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;

namespace WorldBuilder.Editor
{
    /// <summary>
    /// Answers what lies under the mouse cursor in the location: rays from the camera through the
    /// cursor, and whether the cursor is over the location view's workspace.
    /// </summary>
    public class MouseHandler : MonoBehaviour, IMouseHandler
    {
        #region Public Properties

        /// <summary>
        /// Whether the cursor is over the workspace element of the location view.
        /// </summary>
        public bool IsInLocationViewWorkSpace
        {
            get
            {
                VisualElement workSpace = m_ReferenceProvider.HUD_UIRoot.Q(WORKSPACE_NAME);
                if (workSpace == null)
                    return false;

                // The panel's y axis points down, the screen's up.
                Vector2 point = RuntimePanelUtils.ScreenToPanel(workSpace.panel, new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
                Rect bounds = workSpace.worldBound;
                return point.x >= bounds.x && point.x < bounds.x + bounds.width && point.y >= bounds.y && point.y < bounds.y + bounds.height;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// The point where the ray through the cursor first hits a collider; without a hit, where
        /// it meets the ground (y = 0), or a point in front of the camera when it points upwards.
        /// </summary>
        public Vector3 GetPositionUnderCursor()
        {
            Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out RaycastHit hit))
                return hit.point;

            if (ray.direction.y < 0f)
                return ray.GetPoint(-ray.origin.y / ray.direction.y);

            return ray.GetPoint(DEFAULT_DISTANCE);
        }

        /// <summary>
        /// Every collider on the layers that the ray through the cursor hits, nearest first.
        /// </summary>
        public RaycastHit[] TestHit(LayerMask layers)
        {
            return Physics.RaycastAll(m_Camera.ScreenPointToRay(Input.mousePosition), Mathf.Infinity, layers);
        }

        #endregion Public Methods

        #region Private Fields

        private const string WORKSPACE_NAME = "LocationViewWorkSpace";
        private const float DEFAULT_DISTANCE = 10f;

        [SerializeField] private ReferenceProvider m_ReferenceProvider;
        [SerializeField] private Camera m_Camera;

        #endregion Private Fields
    }
}
