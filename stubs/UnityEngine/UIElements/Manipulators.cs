// Stand-in for the Unity engine's UI Toolkit manipulators (host program, not rebuilt): a
// manipulator registers its callbacks on its target when it is given one.
namespace UnityEngine.UIElements
{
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

    public abstract class PointerManipulator : Manipulator { }
}
