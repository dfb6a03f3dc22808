using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UIElements;
using Worldbuilder.Nodes.FileIO;
using Worldbuilder.Nodes.Manipulators;
using WorldBuilder.Nodes.IO;

namespace WorldBuilder.Nodes
{
    /// <summary>
    /// A node of a logic graph: its ports, its place in the tree and its box in the logic editor.
    /// A node registers itself in its tree's NodeList when it is made.
    /// </summary>
    public abstract class NodeBase
    {
        #region Const Fields
        /// <summary>
        /// USS class of a flow port's connector symbol.
        /// </summary>
        public const string SYMBOL_FLOW = "symbol_flow";
        /// <summary>
        /// USS class of a value port's connector symbol.
        /// </summary>
        public const string SYMBOL_CIRCLE_FILLED = "symbol_circle_filled";

        private const string NODE_BOX_CLASS = "node_box";
        private const string NODE_SELECTED_CLASS = "node_selected";
        #endregion

        #region Enums
        /// <summary>
        /// How a value node is used: literal and editable hold a value the user types in (an output
        /// with an edit field), getter has an output only, setter an input only. Saved as its number.
        /// </summary>
        public enum VarMode
        {
            literal,
            editable,
            getter,
            setter
        }
        #endregion

        #region Fields
        protected VisualElement m_NodeBox;
        protected VisualElement m_ContentBox;
        protected VisualElement m_InputBox;
        protected VisualElement m_OutputBox;
        protected NodeTreeVisualizer m_NodeTreeVisualizer;

        private Label m_TitleLabel;
        private string m_Title;
        private bool m_IsSelected;
        #endregion

        #region Properties
        public abstract Guid NodeClassGuid { get; }
        public abstract string NodeClassName { get; }

        public NodeTree NodeTree { get; }
        public Guid NodeInstanceGuid { get; }
        public Guid GroupGuid { get; set; }
        public VarMode VariableMode { get; set; }

        public bool IsSetter => VariableMode == VarMode.setter;
        public bool IsGetter => VariableMode != VarMode.setter;
        public bool IsEditable => VariableMode == VarMode.literal || VariableMode == VarMode.editable;

        public bool CanEditTitle { get; set; }

        public List<InputBase> Inputs { get; } = new List<InputBase>();
        public List<OutputBase> Outputs { get; } = new List<OutputBase>();

        /// <summary>
        /// The node's box in the logic editor, or null while the node is not shown.
        /// </summary>
        public VisualElement NodeBox => m_NodeBox;

        public bool IsSelected => m_IsSelected;

        /// <summary>
        /// The shown name, by default the class name; setting it also updates the box.
        /// </summary>
        public string Title
        {
            get => m_Title;
            set
            {
                m_Title = value;
                if (m_TitleLabel != null)
                    m_TitleLabel.text = value;
            }
        }
        #endregion

        #region Constructors
        protected NodeBase(NodeTree nodeTree, Guid nodeInstanceGuid)
        {
            NodeTree = nodeTree;
            NodeInstanceGuid = nodeInstanceGuid;
            GroupGuid = nodeTree.CurrentGroupGuid;
            m_Title = NodeClassName;
            nodeTree.NodeList[nodeInstanceGuid] = this;
        }
        #endregion

        #region Methods - Public
        /// <summary>
        /// Passes the flow on along the node's first flow output. Flow runs only in the logic
        /// runner's loaded tree while the simulation is on, and not from a node deleted from it.
        /// </summary>
        public void Run()
        {
            ILogicRunner logicRunner = NodeTree.LogicRunner;
            if (logicRunner == null || !logicRunner.IsRunning || logicRunner.LocationNodeTree != NodeTree || !NodeTree.NodeList.ContainsKey(NodeInstanceGuid))
                return;

            FindNextRunInput()?.RunAction?.Invoke();
        }

