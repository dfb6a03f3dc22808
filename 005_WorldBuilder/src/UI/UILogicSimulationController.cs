/*
 * Setup creates the button, wires its click to the runner's toggle, subscribes to the runner's
 * running-state event and draws the current state once. The button's text and style change only
 * through ShowIsRunning, so they follow the runner's reported state.
 */
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Nodes;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The toolbar's simulation switch: it starts and stops the logic runner and shows whether the
    /// logic runs.
    /// </summary>
    public class UILogicSimulationController : MonoBehaviour
    {
        #region Const Fields
        private const string START_TEXT = "Start Simulation";
        private const string STOP_TEXT = "Stop Simulation";
        private const string RUNNING_CLASS = "simulation-running";
        #endregion

        #region Serialized Fields
        [SerializeField] private LogicRunner m_LogicRunner;
        #endregion

        #region Fields
        private Button m_Button;
        #endregion

        #region Methods - Public
        public void Setup(VisualElement toolbar)
        {
            m_Button = new Button { name = "LogicSimulationButton" };
            // The click only asks the runner to toggle; the look changes when the runner raises
            // OnIsRunningChanged.
            m_Button.clicked += m_LogicRunner.ToggleSimulationMode;
            m_LogicRunner.OnIsRunningChanged += ShowIsRunning;
            // Shows the state right away, before any change event arrives.
            ShowIsRunning(m_LogicRunner.IsRunning);
            toolbar.Add(m_Button);
        }
        #endregion

        #region Methods - Private
        /// <summary>
        /// For true the text is "Stop Simulation" and simulation-running is added; for false it is
        /// "Start Simulation" and the class is removed.
        /// </summary>
        private void ShowIsRunning(bool isRunning)
        {
            m_Button.text = isRunning ? STOP_TEXT : START_TEXT;
            if (isRunning)
                m_Button.AddToClassList(RUNNING_CLASS);
            else
                m_Button.RemoveFromClassList(RUNNING_CLASS);
        }
        #endregion
    }
}
