/*
 * Owns one color picker, created in Start under the UI document's root, and forwards every public
 * call to it, so none of these methods may be called before Start has run. ResetParent moves the
 * picker back under the document root after SetParent has placed it elsewhere.
 */
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
namespace WorldBuilder.UI
{
    public class UIColorPickerController : MonoBehaviour
    {
        [SerializeField] private ReferenceProvider m_ReferenceProvider = default;
        [SerializeField] private UIDocument m_Document = default;

        private IUIColorPicker m_ColorPicker;

        private void Start()
        {
            Setup();
        }

        public void Show(Color color)
        {
            m_ColorPicker.Show(color);
        }

        public void SetExternalColorField(global::IUIColorField colorField)
        {
            m_ColorPicker.SetExternalColorField(colorField);
        }

        public void SetWindowOffset(Vector2 offset)
        {
            m_ColorPicker.SetWindowOffset(offset);
        }

        public void SetParent(VisualElement parent)
        {
            m_ColorPicker.SetParent(parent);
        }

        public void ResetParent()
        {
            m_ColorPicker.SetParent(m_Document.rootVisualElement);
        }

        private void Setup()
        {
            // ElementFactory must already be available on the reference provider when Start runs.
            m_ColorPicker = m_ReferenceProvider.ElementFactory.CreateColorPicker(m_Document.rootVisualElement);
        }
    }
}
