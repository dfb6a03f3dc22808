/*
 * Compares two float inputs with an operator picked in a dropdown and exposes the outcome as a
 * bool output. When the flow input fires, RunAction reads x and y, evaluates the stored operator
 * symbol and caches the answer in m_Result, which the bool output returns until the next run. The
 * symbol is saved to the node file as extra data and restored from the file's string list on load.
 * The dropdown's format callback writes the current choice back into m_Operation.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UIElements;

using Worldbuilder.Nodes.FileIO;
using WorldBuilder.UI;
using WorldBuilder.Nodes.IO;


namespace WorldBuilder.Nodes
{
    public class CompareFloatNode : NodeBase
    {
        public const string NODE_GUID = "f91e2624-745c-4ac5-bc99-3c9429bf8d1a";
        public const string NODE_CLASS_NAME = "Compare(x,y)";


        /// <summary>
        /// Parses NODE_GUID on every access, so the constant must stay a valid GUID string or this
        /// getter throws.
        /// </summary>
        public override Guid NodeClassGuid { get => Guid.Parse(NODE_GUID); }
        public override string NodeClassName { get => NODE_CLASS_NAME; }

        InputBase m_AInput;
        InputBase m_BInput;
        OutputBase m_BoolOutput;

        /// <summary>
        /// Holds one of the symbols in m_ComparisonList; any other string matches no case in
        /// RunAction and leaves m_Result unchanged.
        /// </summary>
        string m_Operation;
        bool m_Result;

        DropdownField m_Dropdown;
        /// <summary>
        /// The order here only sets the dropdown indices ("&lt;" is 0, "==" is 4); saved files
        /// store the symbol text, not the index.
        /// </summary>
        List<string> m_ComparisonList = new List<string>
        {
            "<",
            ">",
            "<=",
            ">=",
            "=="
        };

        public CompareFloatNode(NodeTree nodeTree, Guid nodeInstanceGuid)
            : base(nodeTree, nodeInstanceGuid)
        {
            // A new node starts with ">" and fresh GUIDs for its five ports, each unconnected
            // (INVALID_GUID).
            MakeIO(nodeInstanceGuid, ">", Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID,
                Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID);
        }

        // This instance constructors is used when loading from .node file
        public CompareFloatNode(NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry)
            : base(nodeTree, nodeFileEntry.Identity)
        {
            // Saved ports are matched by position: inputs are flow, x, y and outputs are flow,
            // result, the same order MakeIO adds them. The operator is the string GetExtraData
            // wrote.
            MakeIO(nodeFileEntry.Identity, nodeFile.StringList[nodeFileEntry.ExtraDataStringId],
                nodeFileEntry.Inputs[0].Identity, nodeFileEntry.Inputs[0].ConnectionGuid,
                nodeFileEntry.Inputs[1].Identity, nodeFileEntry.Inputs[1].ConnectionGuid,
                nodeFileEntry.Inputs[2].Identity, nodeFileEntry.Inputs[2].ConnectionGuid,
                nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid,
                nodeFileEntry.Outputs[1].Identity, nodeFileEntry.Outputs[1].ConnectionGuid);
        }

        void MakeIO(Guid nodeInstanceGuid, string operation, Guid flowInputId, Guid flowInputRef, Guid aInputId, Guid aInputRef,
            Guid bInputId, Guid bInputRef, Guid flowOutputId, Guid flowOutputRef, Guid boolOutputId, Guid boolOutputRef)
        {
            m_Operation = operation;

            InputBase flowInput = new InputBase(NodeTree, nodeInstanceGuid, flowInputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowInput.OutputReference = flowInputRef;
            flowInput.RunAction = RunAction;
            Inputs.Add(flowInput);

            m_AInput = new InputBase(NodeTree, nodeInstanceGuid, aInputId, "x", NodeFactory.VarType.Float, SYMBOL_CIRCLE_FILLED);
            m_AInput.OutputReference = aInputRef;
            Inputs.Add(m_AInput);

            m_BInput = new InputBase(NodeTree, nodeInstanceGuid, bInputId, "y", NodeFactory.VarType.Float, SYMBOL_CIRCLE_FILLED);
            m_BInput.OutputReference = bInputRef;
            Inputs.Add(m_BInput);

            OutputBase flowOutput = new OutputBase(NodeTree, nodeInstanceGuid, flowOutputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowOutput.InputReference = flowOutputRef;
            Outputs.Add(flowOutput);

            // The getter returns the cached m_Result rather than comparing again, so a reader sees
            // the last flow run's outcome, or false before any run.
            m_BoolOutput = new BoolOutput(NodeTree, nodeInstanceGuid, boolOutputId, () => { return m_Result; }, false);
            m_BoolOutput.DisplayName = "result";
            m_BoolOutput.InputReference = boolOutputRef;
            Outputs.Add(m_BoolOutput);
        }

        public void RunAction()
        {
            float leftHandValue = m_AInput.GetFloat();
            float rightHandValue = m_BInput.GetFloat();

            // Comparisons follow IEEE float rules: "==" is exact, so 0.1f + 0.2f against 0.3f can
            // be false, and any comparison with NaN is false. Example: x = 2, y = 3 with "<="
            // stores true.
            switch (m_Operation)
            {
                case "<":
                    m_Result = leftHandValue < rightHandValue;
                    break;
                case "<=":
                    m_Result = leftHandValue <= rightHandValue;
                    break;
                case "==":
                    m_Result = leftHandValue == rightHandValue;
                    break;
                case ">=":
                    m_Result = leftHandValue >= rightHandValue;
                    break;
                case ">":
                    m_Result = leftHandValue > rightHandValue;
                    break;
            }
            // Run is called only after m_Result is set, so anything it triggers reads this run's
            // result.
            Run();
        }

        public override void InsertVisual(NodeTreeVisualizer visualizer, VisualElement root, Vector2 position)
        {
            base.InsertVisual(visualizer, root, position);
            // An operator not found in the list maps to index 0, so the dropdown then opens on
            // "<".
            int operationIndex = FindSelectedComparison(m_Operation);
            m_Dropdown = NodeTree.ReferenceProvider.ElementFactory
                .CreateDropdownField(null, "", m_ComparisonList, operationIndex, 
                    DropdownStyles.HorizontalCentered|
                    DropdownStyles.LabelStyle, LabelStyles.Bold);
            m_Dropdown.formatSelectedValueCallback += FormatString;
            m_Dropdown.formatListItemCallback += FormatListCallback;
            m_NodeBox.Insert(1, m_Dropdown);
        }

        int FindSelectedComparison(string operation)
        {
            for (int i = 0; i < m_ComparisonList.Count; ++i)
            {
                if (operation == m_ComparisonList[i])
                {       
                    return i;
                }
            }
            return 0;
        }

        string FormatString(string inString)
        {
            // This selected-value format callback also acts as the change handler. It is the only
            // place a dropdown choice reaches m_Operation, and "<=" is shown as "x <= y".
            m_Operation = inString;
            return "x " + inString + " y";
        }

        string FormatListCallback(string inString)
        {
            return "x " + inString + " y";
        }

        /// <summary>
        /// Returns the operator symbol to save; the loading constructor reads it back as the
        /// operation.
        /// </summary>
        public override string GetExtraData(NodeFile nodeFile)
        {
            return m_Operation;
        }
    }
}
