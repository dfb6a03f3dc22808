using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Hands out the colours that the builder's style sheet declares as custom properties, such as
    /// --bool-color for the signal types.
    /// </summary>
    public class UIStyleColorProvider : MonoBehaviour
    {
        #region Serialized Fields
        [SerializeField] private StyleSheet m_StyleSheet;
        #endregion

        #region Fields
        private readonly VisualElement m_StyleRoot = new VisualElement();
        #endregion

        #region Static Properties
        public static UIStyleColorProvider Instance { get; private set; }
        #endregion

        #region Methods - Public
        /// <summary>
        /// The colour of the custom property, or clear black when the style sheet has none.
        /// </summary>
        public Color GetColorFromStyleClass(string propertyName)
        {
            m_StyleRoot.customStyle.TryGetValue(new CustomStyleProperty<Color>(propertyName), out Color color);
            return color;
        }
        #endregion

        #region Methods - Private
        private void Awake()
        {
            Instance = this;
            m_StyleRoot.styleSheets.Add(m_StyleSheet);
        }
        #endregion
    }
}
