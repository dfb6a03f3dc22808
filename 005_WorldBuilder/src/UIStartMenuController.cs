using UnityEngine;
using UnityEngine.UIElements;

public class UIStartMenuController : MonoBehaviour
{
    [SerializeField] private UIDocument m_Document;

    // Components
    private const string VERSION_LABEL_NAME = "VersionLabel";

    // Start is called before the first frame update
    void Start()
    {
        // Throws if the document has no label with this name.
        Label label = m_Document.rootVisualElement.Q<Label>(VERSION_LABEL_NAME);
        label.text = Application.version;
    }
}
