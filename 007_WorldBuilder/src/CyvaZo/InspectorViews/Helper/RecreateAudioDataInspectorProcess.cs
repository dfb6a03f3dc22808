/*
 * Waits frame by frame until the audio instance reports that it is playing, then clears the
 * inspector window and calls the callback that rebuilds it. The process does not complete until
 * IsPlaying is true.
 */
using System;
using System.Collections;
using Daltavio.Processes;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Core.Components;

namespace  CyvaZo.InspectorViews.Helper
{
    internal class RecreateAudioDataInspectorProcess : Process
    {
        private VisualElement         m_Window;
        private AudioData             m_Instance;
        private Action                m_RecreateInspector;

        public RecreateAudioDataInspectorProcess(VisualElement window, AudioData instance, Action recreateInspector)
        {
            m_Window            = window;
            m_Instance          = instance;
            m_RecreateInspector = recreateInspector;
        }

        protected override IEnumerator ProcessFunc()
        {
            // Because this is a do-while, at least one end-of-frame wait happens even when the
            // audio is already playing.
            do {
                yield return new WaitForEndOfFrame();
            } while (!m_Instance.IsPlaying);

            m_Window.Clear();
            m_RecreateInspector.Invoke();
        }
    }
}
