/*
 * Builds window VisualElements from a combination of WindowStyles flags, choosing child elements
 * and USS class names according to which flags are set. When requested, a darkened blocking layer
 * is added to the parent before the window. Because it comes earlier in the child order, UI
 * Toolkit draws it beneath the window. Clicking the layer or pressing Escape removes only the
 * layer and then runs the caller's callback. Header and Footer flags add named header, content and
 * footer children, which callers can look up by name. The method returns the window element.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    public class UIWindowFactory
    {
        private const string SIMPLE_WINDOW_STYLE_NAME = "window-simple";
        private const string WINDOW_TRANSITION_STYLE_NAME = "window-transition-base";
        private const string STANDARD_WINDOW_STYLE_NAME = "window-standard";
        private const string HORIZONTAL_STYLE_NAME = "window-horizontal";
        private const string HEADER_STYLE_NAME = "window-header";
        private const string HEADER_PADDING_STYLE_NAME = "window-header-padding";
        private const string CONTENT_CONTAINER_STYLE_NAME = "window-content-container";
        private const string FOOTER_STYLE_NAME = "window-footer";
        private const string FOOTER_PADDING_STYLE_NAME = "window-footer-padding";
        private const string COMPACT_STYLE_NAME = "window-compact";
        private const string DARKENED_BLOCKING_LAYER_STYLE_NAME = "window-darkened-blocking-layer";
        private const string ASSET_IMPORT_SELECTION_STYLE_NAME = "window-asset-import-selection";

        /// <summary>
        /// The window is added to the parent before its classes are set. If parent is null, the
        /// window is returned detached and no blocking layer is attached.
        /// </summary>
        public VisualElement CreateWindow(VisualElement parent, WindowStyles styles, string name = "", bool isAnimated = true, Action blockingLayerClickedCallback = null)
        {
            if (IsStyle(WindowStyles.BlockingLayer, styles))
            {
                if (blockingLayerClickedCallback == null)
                {
                    Debug.LogWarning("Blocking Layer is created without clickedCallback");
                }

                // The layer is created even without a callback; in that case a warning is only
                // logged.
                VisualElement blockingLayer = CreateBlockingLayer(parent, blockingLayerClickedCallback);
                blockingLayer.AddToClassList(DARKENED_BLOCKING_LAYER_STYLE_NAME);
                parent?.Add(blockingLayer);
            }

            VisualElement window = new();
            window.name = name;
            parent?.Add(window);
            window.AddToClassList(SIMPLE_WINDOW_STYLE_NAME);

            if (isAnimated)
            {
                window.AddToClassList(WINDOW_TRANSITION_STYLE_NAME);
            }

            if (IsStyle(WindowStyles.Standard, styles))
            {
                window.AddToClassList(STANDARD_WINDOW_STYLE_NAME);
            }

            if (IsStyle(WindowStyles.AssetImportSelection, styles))
            {
                window.AddToClassList(ASSET_IMPORT_SELECTION_STYLE_NAME);
            }

            if (IsStyle(WindowStyles.Header, styles))
            {
                // Children are named "header", "content" and "footer" so callers can query them to
                // fill the window.
                VisualElement headerElement = new();
                headerElement.name = "header";
                headerElement.AddToClassList(HEADER_STYLE_NAME);
                if (IsStyle(WindowStyles.Header, styles))
                {
                    headerElement.AddToClassList(HEADER_PADDING_STYLE_NAME);
                }
                window.Add(headerElement);
            }

            // The content container exists only alongside a header or footer. In that case
            // Horizontal lays out the content container: Header|Horizontal puts the class on
            // content, while Horizontal alone puts it on the window itself.
            if (IsStyle(WindowStyles.Header, styles) || IsStyle(WindowStyles.Footer, styles))
            {
                VisualElement contentElement = new();
                contentElement.name = "content";
                // WithoutPadding only decides whether the content container gets its padding
                // class.
                if (!IsStyle(WindowStyles.WithoutPadding, styles))
                {
                    contentElement.AddToClassList(CONTENT_CONTAINER_STYLE_NAME);
                }
                if (IsStyle(WindowStyles.Horizontal, styles))
                {
                    contentElement.AddToClassList(HORIZONTAL_STYLE_NAME);
                }
                window.Add(contentElement);
            }
            else if (IsStyle(WindowStyles.Horizontal, styles))
            {
                window.AddToClassList(HORIZONTAL_STYLE_NAME);
            }

            // The footer is added after content, so the child order is header, content, footer.
            if (IsStyle(WindowStyles.Footer, styles))
            {
                VisualElement footerElement = new();
                footerElement.name = "footer";
                footerElement.AddToClassList(FOOTER_STYLE_NAME);
                if (IsStyle(WindowStyles.Footer, styles))
                {
                    footerElement.AddToClassList(FOOTER_PADDING_STYLE_NAME);
                }
                window.Add(footerElement);
            }

            if (IsStyle(WindowStyles.Compact, styles))
            {
                window.AddToClassList(COMPACT_STYLE_NAME);
            }

            return window;
        }

        private bool IsStyle(WindowStyles checkStyle, WindowStyles styles)
        {
            return (checkStyle & styles) != 0;
        }

        private VisualElement CreateBlockingLayer(VisualElement parent, Action blockingLayerClickedCallback)
        {
            VisualElement blockingLayer = new();
            blockingLayer.name = "DarkenedBlockingLayer";

            // The AtTarget check reacts only to clicks on the layer itself, not to clicks that
            // bubble up from children. The handler removes the layer before invoking the callback,
            // and it leaves the window in place.
            blockingLayer.RegisterCallback<MouseDownEvent>(
                evt =>
                {
                    if (evt.propagationPhase == PropagationPhase.AtTarget)
                    {
                        parent?.Remove(blockingLayer);
                        blockingLayerClickedCallback?.Invoke();
                    }
                });

            blockingLayer.RegisterCallback<KeyDownEvent>(evt =>
            {
                // Escape is handled the same way as a click: the layer is removed and then the
                // callback runs.
                if (evt.keyCode == KeyCode.Escape)
                {
                    parent?.Remove(blockingLayer);
                    blockingLayerClickedCallback?.Invoke();
                }
            });

            return blockingLayer;
        }
    }
}
