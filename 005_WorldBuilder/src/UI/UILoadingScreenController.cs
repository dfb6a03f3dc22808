/*
 * Shows and hides the overlay by switching the document root's display between Flex and None.
 * Start hides it, so it is invisible until StartLoading runs. ChangeLoadingLabel updates the text
 * while it shows.
 */
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The overlay shown while a project loads, with the step being done or the error. A failed
    /// load returns to the projects hub.
    /// </summary>
    public class UILoadingScreenController : MonoBehaviour
    {
        #region Const Fields
        private const string LOADING_LABEL_NAME = "LoadingLabel";
        #endregion

        #region Serialized Fields
        [SerializeField] private UIDocument m_Document;
        [SerializeField] private ReferenceProvider m_ReferenceProvider;
        #endregion

        #region Methods - Public
        public void StartLoading()
        {
            m_Document.rootVisualElement.style.display = DisplayStyle.Flex;
        }

        public void ChangeLoadingLabel(string text)
        {
            // Needs a Label named LoadingLabel in the document; otherwise Q returns null and
            // setting text throws.
            m_Document.rootVisualElement.Q<Label>(LOADING_LABEL_NAME).text = text;
        }

        public void LoadingFailed(string error)
        {
            Debug.LogError(error);
            // The overlay is hidden before the projects hub is shown.
            LoadingFinished();
            m_ReferenceProvider.ProjectsScreenController.Show();
        }

        public void LoadingFinished()
        {
            m_Document.rootVisualElement.style.display = DisplayStyle.None;
        }
        #endregion

        #region Methods - Private
        private void Start()
        {
            LoadingFinished();
        }
        #endregion
    }
}
