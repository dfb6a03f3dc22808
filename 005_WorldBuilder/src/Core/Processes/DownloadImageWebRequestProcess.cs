using System.Collections;
using System.IO;
using Daltavio.Processes;
using UnityEngine;

namespace WorldBuilder.Core.Processes
{
    /// <summary>
    /// Loads an image file into a texture. Fails, leaving ResultTexture null, when the file is
    /// missing or holds no image.
    /// </summary>
    public class DownloadImageWebRequestProcess : Process
    {
        #region Public Properties

        public Texture2D ResultTexture => m_ResultTexture;

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// The image is loaded into the given texture, or into a new one when none is given.
        /// </summary>
        public DownloadImageWebRequestProcess(string name, string path, Texture2D texture = null) : base(name)
        {
            m_Path = path;
            m_Texture = texture;
        }

        #endregion Public Constructors

        #region Protected Methods

        protected override IEnumerator ProcessFunc()
        {
            if (!File.Exists(m_Path))
            {
                Debug.LogWarning("Image not found: " + m_Path);
                m_Status = ProcessStatus.Failed;
                yield break;
            }

            Texture2D texture = m_Texture ?? new Texture2D(2, 2);
            if (!texture.LoadImage(File.ReadAllBytes(m_Path)))
            {
                Debug.LogWarning("No image in " + m_Path);
                m_Status = ProcessStatus.Failed;
                yield break;
            }

            m_ResultTexture = texture;
        }

        #endregion Protected Methods

        #region Private Fields

        private string m_Path;
        private Texture2D m_Texture;
        private Texture2D m_ResultTexture;

        #endregion Private Fields
    }
}
