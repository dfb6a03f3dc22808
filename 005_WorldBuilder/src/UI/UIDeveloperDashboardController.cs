/*
 * Runs an in-game developer dashboard that is shown and hidden with F12. It copies Unity log
 * messages into a scrolling log, shows each running process with a progress bar, and passes typed
 * or loaded C# text to a CSharpRepl. Start finds the UI elements, hooks up input, the log and the
 * process manager events, and leaves the root hidden. Setup must run before any input other than
 * help or clear reaches the REPL. The toggle coroutine sets a flag that HandleLog reads, so that
 * no log entries are added while the dashboard's visibility is changing.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Daltavio.Processes;
using SFB;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using WorldBuilder.Core.Commands;
using WorldBuilder.Plugins;
using Debug = UnityEngine.Debug;

namespace WorldBuilder.UI
{
    public class UIDeveloperDashboardController : MonoBehaviour
    {
        [SerializeField]
        private UIDocument m_Document;

        [SerializeField]
        private ProcessManager m_ProcessManager;
        /// <summary>
        /// One entry per process reported by the process manager. An entry is added when the
        /// process starts and removed when it finishes, so the progress update only touches rows
        /// that are still shown.
        /// </summary>
        private List<ProcessEntryData> m_ProcessEntries = new List<ProcessEntryData>();

        [SerializeField]
        private VisualTreeAsset m_LogEntryTemplate;

        [SerializeField]
        private VisualTreeAsset m_LogCommandEntryTemplate;

        [SerializeField]
        private VisualTreeAsset m_ProcessEntryTemplate;

        /// <summary>
        /// Maps a command type's simple name to its type. It is filled by Setup and only read by
        /// the help listing.
        /// </summary>
        private Dictionary<string, System.Type> m_Commands = new Dictionary<string, System.Type>();

        // Command execution
        private const string COMMAND_TEXT_FIELD_NAME = "CommandTextField";
        private const string COMMAND_EXECUTE_BUTTON_NAME = "CommandExecuteButton";
        private const string COMMAND_USE_MULTILINE_TOGGLE_NAME = "UseMultilineToggle";
        private const string COMMAND_LOAD_SCRIPT_BUTTON_NAME = "LoadScriptFileButton";

        // Log
        private const string LOG_SCROLL_VIEW_NAME = "LogScrollView";
        private const string LOG_TYPE_LABEL_NAME = "LogTypeLabel";
        private const string LOG_STACK_LABEL_NAME = "LogStackLabel";
        private const string LOG_CLEAR_BUTTON_NAME = "ClearButton";
        private const string LOG_COMMAND_LABEL_NAME = "CommandLabel";

        // Processes
        private const string PROCESSES_SCROLL_VIEW_NAME = "ProcessesScrollView";
        private ScrollView m_ProcessesScrollView;

        private VisualElement m_Root;

        private InputAction m_ToggleAction;
        private ScrollView m_LogScrollView;
        private TextField m_CommandTextField;

        /// <summary>
        /// Created in Setup, so it stays null until Setup is called and ExecuteCommand would fail
        /// on any command other than help or clear.
        /// </summary>
        CSharpRepl m_Repl;
        private Toggle m_UseMultilineToggle;

        /// <summary>
        /// Set only by the toggle coroutine, for the two frames around a visibility change.
        /// </summary>
        private bool m_ScrollViewAddingDeactivated = false;

        private void Start()
        {
            // The document is enabled before its rootVisualElement is read, so that the Q lookups
            // below find the tree.
            m_Document.enabled = true;
            m_Root = m_Document.rootVisualElement;
            // A standalone action bound straight to F12, so no input action asset is needed; it is
            // disabled and disposed in OnDestroy.
            m_ToggleAction = new InputAction(type: InputActionType.Button, binding: "<Keyboard>/F12");
            m_ToggleAction.performed += ToggleDashboard;
            m_ToggleAction.Enable();

            // Hide on start
            m_Root.style.display = DisplayStyle.None;

            m_ProcessesScrollView = m_Root.Q<ScrollView>(PROCESSES_SCROLL_VIEW_NAME);

            m_ProcessManager.OnProcessAdded += OnProcessStarted;
            m_ProcessManager.OnUpdateProgressUI += UpdateProcessProgressUI;
            m_ProcessManager.OnProcessFinished += OnProcessFinished;

            m_LogScrollView = m_Root.Q<ScrollView>(LOG_SCROLL_VIEW_NAME);
            Button clearButton = m_Root.Q<Button>(LOG_CLEAR_BUTTON_NAME);

            // The clear button empties the view directly and does not touch the command field,
            // unlike the typed clear command.
            clearButton.clicked += m_LogScrollView.Clear;

            // Subscribed for the whole lifetime of the component and removed in OnDestroy.
            Application.logMessageReceived += HandleLog;

            m_CommandTextField  = m_Root.Q<TextField>(COMMAND_TEXT_FIELD_NAME);
            m_CommandTextField.RegisterCallback<KeyDownEvent>((KeyDownEvent evt) =>
            {
                if (evt.keyCode == KeyCode.Return || evt.keyCode == KeyCode.KeypadEnter)
                {
                    // In multiline mode Enter only inserts a new line, so the text is run only
                    // with the execute button.
                    if (!m_UseMultilineToggle.value)
                    {
                        ExecuteCommand(m_CommandTextField.value);
                    }
                }
            });

            Button executeCommandButton  = m_Root.Q<Button>(COMMAND_EXECUTE_BUTTON_NAME);
            executeCommandButton.clicked += () => { ExecuteCommand(m_CommandTextField.value); };

            m_UseMultilineToggle = m_Root.Q<Toggle>(COMMAND_USE_MULTILINE_TOGGLE_NAME);
            m_UseMultilineToggle.RegisterValueChangedCallback(OnUseMultilineValueChanged);

            Button loadScriptFileButton = m_Root.Q<Button>(COMMAND_LOAD_SCRIPT_BUTTON_NAME);
            loadScriptFileButton.clicked += () =>
            {
                // Opens an asynchronous single-file picker filtered to .cs, starting in the
                // default projects folder. A cancelled picker returns no paths and nothing is
                // loaded.
                StandaloneFileBrowser.OpenFilePanelAsync("Load script", ProjectManager.DefaultProjectsFolder, "cs", false, (paths) =>
                {
                    if (paths.Length > 0)
                    {
                        LoadScript(paths[0]);
                    }
                });
            };
        }

        private void OnDestroy()
        {
            m_ToggleAction?.Disable();
            m_ToggleAction?.Dispose();
            Application.logMessageReceived -= HandleLog;
        }

        /// <summary>
        /// Rebuilds the command table from every plugin assembly and creates a fresh REPL each time
        /// it is called.
        /// </summary>
        public void Setup(PluginProvider pluginProvider)
        {
            m_Commands.Clear();

            var commandType = typeof(Command);
            foreach (var assembly in pluginProvider.Assemblies)
            {
                foreach (var type in assembly.GetTypes())
                {
                    // Only concrete subclasses are recorded, so abstract command bases never
                    // appear in help.
                    if (type.IsSubclassOf(commandType) && !type.IsAbstract)
                    {
                        // Dictionary.Add throws if two assemblies define command types with the
                        // same simple name.
                        m_Commands.Add(type.Name, type);
                    }
                }
            }

            // Each plugin library, plus this assembly's own file, is passed to the REPL as an
            // allowed reference before Init is called.
            List<AllowedReference> allowedReferences = new List<AllowedReference>();
            foreach (var library in pluginProvider.LibraryList)
            {
                allowedReferences.Add(new AllowedReference(library, true));
            }

            m_Repl = new CSharpRepl();
            m_Repl.AllowedReferences.AddRange(allowedReferences);
            m_Repl.AllowedReferences.Add(new AllowedReference(Assembly.GetExecutingAssembly().Location, true));

            m_Repl.Init();
        }

        private void ExecuteCommand(string command)
        {
            // The trimmed, lower-cased copy is used only to detect the built-in words; for example
            // "  HELP\n" becomes "help".
            string commandCleaned = command.ToLower().Trim(' ', '\n', '\t');
            
            if (commandCleaned == "help")
            {
                LogCommandList();
                m_CommandTextField.SetValueWithoutNotify("");
                return;
            }

            if (commandCleaned.ToLower() == "clear")
            {
                m_LogScrollView.Clear();
                m_CommandTextField.SetValueWithoutNotify("");
                return;
            }

            // Any other input, including multiline scripts, goes to the REPL unchanged; the field
            // keeps its text afterwards.
            m_Repl.Interpret(command);
        }

        private void HandleLog(string condition, string stackTrace, LogType type)
        {
            // The template's first child is taken as the entry element, so the template must have
            // one top-level element holding the two labels.
            VisualElement logEntry = m_LogEntryTemplate.Instantiate().Children().First();
            Label logTypeLabel = logEntry.Q<Label> (LOG_TYPE_LABEL_NAME);
            Label logStackLabel = logEntry.Q<Label> (LOG_STACK_LABEL_NAME);

            // Plain messages show without a stack trace. Warnings are shown in orange and every
            // other type in red, and those two show the trace.
            if (type == LogType.Log)
            {
                // Message
                logTypeLabel.text = condition;
                logStackLabel.style.display = DisplayStyle.None;
            } 
            else if (type == LogType.Warning)
            {
                // Warning
                logTypeLabel.text = $"<color=orange>{condition}</color>";
                logStackLabel.text = stackTrace;
            }
            else
            {
                // Exception, assert, error
                logTypeLabel.text = $"<color=red>{condition}</color>";
                logStackLabel.text = stackTrace;
            }

            if (m_ScrollViewAddingDeactivated)
            {
                // Entries arriving while the toggle coroutine runs are dropped from the view and
                // re-logged as a warning. That warning is logged with this handler unsubscribed,
                // so it does not come back here; only the Unity console keeps it.
                Application.logMessageReceived -= HandleLog;
                Debug.LogWarning($"The following logEntry arriving in the frame of displaying dashboard couldn't be added to log scroll view: \n " +
                                 $"condition = {condition} \n stackTrace = {stackTrace}\n logType = {type}");
                Application.logMessageReceived += HandleLog;
                return;
            }

            m_LogScrollView.Add(logEntry);
            // Auto scroll queued on next layout pass
            m_LogScrollView.schedule.Execute(() => m_LogScrollView.ScrollTo(logEntry));
        }

        private void LogCommandList()
        {
            // With three commands the text is "Command list:\nCount: 3\n" followed by each name on
            // its own line.
            string commandList = $"Command list:\nCount: {m_Commands.Count}\n";
            foreach (var kv in m_Commands)
            {
                commandList += $"\n{kv.Key}";
            }

            LogCommand(commandList);
        }

        private void LogCommand(string text)
        {
            // Command output uses its own template, so it can look different from the mirrored log
            // messages.
            VisualElement logEntry = m_LogCommandEntryTemplate.Instantiate().Children().First();
            Label logLabel = logEntry.Q<Label> (LOG_COMMAND_LABEL_NAME);
            logLabel.text = text;
            m_LogScrollView.Add(logEntry);
            // Auto scroll queued on next layout pass
            m_LogScrollView.schedule.Execute(() => m_LogScrollView.ScrollTo(logEntry));
        }

        /// <summary>
        /// A row is added for every process the manager reports, labeled with its name and starting
        /// at zero progress.
        /// </summary>
        private void OnProcessStarted(Process process)
        {
            VisualElement processEntry = m_ProcessEntryTemplate.Instantiate().Children().First();
            Label processLabel = processEntry.Q<Label>();
            processLabel.text = process.Name;

            ProgressBar progressBar = processEntry.Q<ProgressBar>();
            progressBar.value = 0;

            m_ProcessesScrollView.Add(processEntry);

            ProcessEntryData data = new ProcessEntryData()
            {
                Process = process,
                Root = processEntry,
                ProgressBar = progressBar
            };

            m_ProcessEntries.Add(data);
        }

        /// <summary>
        /// Finds the row by matching the process reference. The list is changed inside the loop,
        /// which is why the method returns at once afterwards. A process without a row is ignored.
        /// </summary>
        private void OnProcessFinished(Process process)
        {
            foreach (var processEntryData in m_ProcessEntries)
            {
                if (processEntryData.Process == process)
                {
                    m_ProcessesScrollView.Remove(processEntryData.Root);
                    m_ProcessEntries.Remove(processEntryData);
                    return;
                }
            }
        }

        /// <summary>
        /// Called by the process manager whenever progress changes; every row copies its process's
        /// current Progress into its bar.
        /// </summary>
        private void UpdateProcessProgressUI()
        {
            foreach (var processEntryData in m_ProcessEntries)
            {
                processEntryData.ProgressBar.value = processEntryData.Process.Progress;
            }
        }

        /// <summary>
        /// Multiline mode sets a fixed height of 400. Turning it off resets the height to
        /// StyleKeyword.Null, so the stylesheet height applies again.
        /// </summary>
        private void OnUseMultilineValueChanged(ChangeEvent<bool> evt)
        {
            if (evt.newValue)
            {
                m_CommandTextField.multiline = true;
                m_CommandTextField.style.height = 400;
            }
            else
            {
                m_CommandTextField.multiline = false;
                m_CommandTextField.style.height = StyleKeyword.Null;
            }
        }

        /// <summary>
        /// The file's contents replace the command field without sending a change event, and they
        /// are not run. A read error is sent to the log and the field stays as it was.
        /// </summary>
        private void LoadScript(string path)
        {
            try
            {
                string text = File.ReadAllText(path);
                m_CommandTextField.SetValueWithoutNotify(text);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Holds a process together with the root and progress bar of its UI row, so the row can be
        /// updated and removed later.
        /// </summary>
        private class ProcessEntryData
        {
            public Process Process;
            public VisualElement Root;
            public ProgressBar ProgressBar;
        }

        /// <summary>
        /// The input callback only starts the coroutine, so the change of visibility happens over
        /// the next frames.
        /// </summary>
        private void ToggleDashboard(InputAction.CallbackContext context)
        {
            StartCoroutine(ToggleDashboard());
        }

        /// <summary>
        /// While this runs, HandleLog drops new entries, so none are added during the frame in
        /// which visibility and layout change.
        /// </summary>
        private IEnumerator ToggleDashboard()
        {
            // Deactivate adding
            m_ScrollViewAddingDeactivated = true;
            yield return null; // Wait till layout update

            // Flips between None and Flex. Start sets None first, so the first press shows the
            // dashboard.
            m_Root.style.display = m_Root.style.display == DisplayStyle.None ? DisplayStyle.Flex : DisplayStyle.None;

            // Scroll to bottom
            if (m_Root.style.display == DisplayStyle.Flex)
            {
                // Scrolling waits for the next scheduled pass, because the just-shown view has no
                // layout yet to scroll within.
                if (m_LogScrollView.childCount > 0)
                {
                    m_LogScrollView.schedule.Execute(() => m_LogScrollView.ScrollTo(m_LogScrollView.Children().Last()));
                }
            }

            // The second frame gives the queued scroll time to run before new entries are accepted
            // again.
            yield return null; // Wait till layout update

            // Activate adding
            m_ScrollViewAddingDeactivated = false;
        }
    }
}
