using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The overlay shown while a project loads, with the step being done or the error.
    /// </summary>
    public class UILoadingScreenController : MonoBehaviour
    {
        #region Const Fields
        private const string LOADING_LABEL_NAME = "LoadingLabel";
        #endregion

        #region Serialized Fields
        [SerializeField] private UIDocument m_Document;
        #endregion

        #region Methods - Public
        public void StartLoading()
        {
            m_Document.rootVisualElement.style.display = DisplayStyle.Flex;
        }

        public void ChangeLoadingLabel(string text)
        {
            m_Document.rootVisualElement.Q<Label>(LOADING_LABEL_NAME).text = text;
        }

        public void LoadingFailed(string error)
        {
            Debug.LogError(error);
            LoadingFinished();
        }

        public void LoadingFinished()
        {
            m_Document.rootVisualElement.style.display = DisplayStyle.None;
        }
        #endregion
    }
}
