/*
 * Holds shared USS class names and a coroutine that shows a spinning busy icon on a button while a
 * caller-supplied condition stays false. The coroutine first locks the whole window, reveals the
 * icon and toggles the button's transparent-text class. It then polls isFinished once per frame,
 * and when that returns true it undoes those three steps in reverse order before running the
 * callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UIElements;
namespace WorldBuilder.UI
{
    public static class UIAnimations
    {
        public const string StartWindowTransitionBaseClass = "start-window-transition-base";
        public const string TopSideTransitionClass = "top-side-transition";
        public const string BottomSideTransitionClass = "bottom-side-transition";
        public const string LeftSideTransitionClass = "left-side-transition";
        public const string RightSideTransitionClass = "right-side-transition";
        public const string TransparentTextClass = "transparent-text";
        public const string TooltipEnlargeTransition = "tooltip-enlarge-transition";
        public const string LinkCursorClassName = "link-cursor";
        public const string AssetSelectionWindowTransitionBase = "popup-window-transition-base";
        public const string AssetSelectionWindowTransition = "popup-window-transition";

        public static IEnumerator ProcessingIconAnimationCoroutine(VisualElement window, Button button, VisualElement icon, Func<bool> isFinished, Action onFinished)
        {
            UIHelper.SetInteractabilityForVisualElementAndAllItsChildren(window, false);
            icon.style.display = DisplayStyle.Flex;
            button.ToggleInClassList(TransparentTextClass);
            // isFinished is checked before the first yield, so if it already returns true the icon
            // is shown and hidden again and onFinished runs within the coroutine's first step.
            while (!isFinished())
            {
                // At 90 degrees per second of frame time, 60 fps gives deltaTime of about 0.0167,
                // so 1.5 degrees a frame and a full turn in 4 seconds; rotation is never reset, so
                // a reused icon resumes from its last angle.
                icon.transform.rotation *= Quaternion.Euler(0, 0, 90f * Time.deltaTime);
                yield return null;
            }
            // Toggling a second time returns the class to whatever state it had before the call.
            button.ToggleInClassList(TransparentTextClass);
            icon.style.display = DisplayStyle.None;
            UIHelper.SetInteractabilityForVisualElementAndAllItsChildren(window);
            onFinished?.Invoke();
        }
    }
}
