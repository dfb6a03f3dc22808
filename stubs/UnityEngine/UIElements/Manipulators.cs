// Stand-in for the Unity engine's UI Toolkit manipulators (host program, not rebuilt): a
// manipulator registers its callbacks on its target; activation filters match button and keys.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public interface IManipulator
    {
        VisualElement target { get; set; }
    }

    public abstract class Manipulator : IManipulator
    {
        VisualElement m_Target;

        protected abstract void RegisterCallbacksOnTarget();
        protected abstract void UnregisterCallbacksFromTarget();

        public VisualElement target
        {
            get => m_Target;
            set
            {
                if (m_Target != null)
                    UnregisterCallbacksFromTarget();
                m_Target = value;
                if (m_Target != null)
                    RegisterCallbacksOnTarget();
            }
        }
    }

    public struct ManipulatorActivationFilter
    {
        public MouseButton button;
        /// <summary>
        /// Matches requires the event's modifiers to equal this exactly, so a flag such as Caps
        /// Lock or Numeric on the event blocks a match in this stub, unlike Unity, which checks
        /// only Alt, Control, Shift and Command.
        /// </summary>
        public EventModifiers modifiers;
        public int clickCount;

        /// <summary>The button matches and the modifier keys are exactly the filter's.</summary>
        public bool Matches(IPointerEvent e) =>
            e != null && (clickCount == 0 || e.clickCount >= clickCount) && (int)button == e.button && modifiers == e.modifiers;
    }

    public abstract class PointerManipulator : Manipulator
    {
        ManipulatorActivationFilter m_CurrentActivator;

        public List<ManipulatorActivationFilter> activators { get; } = new List<ManipulatorActivationFilter>();

        protected bool CanStartManipulation(IPointerEvent e)
        {
            foreach (ManipulatorActivationFilter activator in activators)
            {
                if (activator.Matches(e))
                {
                    m_CurrentActivator = activator;
                    return true;
                }
            }
            return false;
        }

        protected bool CanStopManipulation(IPointerEvent e) => e != null && e.button == (int)m_CurrentActivator.button;
    }

    public static class VisualElementExtensions
    {
        public static void AddManipulator(this VisualElement element, IManipulator manipulator)
        {
            if (manipulator != null)
                manipulator.target = element;
        }
    }
}
