// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): the element's scheduler,
// which runs an action at the end of the next frame in which the element is in the panel; and a
// scroll view's ScrollTo, which has no offset to change since nothing is laid out.
using System;

namespace UnityEngine.UIElements
{
    public interface IVisualElementScheduledItem { }

    public interface IVisualElementScheduler
    {
        IVisualElementScheduledItem Execute(Action timerUpdateEvent);
    }

    public partial class VisualElement
    {
        public IVisualElementScheduler schedule => new Scheduler(this);

        sealed class Scheduler : IVisualElementScheduler, IVisualElementScheduledItem
        {
            readonly VisualElement m_Element;
            Action m_Action;

            public Scheduler(VisualElement element) { m_Element = element; }

            public IVisualElementScheduledItem Execute(Action timerUpdateEvent)
            {
                m_Action = timerUpdateEvent;
                FrameLoop.FrameEnded += Run;
                return this;
            }

            void Run()
            {
                if (m_Element.panel == null)
                    return;
                FrameLoop.FrameEnded -= Run;
                m_Action();
            }
        }
    }

    public partial class ScrollView
    {
        /// <summary>Scrolls so that the child shows; without layout every child already does.</summary>
        public void ScrollTo(VisualElement child) { }
    }
}
