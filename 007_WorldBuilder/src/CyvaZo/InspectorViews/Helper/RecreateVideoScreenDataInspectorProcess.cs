/*
 * Waits frame by frame until the video screen instance reports that it is playing, then empties
 * the inspector window and invokes the rebuild callback. The process does not complete while
 * IsPlaying stays false.
 */
using System.Collections;
using Daltavio.Processes;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder;
using WorldBuilder.Core.Components;

namespace CyvaZo.InspectorViews.Helper
{
    internal class RecreateVideoScreenDataInspectorProcess : Process
    {
        private VisualElement m_Window;
        private VideoScreenData m_Instance;
        private System.Action m_RecreateInspector;
        
        public RecreateVideoScreenDataInspectorProcess(VisualElement window, VideoScreenData instance, System.Action recreateInspector)
        {
            m_Window = window;
            m_Instance = instance;
            m_RecreateInspector = recreateInspector;
        }

        protected override IEnumerator ProcessFunc()
        {
            // Because this is a do-while, at least one end-of-frame wait always happens, even if
            // playback has already started.
            do
            {
                yield return new WaitForEndOfFrame();
            } while (!m_Instance.IsPlaying);
            
            // Cleared before the rebuild so the new entries do not pile up below the old ones.
            m_Window.Clear();
            
            m_RecreateInspector.Invoke();

            yield break;
        }
    }
}