        /// <summary>
        /// Builds the node's box with its title and ports in root, at position in root's space.
        /// </summary>
        public virtual void InsertVisual(NodeTreeVisualizer visualizer, VisualElement root, UnityEngine.Vector2 position)
        {
            m_NodeTreeVisualizer = visualizer;

            m_NodeBox = new VisualElement();
            m_NodeBox.AddToClassList(NODE_BOX_CLASS);
            m_NodeBox.style.position = Position.Absolute;
            m_NodeBox.style.left = position.x;
            m_NodeBox.style.top = position.y;
            if (m_IsSelected)
                m_NodeBox.AddToClassList(NODE_SELECTED_CLASS);

            m_TitleLabel = new Label(m_Title);
            m_TitleLabel.AddToClassList("node_title");
            m_NodeBox.Add(m_TitleLabel);

            m_ContentBox = new VisualElement();
            m_ContentBox.AddToClassList("node_content");
            m_ContentBox.style.flexDirection = FlexDirection.Row;
            m_NodeBox.Add(m_ContentBox);

            m_InputBox = new VisualElement();
            m_InputBox.AddToClassList("node_inputs");
            m_ContentBox.Add(m_InputBox);

            m_OutputBox = new VisualElement();
            m_OutputBox.AddToClassList("node_outputs");
            m_ContentBox.Add(m_OutputBox);

            foreach (InputBase input in Inputs)
            {
                input.AddInputConnector(visualizer);
                m_InputBox.Add(input.InputConnectorBox);
            }
            foreach (OutputBase output in Outputs)
            {
                output.AddOutputConnector(visualizer, output.SymbolClass);
                m_OutputBox.Add(output.OutputConnectorBox);
            }

            m_NodeBox.AddManipulator(new NodeDragger(visualizer));
            root.Add(m_NodeBox);
        }

        public void Select(bool select)
        {
            m_IsSelected = select;
            if (m_NodeBox == null)
                return;
            if (select)
                m_NodeBox.AddToClassList(NODE_SELECTED_CLASS);
            else
                m_NodeBox.RemoveFromClassList(NODE_SELECTED_CLASS);
        }

        /// <summary>
        /// Replaces the title with a text field when the title may be edited; leaving the field
        /// takes its text as the new title.
        /// </summary>
        public void ShowEditTitle()
        {
            if (!CanEditTitle || m_TitleLabel == null || m_TitleLabel.parent == null)
                return;

            var titleField = new TextField();
            titleField.AddToClassList("node_title_field");
            titleField.SetValueWithoutNotify(m_Title);
            titleField.RegisterCallback<FocusOutEvent>(e =>
            {
                Title = titleField.value;
                m_NodeBox.Insert(m_NodeBox.IndexOf(titleField), m_TitleLabel);
                titleField.RemoveFromHierarchy();
            });
            m_NodeBox.Insert(m_NodeBox.IndexOf(m_TitleLabel), titleField);
            m_TitleLabel.RemoveFromHierarchy();
            titleField.Focus();
        }

        /// <summary>
        /// Removes the node from its tree and from the editor; the ports connected to it are
        /// disconnected.
        /// </summary>
        public void DestroyNode()
        {
            foreach (InputBase input in Inputs)
            {
                OutputBase output = NodeTree.FindOutput(input.OutputReference);
                if (output != null && output.InputReference == input.InputGuid)
                    output.InputReference = NodeTree.INVALID_GUID;
                NodeTree.Inputs.Remove(input.InputGuid);
            }
            foreach (OutputBase output in Outputs)
            {
                foreach (InputBase input in NodeTree.NodeList.Values.SelectMany(node => node.Inputs))
                {
                    if (input.OutputReference == output.OutputGuid)
                        input.ResetOutput();
                }
                NodeTree.Outputs.Remove(output.OutputGuid);
            }
            NodeTree.NodeList.Remove(NodeInstanceGuid);
            m_NodeBox?.RemoveFromHierarchy();
        }

        public IEnumerable<OutputBase> FindOutputsOfType(NodeFactory.VarType type)
        {
            return Outputs.Where(output => output.Type == type);
        }

        /// <summary>
        /// The inputs that take the type, also as one of their compatible types.
        /// </summary>
        public IEnumerable<InputBase> FindInputsOfType(NodeFactory.VarType type)
        {
            return Inputs.Where(input => input.Accepts(type));
        }

        public OutputBase FindOutput(Guid outputGuid)
        {
            return Outputs.FirstOrDefault(output => output.OutputGuid == outputGuid);
        }

        /// <summary>
        /// Text saved with the node in the file's StringList, or null for none.
        /// </summary>
        public virtual string GetExtraData(NodeFile nodeFile)
        {
            return null;
        }

        /// <summary>
        /// The assets the node uses, or null for none.
        /// </summary>
        public virtual List<Guid> GetAssetReferences()
        {
            return null;
        }
        #endregion

        #region Methods - Protected
        /// <summary>
        /// The input connected to the node's first flow output, or null.
        /// </summary>
        protected InputBase FindNextRunInput()
        {
            OutputBase flowOutput = Outputs.FirstOrDefault(output => output.Type == NodeFactory.VarType.Flow);
            return flowOutput == null ? null : NodeTree.FindInput(flowOutput.InputReference);
        }
        #endregion
    }
}
