/*
 * Keeps whether the object is shown and applies it by activating or deactivating the whole game
 * object, both on load and when the bool signal arrives.
 */
using System;
using Newtonsoft.Json;
using WorldBuilder.Signals;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// Whether the object is shown: a hidden object's game object is inactive. It can follow a
    /// bool signal.
    /// </summary>
    public class VisibilityData : DataComponentBase
    {
        #region Fields
        [JsonProperty]
        private bool m_IsVisible = true;

        [JsonProperty]
        private SignalConnector m_IsVisibleSignalConnector = new SignalConnector(SignalTypes.BOOL, 0);
        #endregion

        #region Properties
        public bool IsVisible => m_IsVisible;
        public SignalConnector IsVisibleSignalConnector => m_IsVisibleSignalConnector;
        #endregion

        #region Methods - Public
        public void ChangeVisibility(bool isVisible)
        {
            m_IsVisible = isVisible;
            gameObject.SetActive(isVisible);
        }
        #endregion

        #region Methods - Protected
        protected override void ApplyLoadedData()
        {
            ChangeVisibility(m_IsVisible);
        }
        #endregion

        #region Methods - Private
        private void Awake()
        {
            // Connected in Awake and dropped only in OnDestroy, so the callback stays hooked while
            // the object is inactive and a true signal can show it again; a null value gives false
            // and hides it.
            m_IsVisibleSignalConnector.Connect(value => ChangeVisibility(Convert.ToBoolean(value)));
        }

        private void OnDestroy()
        {
            m_IsVisibleSignalConnector.Disconnect();
        }
        #endregion
    }
}
