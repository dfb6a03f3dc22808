/*
 * Shows tooltips that play a video. ShowTooltip clones the UXML template and creates a VideoPlayer
 * object under the tooltip document, which plays the tooltip's URL into a RenderTexture shown as
 * the Video element's background. It records each tooltip with its player so they can be torn down
 * together. Once layout resolves, SetPosition moves the tooltip next to the mouse and flips it to
 * stay inside the reference resolution. Setup must run before ShowTooltip, which uses the document
 * and root it stores.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.Video;

namespace WorldBuilder.Core.Tooltips
{
    [System.Serializable]
    public class VideoTooltipFactory
    {
        [SerializeField]
        VisualTreeAsset m_TooltipTemplate = default;

        const float BUFFER_ZONE_SIZE = 5;
        const float BOTTOM_OFFSET = 16;
        const string VIDEO_ELEMENT_NAME = "Video";

        /// <summary>
        /// Pairs a tooltip element with the GameObject holding its player, so OnTooltipDestroyed
        /// can find both.
        /// </summary>
        private class RunningVideoData
        {
            public VisualElement Tooltip;
            public GameObject VideoPlayerGameObject;
        }
        List<RunningVideoData> m_RunningVideos = new List<RunningVideoData>();

        UIDocument m_TooltipDocument;

        VisualElement m_Root;

        public void Setup(UIDocument tooltipDocument)
        {
            m_TooltipDocument = tooltipDocument;
            m_Root = tooltipDocument.rootVisualElement;
        }

        public void ShowTooltip(TooltipSystem.Tooltip tooltip)
        {
            // Only the first top-level element of the cloned template is used; any others are
            // dropped.
            var clonedTooltip = m_TooltipTemplate.CloneTree().Children().First();

            RunningVideoData data = new RunningVideoData();
            data.Tooltip = clonedTooltip;

            data.VideoPlayerGameObject = new GameObject("VideoPlayer Tooltip");
            data.VideoPlayerGameObject.transform.SetParent(m_TooltipDocument.transform);
            var videoPlayer = data.VideoPlayerGameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
            videoPlayer.renderMode = VideoRenderMode.RenderTexture;
            // A 400 by 225 texture with a 32-bit depth buffer is made for each tooltip and
            // destroyed in OnTooltipDestroyed.
            videoPlayer.targetTexture = new RenderTexture(400, 225, 32);
            videoPlayer.url = tooltip.Value;

            var tooltipVideo = clonedTooltip.Q<VisualElement>(VIDEO_ELEMENT_NAME);
            tooltipVideo.style.backgroundImage = new StyleBackground(new Background() { renderTexture = videoPlayer.targetTexture });

            m_Root.Add(clonedTooltip);
            // Positioning waits for GeometryChangedEvent because resolvedStyle width and height
            // are not known until layout has run.
            clonedTooltip.RegisterCallback<GeometryChangedEvent>(SetPosition);
            m_RunningVideos.Add(data);
        }
        public void OnTooltipDestroyed(VisualElement tooltip)
        {
            // A null tooltip means tear down every running video and empty the list.
            if (tooltip == null)
            {
                foreach (RunningVideoData runningVideoData in m_RunningVideos)
                {
                    // The render texture made for the tooltip goes with its player.
                    GameObject.Destroy(runningVideoData.VideoPlayerGameObject.GetComponent<VideoPlayer>().targetTexture);
                    GameObject.Destroy(runningVideoData.VideoPlayerGameObject);
                }
                m_RunningVideos.Clear();

                return;
            }

            foreach (RunningVideoData runningVideoData in m_RunningVideos)
            {
                if(runningVideoData.Tooltip == tooltip)
                {
                    GameObject.Destroy(runningVideoData.VideoPlayerGameObject.GetComponent<VideoPlayer>().targetTexture);
                    GameObject.Destroy(runningVideoData.VideoPlayerGameObject);
                    // Removing while iterating is fine only because the method returns right
                    // after; continuing the loop would throw.
                    m_RunningVideos.Remove(runningVideoData);
                    return;
                }
            }
        }

        private void SetPosition(GeometryChangedEvent evt)
        {
            var tooltip = evt.target as VisualElement;
            // The callback is unregistered at once so later size changes do not move the tooltip
            // again.
            tooltip.UnregisterCallback<GeometryChangedEvent>(SetPosition);

            var mPos = Input.mousePosition;
            // Input.mousePosition counts y from the bottom, while panel coordinates count from the
            // top, so y is flipped: y 100 on a 1080-high screen becomes 980.
            mPos.y = Screen.height - mPos.y;

            var panelMousePosition = RuntimePanelUtils.ScreenToPanel(m_Root.panel, mPos);

            var tWidth = tooltip.resolvedStyle.width;
            var tHeight = tooltip.resolvedStyle.height;
            var tooltipSize = new Vector2(tWidth, tHeight);

            var windowOffset = CalcWindowOffset(panelMousePosition, tooltipSize);
            var newPosition = panelMousePosition + windowOffset;

            tooltip.style.translate = new StyleTranslate(new Translate(newPosition.x, newPosition.y));
        }

        /// <summary>
        /// Offsets are in reference-resolution units. The tooltip shifts left by its width when the
        /// cursor is past the reference width minus the tooltip width minus the buffer. It sits
        /// above the cursor when there is room for its height plus the buffer, and otherwise
        /// BOTTOM_OFFSET below. With a 1920 width and a 400x225 tooltip, x above 1515 flips it
        /// left, and y above 230 places it above the cursor.
        /// </summary>
        private Vector2 CalcWindowOffset(Vector2 mousePosition, Vector2 tooltipSize)
        {
            var retVal = new Vector2();

            // Fit in height and width of reference resolution
            var referenceResolution = m_TooltipDocument.panelSettings.referenceResolution;
            Vector2 bufferZoneSize = new Vector2(referenceResolution.x - tooltipSize.x - BUFFER_ZONE_SIZE, tooltipSize.y + BUFFER_ZONE_SIZE);
            if (mousePosition.x > bufferZoneSize.x)
            {
                retVal.x -= tooltipSize.x;
            }
            if (mousePosition.y > bufferZoneSize.y)
            {
                retVal.y -= tooltipSize.y;
            }
            else
            {
                retVal.y += BOTTOM_OFFSET;
            }

            return retVal;
        }
    }
}
