/*
 * Keeps an ordered list of named tasks, each tied to its own flow output, and routes incoming flow
 * to the output of the current task. Outputs[0] is always the task-list output; Outputs[1] onward
 * are the per-task flow outputs. Tasks are matched to their outputs by OutputGuid, and to their
 * visual rows by DisplayName compared against TaskName. The editor UI adds, deletes and reorders
 * tasks, keeping TaskList, Outputs and NodeTree.Outputs in step. Only TaskList is saved, as JSON
 * extra data. On load, every Done flag is cleared and the first task becomes current.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UIElements;
using Worldbuilder.Nodes.FileIO;
using Worldbuilder.Nodes.Manipulators;
using WorldBuilder.Nodes.IO;
using WorldBuilder.UI;
using Debug = UnityEngine.Debug;
using Vector3 = System.Numerics.Vector3;

namespace WorldBuilder.Nodes
{
    public class TaskNode : NodeBase
    {
        public const string NODE_GUID = "3835b89e-fb77-4bb7-b2d8-37bd97e380ff";
        public const string NODE_CLASS_NAME = "Tasks";
        
        InputBase m_FlowInput;
        OutputBase m_TaskEntryListOutput;
        TextField m_TextField;
        
        VisualElement m_TextBackground;
        Button m_PlusButton;
        StyleColor m_TextDefaultColor;
        /// <summary>
        /// Builds a light red tint on every read; it marks the text field when the typed name
        /// cannot be added.
        /// </summary>
        StyleColor TextWarningColor => new (new Color(250/255.0f, 175/255.0f, 175/255.0f));
        string m_TaskNameInInputField;
        /// <summary>
        /// Always empty: nothing in this class reads or writes it.
        /// </summary>
        Dictionary<Guid, string> m_ConnectorList = new ();
        /// <summary>
        /// Shared state for tasks and the current task; the task-list output returns this same
        /// instance through GetTaskDescription.
        /// </summary>
        TaskDescription m_TaskDescription = new ();

        public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
        public override string NodeClassName => NODE_CLASS_NAME;

        public TaskDescription GetTaskDescription => m_TaskDescription;

        public TaskNode(NodeTree nodeTree, Guid nodeInstanceGuid) : base(nodeTree, nodeInstanceGuid)
        {
            m_FlowInput = new InputBase(
                NodeTree,
                nodeInstanceGuid,
                Guid.NewGuid(),
                "",
                NodeFactory.VarType.Flow,
                SYMBOL_FLOW
            );
            m_FlowInput.RunAction = RunAction;
            Inputs.Add(m_FlowInput);

            // The getter lambda hands out the live TaskDescription, so readers of the output see
            // later edits to the list.
            m_TaskEntryListOutput = new TaskDescriptionOutput(NodeTree, nodeInstanceGuid, Guid.NewGuid(), () => GetTaskDescription); 
            m_TaskEntryListOutput.DisplayName = "Task List";
            Outputs.Add(m_TaskEntryListOutput);
            CanEditTitle = true;
        }
        public TaskNode(NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry) : base(nodeTree, nodeFileEntry.Identity)
        {
            m_FlowInput = new InputBase(
                NodeTree,
                nodeFileEntry.Identity,
                nodeFileEntry.Inputs[0].Identity,
                "",
                NodeFactory.VarType.Flow,
                SYMBOL_FLOW

            );
            // A flow input reference is restored only in this constructor; a new node's flow input
            // is left at whatever InputBase sets by default.
            m_FlowInput.OutputReference = nodeFileEntry.Inputs[0].ConnectionGuid;
            m_FlowInput.RunAction = RunAction;
            Inputs.Add(m_FlowInput);

            m_TaskEntryListOutput = new TaskDescriptionOutput(NodeTree, nodeFileEntry.Identity, nodeFileEntry.Outputs[0].Identity, () => GetTaskDescription); 
            m_TaskEntryListOutput.InputReference = nodeFileEntry.Outputs[0].ConnectionGuid;
            m_TaskEntryListOutput.DisplayName = "Task List";
            Outputs.Add(m_TaskEntryListOutput);
            CanEditTitle = true;
            Title = nodeFileEntry.Title;
            // Index 0 is the task-list output, so saved outputs from 1 on are rebuilt as task flow
            // outputs with empty names; InsertVisual later names them from TaskList by matching
            // OutputGuid.
            for (int i = 1; i < nodeFileEntry.Outputs.Count; i++)
            {
                OutputBase conditionExec = new OutputBase(
                    NodeTree,
                    NodeInstanceGuid,
                    nodeFileEntry.Outputs[i].Identity,
                    "",
                    NodeFactory.VarType.Flow,
                    SYMBOL_CIRCLE_FILLED);
                
                conditionExec.InputReference = nodeFileEntry.Outputs[i].ConnectionGuid;
                Outputs.Add(conditionExec);
            }
            // With no saved extra data, the task list stays empty and CurrentTask keeps its
            // default empty string.
            if (nodeFileEntry.ExtraDataStringId == NodeTree.INVALID_GUID) return;
            
            var taskListString = nodeFile.StringList[nodeFileEntry.ExtraDataStringId];
            m_TaskDescription.TaskList = JsonConvert.DeserializeObject<List<TaskEntry>>(taskListString);
            foreach (var task in m_TaskDescription.TaskList)
            {
                task.Done = false;
            }
            m_TaskDescription.CurrentTask = m_TaskDescription.TaskList.Count > 0 ? m_TaskDescription.TaskList[0].TaskName : "";

            // With tasks A, B and CurrentTask "A", SetCurrentTask marks A done, then finds A
            // again, clears its Done and keeps it current; the net result is that no task is done
            // and A is current.
            SetCurrentTask(m_TaskDescription.CurrentTask);
        }

        /// <summary>
        /// Marks the current task done, then makes the first unfinished task in list order current;
        /// when all are done, it clears every Done flag and calls itself again. Example: tasks A,
        /// B, C with A current gives B.
        /// </summary>
        public void SetNextTask()
        {
            if (m_TaskDescription.TaskList.Count == 0)
            {
                m_TaskDescription.CurrentTask = "";
                return;
            }
            
            var task = FindTask(m_TaskDescription.CurrentTask);
            if (task != null) task.Done = true;

            foreach (var currTask in m_TaskDescription.TaskList)
            {
                if (currTask.Done == false)
                {
                    m_TaskDescription.CurrentTask = currTask.TaskName;
                    return;
                }
            }
            
            foreach (var currTask in m_TaskDescription.TaskList)
            {
                currTask.Done = false;
            }

            SetNextTask();
        }

        /// <summary>
        /// An index outside 0..Count-1 is ignored and leaves the current task unchanged.
        /// </summary>
        public void SetCurrentTask(int index)
        {
            if (index >= 0 && index < m_TaskDescription.TaskList.Count)
            {
                SetCurrentTask(m_TaskDescription.TaskList[index].TaskName);
            }
        }
        public void SetCurrentTask(string taskName)
        {
            // With an empty list, the name is stored as is with no lookup, so CurrentTask can name
            // a task that does not exist.
            if (m_TaskDescription.TaskList.Count == 0)
            {
                m_TaskDescription.CurrentTask = taskName;
                return;
            }
            
            // The old task is marked done before the new name is looked up; an unknown name leaves
            // CurrentTask unchanged, while the old task stays marked done.
            var oldTask = FindTask(m_TaskDescription.CurrentTask);
            if (oldTask != null) oldTask.Done = true;
            
            var task = FindTask(taskName);
            if (task != null)
            {
                task.Done = false;
                m_TaskDescription.CurrentTask = taskName;
            }
        }

        /// <summary>
        /// Case-insensitive lookup by name. A null or empty name stands for the first task whenever
        /// the list is not empty. Otherwise the first exact match after ToLower wins, and null is
        /// returned when nothing matches.
        /// </summary>
        TaskEntry FindTask(string taskName)
        {
            if (string.IsNullOrEmpty(taskName) && m_TaskDescription.TaskList.Count > 0) return m_TaskDescription.TaskList[0];
            var lowerTaskName = taskName.ToLower();
            foreach (var task in m_TaskDescription.TaskList)
            {
                if (task.TaskName.ToLower() == lowerTaskName) return task;
            }
            return null;
        }

        public override void InsertVisual(NodeTreeVisualizer visualizer, VisualElement root, Vector2 position)
        {
            base.InsertVisual(visualizer, root, position);
            
            InsertTopBox(root);

            // Drops every connector element with class outputconnector except the first, so the
            // task outputs can be redrawn below with custom rows instead of the base layout.
            List<VisualElement> outputConnectors = m_OutputBox.Query(null, "outputconnector").ToList();
            for (int i = 1; i < outputConnectors.Count; i++)
            {
                m_OutputBox.Remove(outputConnectors[i]);
            }

            foreach (var task in m_TaskDescription.TaskList)
            {
                // Outputs are found through the tree by GUID; a task whose output is missing is
                // logged and skipped, not drawn.
                var output = NodeTree.FindOutput(task.OutputGuid);
                if (output == null)
                {
                    Debug.LogWarning("could not find output for Task " + task.TaskName + "!");
                    continue;
                }
                AddTaskVisual(task.TaskName,  output);
                // Move and delete buttons find their task by comparing DisplayName with TaskName,
                // so this assignment is what links the row back to its entry after loading.
                output.DisplayName = task.TaskName;
            }
        }

        void InsertTopBox(VisualElement root)
        {
            var inputBox = new VisualElement();
            inputBox.AddToClassList("node-editor-enter-task");
            
            m_PlusButton = new Button();
            m_PlusButton.AddToClassList("node-editor-add-task-button");
            m_PlusButton.style.backgroundImage = NodeTree.ReferenceProvider.IconProvider.GetIconByName("LogicEditorAdd");
            m_PlusButton.clicked += OnPlusButtonClicked;
            // The button starts disabled and is enabled only by OnValueChanged once a usable name
            // is typed.
            m_PlusButton.SetEnabled(false);

            m_TextField = NodeTree.ReferenceProvider.ElementFactory.CreateTextField(null, "",
                TextFieldStyles.TextFieldOneLine, "", "");
            m_TextField.delegatesFocus = true;
            m_TextField.style.marginLeft = 2f;
            m_TextField[0].style.marginLeft = 0f;
            
            m_TextField.RegisterCallback<ChangeEvent<string>>(OnValueChanged);
            // Return and keypad Enter act like the plus button; OnPlusButtonClicked returns early
            // while the button is disabled, so Enter cannot add an invalid name.
            m_TextField.RegisterCallback<KeyDownEvent>(ev =>
            {
                if (ev.keyCode == KeyCode.Return || ev.keyCode == KeyCode.KeypadEnter)
                {
                    OnPlusButtonClicked();
                }
            });
            
            m_TextBackground = m_TextField.Q<VisualElement>("unity-text-input");
            // The original background colour is kept so OnValueChanged can switch back from the
            // warning tint.
            m_TextDefaultColor = m_TextBackground.style.backgroundColor;
            
            inputBox.Add(m_TextField);
            inputBox.Add(m_PlusButton);
            m_NodeBox.Add(inputBox);
        }

        void OnPlusButtonClicked()
        {
            // This guard applies both to clicks and to the Enter key path.
            if (m_PlusButton.enabledSelf == false) return;
            var guid = Guid.NewGuid();
            OutputBase conditionExec = new OutputBase(
                NodeTree,
                NodeInstanceGuid,
                guid,
                m_TaskNameInInputField,
                NodeFactory.VarType.Flow,
                SYMBOL_CIRCLE_FILLED);
            
            conditionExec.InputReference = NodeTree.INVALID_GUID;
            Outputs.Add(conditionExec);
            // The new outlet is registered in the tree's output dictionary under its GUID, which
            // is what lets InsertVisual and RunAction find it later.
            NodeTree.Outputs.Add(conditionExec.OutputGuid, conditionExec);

            var task = new TaskEntry
            {
                Done = false,
                OutputGuid = guid,
                TaskName = m_TaskNameInInputField,
            };
            m_TaskDescription.TaskList.Add(task);
            
            AddTaskVisual(m_TaskNameInInputField, conditionExec);
            // Clearing the field and disabling the button stop the same name from being added
            // twice in a row.
            m_PlusButton.SetEnabled(false);
            m_TextField.value = "";
        }
        
        void AddTaskVisual(string taskName, OutputBase flowOut)
        {
            flowOut.AddOutputConnector(m_NodeTreeVisualizer, SYMBOL_FLOW);
            // Clears the box AddOutputConnector filled, so the row built below is its only
            // content.
            flowOut.OutputConnectorBox.Clear();
            
            var outputBox = new VisualElement();
            outputBox.AddToClassList("task_output");

            var outputButtons = new VisualElement();
            outputButtons.AddToClassList("node-editor-task_output-buttons");
                
            var minusButton = new Button();
            outputButtons.Add(minusButton);
            minusButton.AddToClassList("task_minusbutton");
            minusButton.style.backgroundImage = NodeTree.ReferenceProvider.IconProvider.GetIconByName("LogicEditorDelete");
            minusButton.clicked += () => OnClickedMinusButton(flowOut);
            
            var upButton = new Button();
            upButton.AddToClassList("up_button");
            upButton.style.backgroundImage = NodeTree.ReferenceProvider.IconProvider.GetIconByName("LogicEditorUp");
            upButton.clicked += () => OnClickedUpButton(flowOut);
            
            var downButton = new Button();
            downButton.AddToClassList("down_button");
            downButton.style.backgroundImage = NodeTree.ReferenceProvider.IconProvider.GetIconByName("LogicEditorDown");
            downButton.clicked += () => OnClickedDownButton(flowOut);
            
            outputButtons.Add(upButton);
            outputButtons.Add(downButton);
            
            var taskLabel = new Label();
            taskLabel.AddToClassList("task_label");
            taskLabel.text = taskName;

            
            outputBox.Add(outputButtons);
            outputBox.Add(taskLabel);

            flowOut.ConnectorSymbol = new VisualElement();
            flowOut.ConnectorSymbol.AddToClassList("outputconnector_symbol");
            flowOut.ConnectorSymbol.AddToClassList(SYMBOL_FLOW);
            // The connector symbol gets its own drag manipulator so connections can be pulled from
            // the custom row.
            flowOut.ConnectorSymbol.AddManipulator(new ManipulateConnection(m_NodeTreeVisualizer, m_NodeTreeVisualizer.Zoomer));
                
            flowOut.OutputConnectorBox.Add(outputBox);
            flowOut.OutputConnectorBox.Add(flowOut.ConnectorSymbol);
            // Rows are appended in call order, which matches list order when InsertVisual draws
            // them.
            m_OutputBox.Add(flowOut.OutputConnectorBox);
        }

        void OnClickedDownButton(OutputBase flowOut)
        {
            OnClickedUpDownButton(flowOut, 1);
        }

        void OnClickedUpButton(OutputBase flowOut)
        {
            OnClickedUpDownButton(flowOut, -1);
        }

        /// <summary>
        /// Moves a task one place up (-1) or down (+1) in TaskList and Outputs, then rebuilds the
        /// node's visuals. The loop stops on the task whose name matches and whose target index is
        /// in range; taskIndex then holds that task's position. Example: [A, B, C] with B moved
        /// down gives taskIndex 1 and then [A, C, B]. Moving the first task up, or the last down,
        /// finds nothing and returns.
        /// </summary>
        void OnClickedUpDownButton(OutputBase flowOut, int direction)
        {
            var displayName = flowOut.DisplayName;
            TaskEntry toMove = null;
            int taskIndex = 0;
            foreach (var task in m_TaskDescription.TaskList)
            {
                var newIndex = taskIndex + direction;
                if (task.TaskName == displayName && newIndex >= 0 && newIndex < m_TaskDescription.TaskList.Count)
                {
                    toMove = task;
                    break;
                }
                taskIndex++;
            }
                    
            if (toMove == null) return;
            m_TaskDescription.TaskList.Remove(toMove);
            m_TaskDescription.TaskList.Insert(taskIndex + direction, toMove);
            
            var outpIndex = Outputs.IndexOf(flowOut);
            Outputs.Remove(flowOut);
            // Outputs is shifted by the same direction, so it stays in step with TaskList as long
            // as Outputs[1..] follow the list order; the first task's up move is blocked above, so
            // Outputs[0] keeps its place.
            Outputs.Insert(outpIndex + direction, flowOut);
            
            // The node box is removed and fully rebuilt at its old position, because rows are only
            // laid out in order inside InsertVisual.
            Vector2 pos = new Vector2(m_NodeBox.layout.x, m_NodeBox.layout.y);
            var parentBox = m_NodeBox.parent;
            parentBox.Remove(m_NodeBox);
            InsertVisual(m_NodeTreeVisualizer, parentBox, pos);
            m_NodeTreeVisualizer.ForceRedraw();
        }

        void OnClickedMinusButton(OutputBase flowOut)
        {
            var displayName = flowOut.DisplayName;
            flowOut.OutputConnectorBox.parent.Remove(flowOut.OutputConnectorBox);
            Outputs.Remove(flowOut);
            // The outlet also leaves the tree, and the inputs it fed are disconnected.
            foreach (InputBase input in NodeTree.Inputs.Values)
                if (input.OutputReference == flowOut.OutputGuid)
                    input.ResetOutput();
            // Removed from the tree last, after the loop above has already disconnected every
            // input that pointed at it.
            NodeTree.Outputs.Remove(flowOut.OutputGuid);
            
            foreach (var task in m_TaskDescription.TaskList)
            {
                if (task.TaskName == displayName)
                {
                    m_TaskDescription.TaskList.Remove(task);
                    // Breaking out right after Remove is needed: continuing a foreach over a List
                    // after changing it throws InvalidOperationException.
                    break;
                }
            }

            m_NodeTreeVisualizer.ForceRedraw();
        }

        void OnValueChanged(ChangeEvent<string> e)
        {
            // Only spaces are trimmed, so "  Walk " becomes "Walk".
            m_TaskNameInInputField = e.newValue.Trim(' ');
            // A name is accepted only if it is non-empty and not already used, compared
            // case-insensitively. "Next" is also refused, since TaskNameToIndex returns -2 for it.
            if (TaskNameToIndex(m_TaskNameInInputField) == -1 && m_TaskNameInInputField.Length > 0)
            {
                m_TextBackground.style.backgroundColor = m_TextDefaultColor;
                m_PlusButton.SetEnabled(true);
            }
            else
            {
                m_TextBackground.style.backgroundColor = TextWarningColor;
                m_PlusButton.SetEnabled(false);
            }
            
        }
        
        /// <summary>
        /// Returns the index of a case-insensitive match, -2 for "next" when no task has that name,
        /// and -1 otherwise.
        /// </summary>
        int TaskNameToIndex(string name)
        {
            name = name.ToLower();
            for (int i = 0; i < m_TaskDescription.TaskList.Count; i++)
            {
                if (name == m_TaskDescription.TaskList[i].TaskName.ToLower()) return i;
            }

            if (name == "next") return -2;
            return -1;
        }

        [Serializable]
        public class TaskEntry
        {
            public Guid OutputGuid;
            public string TaskName;
            public bool Done;
        }

        public class TaskDescription
        {
            /// <summary>
            /// Task names in list order, as a new list; changing it does not affect TaskList.
            /// </summary>
            public List<string> StringList()
            {
                var taskNames = new List<string>();
                foreach (var task in TaskList)
                {
                    taskNames.Add(task.TaskName);
                }
                return taskNames;
            }

            public List<TaskEntry> TaskList = new List<TaskEntry>();
            public string CurrentTask = "";
        }

        public override string GetExtraData(NodeFile nodeFile)
        {
            // Only TaskList is saved; CurrentTask is not part of the extra data and is rebuilt as
            // the first task on load.
            return JsonConvert.SerializeObject(m_TaskDescription.TaskList);
        }

        /// <summary>
        /// Flow entering the node runs only the input connected to the current task's output. An
        /// empty CurrentTask resolves to the first task, and an unknown name stops flow here.
        /// </summary>
        public void RunAction()
        {
            var task = FindTask(m_TaskDescription.CurrentTask);
            if (task==null) return;
            
            var output = FindOutput(task.OutputGuid);
            var nextInput = NodeTree.FindInput(output.InputReference);
            nextInput?.RunAction();
        }
    }
}
