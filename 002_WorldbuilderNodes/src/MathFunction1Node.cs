/*
 * Applies a one-argument math function, chosen by name in a dropdown, to a float input and exposes
 * the result as a float output. When the flow input fires, RunAction reads x, matches m_Operation
 * against the names in m_OperationList, stores the answer in m_Result and then calls Run. The
 * output getter returns that cached value. The operation name is saved as extra data and restored
 * from the file's string list on load. The dropdown's selected-value format callback writes the
 * current choice back into m_Operation.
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
    public class MathFunction1Node : NodeBase
    {
        public const string NODE_GUID = "af2d9796-e005-485d-b410-06c7db434f09";
        public const string NODE_CLASS_NAME = "f(x)";


        public override Guid NodeClassGuid { get => Guid.Parse(NODE_GUID); }
        public override string NodeClassName { get => NODE_CLASS_NAME;}

        InputBase m_AInput;
        OutputBase m_FloatOutput;

        string m_Operation;
        /// <summary>
        /// Cached output value: 0 before any run, and reset to 0 after a caught exception.
        /// </summary>
        float m_Result;

        DropdownField m_Dropdown;
        /// <summary>
        /// Each entry is both a dropdown label and a case label in RunAction, so renaming one means
        /// changing both. Saved files also hold these exact strings.
        /// </summary>
        List<string> m_OperationList = new List<string>
        {
              "rad sin"
            , "rad cos"
            , "rad tan"
            , "rad asin"
            , "rad acos"
            , "rad atan"
            , "deg sin"
            , "deg cos"
            , "deg tan"
            , "deg asin"
            , "deg acos"
            , "deg atan"
            , "deg to rad"
            , "rad to deg"
            , "log10"
            , "ln"
            ,"* PI"
            , "Abs"
        };

        public MathFunction1Node(NodeTree nodeTree, Guid nodeInstanceGuid)
            : base(nodeTree, nodeInstanceGuid)
        {
            // A new node is given the operation string ">" and four fresh, unconnected port GUIDs.
            MakeIO(nodeInstanceGuid, ">", Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID,
                Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID);
        }

        // This instance constructors is used when loading from .node file
        public MathFunction1Node(NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry)
            : base(nodeTree, nodeFileEntry.Identity)
        {
            // Inputs[0..1] are flow and x, and Outputs[0..1] are flow and result, in the order
            // MakeIO adds them. The operation is the string GetExtraData saved.
            MakeIO(nodeFileEntry.Identity, nodeFile.StringList[nodeFileEntry.ExtraDataStringId],
                nodeFileEntry.Inputs[0].Identity, nodeFileEntry.Inputs[0].ConnectionGuid,
                nodeFileEntry.Inputs[1].Identity, nodeFileEntry.Inputs[1].ConnectionGuid,
                nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid,
                nodeFileEntry.Outputs[1].Identity, nodeFileEntry.Outputs[1].ConnectionGuid);
        }

        void MakeIO(Guid nodeInstanceGuid, string operation, Guid flowInputId, Guid flowInputRef, Guid aInputId, Guid aInputRef,
            Guid flowOutputId, Guid flowOutputRef, Guid floatOutputId, Guid floatOutputRef)
        {
            m_Operation = operation;

            InputBase flowInput = new InputBase(NodeTree, nodeInstanceGuid, flowInputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowInput.OutputReference = flowInputRef;
            flowInput.RunAction = RunAction;
            Inputs.Add(flowInput);

            m_AInput = new InputBase(NodeTree, nodeInstanceGuid, aInputId, "x", NodeFactory.VarType.Float, SYMBOL_CIRCLE_FILLED);
            m_AInput.OutputReference = aInputRef;
            Inputs.Add(m_AInput);

            OutputBase flowOutput = new OutputBase(NodeTree, nodeInstanceGuid, flowOutputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowOutput.InputReference = flowOutputRef;
            Outputs.Add(flowOutput);

            // The getter returns m_Result, which only RunAction sets.
            m_FloatOutput = new FloatOutput(NodeTree, nodeInstanceGuid, floatOutputId, () => { return m_Result; }, false);
            m_FloatOutput.DisplayName = "result";
            m_FloatOutput.InputReference = floatOutputRef;
            Outputs.Add(m_FloatOutput);
        }

        public void RunAction()
        {
            float value = m_AInput.GetFloat();
            // Out-of-domain input such as "rad asin" of 2 or "ln" of -1 gives NaN rather than
            // throwing, and the NaN is passed on. The catch handles any exception thrown inside
            // the switch by logging its message and resetting the result to 0.
            try
            { 
                // A name that matches no case leaves m_Result unchanged from the previous run.
                switch (m_Operation)
                {
                    case "rad sin":
                        m_Result = Mathf.Sin(value);
                        break;
                    case "rad cos":
                        m_Result = Mathf.Cos(value);
                        break;
                    case "rad tan":
                        m_Result = Mathf.Tan(value);
                        break;
                    case "rad asin":
                        m_Result = Mathf.Asin(value);
                        break;
                    case "rad acos":
                        m_Result = Mathf.Acos(value);
                        break;
                    case "rad atan":
                        m_Result = Mathf.Atan(value);
                        break;
                    case "deg sin":
                        // The forward "deg" functions convert degrees to radians first: "deg sin"
                        // of 30 uses about 0.5236 rad and gives 0.5.
                        m_Result = Mathf.Sin(Mathf.Deg2Rad * value);
                        break;
                    case "deg cos":
                        m_Result = Mathf.Cos(Mathf.Deg2Rad * value);
                        break;
                    case "deg tan":
                        m_Result = Mathf.Tan(Mathf.Deg2Rad * value);
                        break;
                    case "deg asin":
                        // The inverse "deg" functions give their angle in degrees; "deg asin" of 1
                        // gives 90.
                        m_Result = Mathf.Rad2Deg * Mathf.Asin(value);
                        break;
                    case "deg acos":
                        m_Result = Mathf.Rad2Deg * Mathf.Acos(value);
                        break;
                    case "deg atan":
                        m_Result = Mathf.Rad2Deg * Mathf.Atan(value);
                        break;
                    case "deg to rad":
                        // Example: 180 gives about 3.14159, and "rad to deg" reverses it.
                        m_Result = Mathf.Deg2Rad * value;
                        break;
                    case "rad to deg":
                        m_Result = Mathf.Rad2Deg * value;
                        break;
                    case "log10":
                        // log10 of 100 gives 2. "ln" uses one-argument Mathf.Log, the natural
                        // logarithm, so ln of e gives 1. Either log of 0 gives negative infinity.
                        m_Result = Mathf.Log10(value);
                        break;
                    case "ln":
                        m_Result = Mathf.Log(value);
                        break;
                    case "* PI":
                        // "* PI" of 2 gives about 6.2832.
                        m_Result = Mathf.PI * value;
                        break;
                    case "Abs":
                        m_Result = Mathf.Abs(value);
                        break;
                }
            } catch (System.Exception e)
            {
                // Only the exception message is logged; execution continues and Run below is still
                // called.
                Debug.LogError(e.Message);
                m_Result = 0;
            }
            Run();
        }
        public override void InsertVisual(NodeTreeVisualizer visualizer, VisualElement root, Vector2 position)
        {
            base.InsertVisual(visualizer, root, position);
            // A name not in the list maps to index 0, "rad sin".
            int operationIndex = OperationIndex(m_Operation);
            m_Dropdown = NodeTree.ReferenceProvider.ElementFactory
                .CreateDropdownField(null, "", m_OperationList, operationIndex, 
                    DropdownStyles.HorizontalCentered|
                    DropdownStyles.LabelStyle, LabelStyles.Bold);
            m_Dropdown.formatSelectedValueCallback += FormatString;
            m_Dropdown.formatListItemCallback += FormatListCallback;
            // The dropdown goes in at child index 1 of m_NodeBox, after base.InsertVisual has run.
            m_NodeBox.Insert(1, m_Dropdown);
        }

        int OperationIndex(string operation)
        {
            // Linear search over the list; if a name appeared twice, the first match would win.
            int i = 0;
            foreach (string listedOperation in m_OperationList)
            {
                if (listedOperation == operation)
                    return i;
                i++;
            }
            return 0;
        }

        string FormatString(string inString)
        {
            // Storing the formatted value here is how a new dropdown choice reaches m_Operation.
            // Both callbacks append "(x)", so "ln" is shown as "ln(x)".
            m_Operation = inString;
            return inString + "(x)";
        }

        string FormatListCallback(string inString)
        {
            return inString + "(x)";
        }

        public override string GetExtraData(NodeFile nodeFile)
        {
            // The saved string is the operation name that the loading constructor reads back from
            // the string list.
            return m_Operation;
        }
    }
}
