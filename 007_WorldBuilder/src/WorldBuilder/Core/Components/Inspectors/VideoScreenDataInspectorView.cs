/*
 * Inspector for a video screen. It reuses the shared screen entries from ScreenDataInspectorView,
 * then adds the video URL, play-on-start and loop selectors, a playing/not-playing signal
 * connector, and preview buttons that drive playback on the data directly. Turning play-on-start
 * on also starts a RecreateVideoScreenDataInspectorProcess, which is handed a callback that builds
 * these entries again. The play button is kept as a member so both buttons' handlers can switch
 * its label between "Play" and "Pause".
 */
using System;
using UnityEngine;
using CyvaZo;
using CyvaZo.InspectorViews.Helper;
using UnityEngine.UIElements;

namespace WorldBuilder.Core.Components.Inspectors
{
    public class VideoScreenDataInspectorView : ScreenDataInspectorView
    {
        public override Type TypeOfDataComponent { get { return typeof(VideoScreenData); } }
        /// <summary>
        /// The click handlers change the text of whichever button this field holds when they run.
        /// After the buttons are created again, they update the newest play button.
        /// </summary>
        private Button m_PlayButton = null;
        private System.Threading.Tasks.Task m_Task = null;
        public VideoScreenDataInspectorView(Texture2D icon) : base(icon)
        {
        }

        protected override void CreateInspectorEntries(UnityEngine.UIElements.VisualElement window, Plugins.IReferenceProvider referenceProvider, Plugins.UI.IUIElementFactory elementFactory, ScreenData instance)
        {
            base.CreateInspectorEntries(window, referenceProvider, elementFactory, instance);
            // The instance must be a VideoScreenData. Any other ScreenData subclass throws
            // InvalidCastException here, after the base entries have been added.
            VideoScreenData videoScreenDataInstance = (VideoScreenData)instance;

            elementFactory.CreateInspectorTextField(window, "Video URL", videoScreenDataInstance.VideoUrl, (x, y) => { videoScreenDataInstance.ChangeVideoUrl(y); });
            elementFactory.CreateLabel(window, "Play On Start");
            var playOnStartSelection = elementFactory.CreateInspectorTabSelection(window, false);
            playOnStartSelection.Add("On", () => { 
                videoScreenDataInstance.ChangePlayOnStart(true); 

                // The process receives the window, the data and a callback that calls
                // CreateInspectorEntries again with the same four arguments.
                RecreateVideoScreenDataInspectorProcess process = new RecreateVideoScreenDataInspectorProcess(window, videoScreenDataInstance, () => { CreateInspectorEntries(window, referenceProvider, elementFactory, instance); });
                process.Start();
            });
            playOnStartSelection.Add("Off", () => { videoScreenDataInstance.ChangePlayOnStart(false); });
            // Tab 0 is "On" and tab 1 "Off". Selecting without notification means opening the
            // inspector does not start the process.
            playOnStartSelection.SelectNoNotify(videoScreenDataInstance.PlayOnStart ? 0 : 1);

            elementFactory.CreateLabel(window, "Loop");
            var loopSelection = elementFactory.CreateInspectorTabSelection(window, false);
            loopSelection.Add("On", () => { videoScreenDataInstance.ChangeIsLooping(true); });
            loopSelection.Add("Off", () => { videoScreenDataInstance.ChangeIsLooping(false); });
            loopSelection.SelectNoNotify(videoScreenDataInstance.IsLooping ? 0 : 1);

            elementFactory.CreateSpaceVertical(window, 10);
            elementFactory.CreateInspectorSignalConnector(window, videoScreenDataInstance.IsPlayingSignalConnector, "Playing / Not Playing");

            elementFactory.CreateSpaceVertical(window, 10);
            elementFactory.CreateLabel(window, "Video Preview Controls");
            elementFactory.CreateSpaceVertical(window, 10);
            CreateVideoControlButtons(elementFactory, window, videoScreenDataInstance);

            // Spacer
            elementFactory.CreateSpaceVertical(window, 5);
        }

        /// <summary>
        /// Adds Play/Pause and Stop buttons inside one container. Play checks IsPlaying: when not
        /// playing it calls Play and relabels itself "Pause", otherwise it calls Pause and shows
        /// "Play". Stop always resets the label to "Play". The starting label is set from IsPlaying
        /// at the end, so a video that is already playing shows "Pause".
        /// </summary>
        private void CreateVideoControlButtons(Plugins.UI.IUIElementFactory elementFactory, UnityEngine.UIElements.VisualElement window, VideoScreenData instance)
        {
            var container = elementFactory.CreateContainer(window, UI.ContainerStyles.InspectorItem);
            m_PlayButton = elementFactory.CreateButton(container, "Play", UI.ButtonStyles.AssetManagementDialog);
            m_PlayButton.clicked += () =>
            {
                if (!instance.IsPlaying)
                {
                    instance.Play();
                    m_PlayButton.text = "Pause";
                }
                else
                {
                    instance.Pause();
                    m_PlayButton.text = "Play";
                }
            };
            Button stopButton = elementFactory.CreateButton(container, "Stop", UI.ButtonStyles.AssetManagementDialog);
            stopButton.clicked += () =>
            {
                instance.Stop();
                m_PlayButton.text = "Play";
            };
            if (instance.IsPlaying)
            {
                m_PlayButton.text = "Pause";
            }
            else
            {
                m_PlayButton.text = "Play";
            }
        }
    }
}
