using Newtonsoft.Json;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// A flat screen of the object, base of the image, image collection, video and text screens.
    /// Perspective fixes the width and Orthographic the height, the other side following so that
    /// the screen keeps its proportions; Fit lets both be set. The fields are protected so that
    /// the screens derived from it save them too.
    /// </summary>
    public class ScreenData : DataComponentBase
    {
        #region Enums
        public enum ScreenTypes
        {
            Perspective,
            Orthographic,
            Fit
        }
        #endregion

        #region Fields
        [JsonProperty]
        protected ScreenTypes m_ScreenType = ScreenTypes.Perspective;

        [JsonProperty]
        protected float m_Width = 1.6f;

        [JsonProperty]
        protected float m_Height = 0.9f;

        [JsonProperty]
        protected bool m_HasShadow;
        #endregion

        #region Properties
        public ScreenTypes ScreenType => m_ScreenType;
        public float Width => m_Width;
        public float Height => m_Height;
        public bool HasShadow => m_HasShadow;
        #endregion

        #region Methods - Public
        public void ChangeScreenType(ScreenTypes screenType)
        {
            m_ScreenType = screenType;
        }

        /// <summary>
        /// For Perspective the height follows, keeping the proportions, unless keepHeight is set.
        /// </summary>
        public void ChangeWidth(float width, bool keepHeight)
        {
            if (!keepHeight && m_ScreenType == ScreenTypes.Perspective && m_Width != 0)
            {
                m_Height = m_Height * width / m_Width;
            }
            m_Width = width;
        }

        /// <summary>
        /// For Orthographic the width follows, keeping the proportions, unless keepWidth is set.
        /// </summary>
        public void ChangeHeight(float height, bool keepWidth)
        {
            if (!keepWidth && m_ScreenType == ScreenTypes.Orthographic && m_Height != 0)
            {
                m_Width = m_Width * height / m_Height;
            }
            m_Height = height;
        }

        public void ChangeHasShadow(bool hasShadow)
        {
            m_HasShadow = hasShadow;
        }
        #endregion
    }
}
