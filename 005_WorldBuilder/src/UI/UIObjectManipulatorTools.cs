using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Editor;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The toolbar's object tools. With Move, a drag in the workspace moves the selected objects
    /// with the pointer, each over the horizontal plane at its own height; with Rotate, a drag to
    /// the side turns them about the vertical axis. With no tool chosen a drag does nothing.
    /// </summary>
    public class UIObjectManipulatorTools : MonoBehaviour
    {
        #region Nested Types
        public enum Tools
        {
            None,
            Move,
            Rotate
        }
        #endregion

        #region Const Fields
        private const float ROTATION_DEGREES_PER_PIXEL = 0.5f;
        #endregion

        #region Serialized Fields
        [SerializeField] private UIElementFactory m_ElementFactory;
        [SerializeField] private WorldEditor m_WorldEditor;
        [SerializeField] private MouseHandler m_MouseHandler;
        [SerializeField] private Camera m_Camera;
        #endregion

        #region Fields
        private Tools m_Tool = Tools.None;
        private bool m_IsDragging = false;
        private Vector3 m_LastMousePosition;
        #endregion

        #region Methods - Public
        public void Setup(VisualElement toolbar)
        {
            IUISelection toolSelection = m_ElementFactory.CreateTabSelection(toolbar, false, "ObjectManipulatorTools");
            toolSelection.Add("Move", () => m_Tool = Tools.Move, () => m_Tool = Tools.None);
            toolSelection.Add("Rotate", () => m_Tool = Tools.Rotate, () => m_Tool = Tools.None);
        }
        #endregion

        #region Methods - Private
        /// <summary>
        /// A drag starts with a press in the workspace. The press itself only selects (the world
        /// editor does that); the frames after it, while the button is held, manipulate.
        /// </summary>
        private void Update()
        {
            Vector3 mousePosition = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                m_IsDragging = m_Tool != Tools.None && m_MouseHandler.IsInLocationViewWorkSpace;
            }
            else if (!Input.GetMouseButton(0))
            {
                m_IsDragging = false;
            }
            else if (m_IsDragging)
            {
                foreach (WorldEditor.SelectedObject selectedObject in m_WorldEditor.SelectedGameObjects)
                {
                    Manipulate(selectedObject.gameObject.transform, m_LastMousePosition, mousePosition);
                }
            }
            m_LastMousePosition = mousePosition;
        }

        private void Manipulate(Transform target, Vector3 fromMousePosition, Vector3 toMousePosition)
        {
            if (m_Tool == Tools.Move)
            {
                float height = target.position.y;
                target.position += PointAtHeight(toMousePosition, height) - PointAtHeight(fromMousePosition, height);
            }
            else
            {
                float angle = (toMousePosition.x - fromMousePosition.x) * ROTATION_DEGREES_PER_PIXEL;
                target.rotation = Quaternion.Euler(0f, angle, 0f) * target.rotation;
            }
        }

        /// <summary>
        /// Where the camera's ray through the screen point meets the horizontal plane at the
        /// height.
        /// </summary>
        private Vector3 PointAtHeight(Vector3 screenPoint, float height)
        {
            Ray ray = m_Camera.ScreenPointToRay(screenPoint);
            return ray.GetPoint((height - ray.origin.y) / ray.direction.y);
        }
        #endregion
    }
}
