/*
 * Pointer manipulator that runs a given action on each pointer-down event on the element it is
 * attached to.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    public class UILocationViewObjectHierarchyManipulator : PointerManipulator
    {
        System.Action m_PointerDownAction;
        public UILocationViewObjectHierarchyManipulator(System.Action pointerDownAction)
        {
            // The action must be non-null; Invoke is called on it for every pointer down.
            m_PointerDownAction = pointerDownAction;
        }

        protected override void RegisterCallbacksOnTarget()
        {
            // The manipulator base runs this when target is set, and UnregisterCallbacksFromTarget
            // when it is cleared.
            target.RegisterCallback<PointerDownEvent>(PointerDownHandler);
        }

        protected override void UnregisterCallbacksFromTarget()
        {
            target.UnregisterCallback<PointerDownEvent>(PointerDownHandler);
        }

        private void PointerDownHandler(PointerDownEvent eventData)
        {
            m_PointerDownAction.Invoke();
        }
    }

}
