/*
 * Implements IUIAnimator by running the processing-icon animation as a coroutine on this
 * component. AnimateProcessingIcon finds or creates the icon inside the button and starts the
 * coroutine. The coroutine locks the window, spins the icon each frame until isFinished returns
 * true, then restores the window and button and calls onFinished.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins.UI;

namespace WorldBuilder.UI
{
    public class UIAnimator : MonoBehaviour, IUIAnimator
    {
        [SerializeField] private VisualTreeAsset m_ProcessingIconTemplate = default;
        private const string PROCESSING_ICON_ELEMENT_NAME = "ProcessingIcon";

        public void AnimateProcessingIcon(VisualElement window, Button button, Func<bool> isFinished, Action onFinished)
        {
            // The icon stays inside the button after the animation, so a later call reuses it
            // instead of cloning, provided the element carries this name.
            var icon = button.Q(PROCESSING_ICON_ELEMENT_NAME);
            if (icon == null)
            {
                // CloneTree wraps the template content in a container; taking its first child adds
                // only the icon element to the button, not the wrapper.
                icon = m_ProcessingIconTemplate.CloneTree().Children().First();
                button.Add(icon);
            }
            // The coroutine belongs to this component, so deactivating or destroying its
            // GameObject stops it before the window is made interactive again or onFinished runs.
            StartCoroutine(ProcessingIconAnimationCoroutine(window, button, icon, isFinished, onFinished));
        }

        /// <summary>
        /// Follows the same steps as UIAnimations.ProcessingIconAnimationCoroutine.
        /// </summary>
        private IEnumerator ProcessingIconAnimationCoroutine(VisualElement window, Button button, VisualElement icon, Func<bool> isFinished, Action onFinished)
        {
            UIHelper.SetInteractabilityForVisualElementAndAllItsChildren(window, false);
            icon.style.display = DisplayStyle.Flex;
            button.ToggleInClassList(UIAnimations.TransparentTextClass);
            while (!isFinished())
            {
                icon.transform.rotation *= Quaternion.Euler(0, 0, 90f * Time.deltaTime);
                yield return null;
            }
            button.ToggleInClassList(UIAnimations.TransparentTextClass);
            icon.style.display = DisplayStyle.None;
            UIHelper.SetInteractabilityForVisualElementAndAllItsChildren(window);
            onFinished?.Invoke();
        }
    }
}
