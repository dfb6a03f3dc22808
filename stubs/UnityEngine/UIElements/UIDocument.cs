// Stand-in for the Unity engine's UI documents (host program, not rebuilt): a view is read from its
// UXML file, each element tag making the UI Toolkit element of that name and each attribute setting its
// property of that name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public class PanelSettings : Object
    {
        /// <summary>The size the views are designed for; the host's screen has it.</summary>
        public Vector2Int referenceResolution { get; set; } = new Vector2Int(1920, 1080);

        /// <summary>The theme of the panel; none gives the default look.</summary>
        public ThemeStyleSheet themeStyleSheet { get; set; }
    }

    public class VisualTreeAsset : Object
    {
        readonly XElement m_Root;

        VisualTreeAsset(XElement root) { m_Root = root; }

        /// <summary>Reads a view from a UXML file.</summary>
        public static VisualTreeAsset Load(string path) => new VisualTreeAsset(XDocument.Load(path).Root);

        /// <summary>The view's elements under a new container.</summary>
        public TemplateContainer Instantiate()
        {
            var container = new TemplateContainer();
            foreach (XElement child in m_Root.Elements())
                container.Add(Create(child));
            return container;
        }

        public TemplateContainer CloneTree() => Instantiate();

        static VisualElement Create(XElement node)
        {
            string typeName = node.Name.LocalName;
            Type type = typeof(VisualElement).Assembly.GetType("UnityEngine.UIElements." + typeName)
                ?? throw new InvalidOperationException("Unknown UXML element " + typeName);
            var element = (VisualElement)Activator.CreateInstance(type);
            foreach (XAttribute attribute in node.Attributes())
            {
                switch (attribute.Name.LocalName)
                {
                    case "name":
                        element.name = attribute.Value;
                        break;
                    case "class":
                        foreach (string className in attribute.Value.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                            element.AddToClassList(className);
                        break;
                    case "text" when element is TextElement textElement:
                        textElement.text = attribute.Value;
                        break;
                    default:
                        // Another attribute sets the property of its name: high-value sets highValue.
                        string property = string.Concat(attribute.Name.LocalName.Split('-').Select((part, i) => i == 0 ? part : char.ToUpperInvariant(part[0]) + part.Substring(1)));
                        var info = type.GetProperty(property);
                        if (info != null && info.CanWrite)
                            info.SetValue(element, Convert.ChangeType(attribute.Value, info.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
                        break;
                }
            }
            foreach (XElement child in node.Elements())
                element.Add(Create(child));
            return element;
        }
    }

    public class TemplateContainer : VisualElement { }

    /// <summary>Builds its view into the panel's root when it is enabled, as the engine does.</summary>
    public class UIDocument : MonoBehaviour
    {
        /// <summary>The root of every document's elements, the one panel the host shows.</summary>
        public static readonly VisualElement PanelRoot = new VisualElement { name = "Panel" };

        /// <summary>The settings of that panel, which every document shares.</summary>
        internal static readonly PanelSettings PanelRootSettings = new PanelSettings();

        [SerializeField] VisualTreeAsset m_VisualTreeAsset;
        [SerializeField] PanelSettings m_PanelSettings = PanelRootSettings;
        VisualElement m_Root;

        public VisualTreeAsset visualTreeAsset
        {
            get => m_VisualTreeAsset;
            set => m_VisualTreeAsset = value;
        }

        public PanelSettings panelSettings => m_PanelSettings;

        public VisualElement rootVisualElement
        {
            get
            {
                if (m_Root == null)
                {
                    m_Root = new TemplateContainer { name = gameObject.name };
                    if (m_VisualTreeAsset != null)
                    {
                        foreach (VisualElement child in m_VisualTreeAsset.Instantiate().Children().ToList())
                            m_Root.Add(child);
                    }
                }
                return m_Root;
            }
        }

        void OnEnable() => PanelRoot.Add(rootVisualElement);

        void OnDisable() => rootVisualElement.RemoveFromHierarchy();
    }
}
