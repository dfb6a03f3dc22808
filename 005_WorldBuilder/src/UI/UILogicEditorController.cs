using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Nodes;
using WorldBuilder.Plugins;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The sidebar's Logic page: shows the loaded location's logic graph in the node editor, and
    /// saves it through the logic runner when the page closes.
    /// </summary>
    public class UILogicEditorController : MonoBehaviour
    {
        #region Serialized Fields
        [SerializeField] private ReferenceProvider m_ReferenceProvider;
        [SerializeField] private LogicRunner m_LogicRunner;
        [SerializeField] private NodeTreeVisualizer m_NodeTreeVisualizer;
        #endregion

        #region Fields
        private VisualElement m_Page;
        #endregion

        #region Methods - Public
        public void BuildPage(bool open, VisualElement pageRoot)
        {
            if (m_Page != null)
            {
                m_NodeTreeVisualizer.HidePage();
                m_Page.RemoveFromHierarchy();
                m_Page = null;
            }
            if (!open)
                return;

            m_Page = new VisualElement { name = "LogicEditor" };
            pageRoot.Add(m_Page);
            m_NodeTreeVisualizer.BuildPage(m_ReferenceProvider, m_LogicRunner.LocationNodeTree, m_LogicRunner.LocationNodeFile, m_Page);
        }
        #endregion
    }
}
