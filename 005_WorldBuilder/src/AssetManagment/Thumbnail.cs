using UnityEngine;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// A preview of an asset: an image, or a video file that is played as the preview.
    /// </summary>
    public class Thumbnail
    {
        #region Public Enums

        public enum ThumbnailType
        {
            Image,
            Video
        }

        #endregion Public Enums

        #region Public Properties

        public ThumbnailType Type => m_Type;
        /// <summary>
        /// The video file; null for an image thumbnail.
        /// </summary>
        public string Path => m_Path;
        /// <summary>
        /// The image; null for a video thumbnail.
        /// </summary>
        public Texture2D Texture => m_Texture;

        #endregion Public Properties

        #region Public Constructors

        public Thumbnail(ThumbnailType type, string path)
        {
            m_Type = type;
            m_Path = path;
        }

        public Thumbnail(ThumbnailType type, Texture2D texture)
        {
            m_Type = type;
            m_Texture = texture;
        }

        #endregion Public Constructors

        #region Private Fields

        private ThumbnailType m_Type;
        private string m_Path;
        private Texture2D m_Texture;

        #endregion Private Fields
    }
}
