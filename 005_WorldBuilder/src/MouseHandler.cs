using UnityEngine;
using WorldBuilder.Editor;

/// <summary>
/// The pointer over the world: whether it is in the location view's workspace (on the screen while
/// the location view is open) and what lies under it.
/// </summary>
public class MouseHandler : MonoBehaviour, IMouseHandler
{
    #region Const Fields
    private const float DEFAULT_DISTANCE = 10f;
    #endregion

    #region Serialized Fields
    [SerializeField] private Camera m_Camera;
    [SerializeField] private CameraController m_CameraController;
    #endregion

    #region Properties
    public bool IsInLocationViewWorkSpace
    {
        get
        {
            Vector3 mousePosition = Input.mousePosition;
            return m_CameraController.IsWorldViewOpen
                && mousePosition.x >= 0f && mousePosition.x < Screen.width
                && mousePosition.y >= 0f && mousePosition.y < Screen.height;
        }
    }

    private Ray CursorRay => m_Camera.ScreenPointToRay(Input.mousePosition);
    #endregion

    #region Methods - Public
    /// <summary>
    /// The colliders under the pointer on the given layers, nearest first.
    /// </summary>
    public RaycastHit[] TestHit(LayerMask layerMask)
    {
        return Physics.RaycastAll(CursorRay, float.PositiveInfinity, layerMask);
    }

    /// <summary>
    /// Where the pointer's ray first hits a collider, else where it meets the ground (height 0),
    /// else a point ten metres ahead.
    /// </summary>
    public Vector3 GetPositionUnderCursor()
    {
        Ray ray = CursorRay;
        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            return hit.point;
        }
        if (ray.direction.y < 0f)
        {
            return ray.GetPoint(-ray.origin.y / ray.direction.y);
        }
        return ray.GetPoint(DEFAULT_DISTANCE);
    }
    #endregion
}
