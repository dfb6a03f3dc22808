/*
 * Keeps the document's root hidden until a process runs. Start hides the root once, Show writes
 * the process name into the progress label and makes the root visible, and a handler that Show
 * adds to the process's finish event hides the root again.
 */
using Daltavio.Processes;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins.UI;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The overlay that shows a running process by name until it finishes.
    /// </summary>
    public class UIProgressScreenController : MonoBehaviour, IUIProgressScreen
    {
        #region Const Fields
        private const string PROGRESS_LABEL_NAME = "ProgressLabel";
        #endregion

        #region Serialized Fields
        [SerializeField] private UIDocument m_Document;
        #endregion

        #region Methods - Public
        public void Show(Process process)
        {
            VisualElement root = m_Document.rootVisualElement;
            root.Q<Label>(PROGRESS_LABEL_NAME).text = process.Name;
            root.style.display = DisplayStyle.Flex;
            // The handler ignores the finish argument, so the overlay goes away however the
            // process ends.
            process.onFinished += _ => root.style.display = DisplayStyle.None;
        }
        #endregion

        #region Methods - Private
        private void Start()
        {
            // Hidden at startup so that the overlay appears only once Show is called.
            m_Document.rootVisualElement.style.display = DisplayStyle.None;
        }
        #endregion
    }
}
