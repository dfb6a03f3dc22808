namespace WorldBuilder.Nodes.IO
{
    using System;
    using UnityEngine;
    using UnityEngine.UIElements;

    /// <summary>
    /// Create a connectable output with a colour in it, shown as a swatch in the node.
    /// </summary>
    public class ColorOutput : OutputBase
    {
        /// <summary>
        /// m_ColorValue
        /// </summary>
        Color m_ColorValue;

        /// <summary>
        /// GetColorValue
        /// </summary>
        Func<Color> GetColorValue;

        VisualElement m_Swatch;

        /// <summary>
        /// ColorValue; setting it also updates the swatch.
        /// </summary>
        public Color ColorValue
        {
            get { return GetColorValue.Invoke(); }

            set
            {
                m_ColorValue = value;

                if (m_Swatch != null)
                    m_Swatch.style.backgroundColor = m_ColorValue;
            }
        }

        /// <summary>
        /// InternalGetColorValue
        /// </summary>
        Color InternalGetColorValue()
        {
            if (LinkedInputReference != NodeTree.INVALID_GUID)
            {
                InputBase inputBase = m_NodeTree.FindInput(LinkedInputReference);

                if (inputBase.HasValidConnection())
                    return inputBase.GetVector4();
            }

            return m_ColorValue;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeTree">The node tree</param>
        /// <param name="ownerGuid">The owner guid</param>
        /// <param name="outputGuid">The output guid</param>
        /// <param name="getValue">Callback for this output value</param>
        public ColorOutput(NodeTree nodeTree, Guid ownerGuid, Guid outputGuid, Func<Color> getValue = null)
            : base(nodeTree, ownerGuid, outputGuid, "", NodeFactory.VarType.Color, NodeBase.SYMBOL_CIRCLE_FILLED)
        {
            GetColorValue = getValue != null ? getValue : InternalGetColorValue;
        }

        /// <summary>
        /// Adds the colour swatch to the port's row.
        /// </summary>
        public override void AddOutputConnector(NodeTreeVisualizer visualizer, string symbolClass)
        {
            base.AddOutputConnector(visualizer, symbolClass);

            m_Swatch = new VisualElement();
            m_Swatch.AddToClassList("output_color_swatch");
            OutputConnectorBox.Insert(0, m_Swatch);
        }
    }
} // WorldBuilder.Nodes.IO
