/*
 * Gathers thumbnails for an asset from two inputs: video file paths, and textures already produced
 * by image download processes. The constructor reads each download's ResultTexture immediately,
 * not when the process runs, so the downloads should be finished before it is built. It also keeps
 * only paths whose extension maps to the Videos type. ProcessFunc first adds a video thumbnail for
 * each kept path, then adds a downsized thumbnail for each non-null texture. The finished list is
 * published through CreatedThumbnails.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Daltavio.Processes;
using UnityEngine;
using WorldBuilder;
using WorldBuilder.AssetManagment;
using WorldBuilder.Core.Processes;

namespace CyvaZo.AssetManagment
{
    public class CreateThumbnailsProcess : Process
    {
        /// <summary>
        /// Null until ProcessFunc finishes. It also stays null when both inputs were empty. It can
        /// be an empty list when every entry was null or empty.
        /// </summary>
        public List<Thumbnail> CreatedThumbnails => m_CreatedThumbnails;
        
        private List<Thumbnail> m_CreatedThumbnails = null;
        private List<Texture2D> m_ThumbnailTextures = null;
        private List<string> m_ThumbnailVideoPaths = null;
        
        
        public CreateThumbnailsProcess(
            List<string> videoThumbnailPaths, List<DownloadImageWebRequestProcess> thumbnailLoadProcesses,
            string name = "Create Thumbnails Process") : base(name)
        {
            m_ThumbnailTextures = new List<Texture2D>();
            foreach (var process in thumbnailLoadProcesses)
            {
                // A null process adds a null entry. It stays in the list and is skipped when
                // thumbnails are made.
                m_ThumbnailTextures.Add(process?.ResultTexture);
            }
            
            m_ThumbnailVideoPaths = new List<string>();
            foreach (var videoThumbnail in videoThumbnailPaths)
            {
                // Path.GetExtension keeps the dot, so "clip.mp4" gives ".mp4". Paths whose
                // extension does not map to Videos are dropped.
                if (AssetTypeSettings.GetAssetTypeByFileEnding(Path.GetExtension(videoThumbnail)) ==
                    AssetTypes.Videos)
                {
                    m_ThumbnailVideoPaths.Add(videoThumbnail);
                }
            }
        }
        
        protected override IEnumerator ProcessFunc()
        {
            // This early exit leaves CreatedThumbnails null rather than an empty list.
            if ((m_ThumbnailVideoPaths == null || m_ThumbnailVideoPaths.Count == 0) && 
                (m_ThumbnailTextures == null || m_ThumbnailTextures.Count == 0))
            {
                yield break;
            }
            
            var thumbnails = new List<Thumbnail>();

            
            if (m_ThumbnailVideoPaths != null)
            {
                foreach (var videoThumbnailPath in m_ThumbnailVideoPaths)
                {
                    if (!string.IsNullOrEmpty(videoThumbnailPath))
                        thumbnails.Add(new Thumbnail(Thumbnail.ThumbnailType.Video, videoThumbnailPath));
                }
            }

            if (m_ThumbnailTextures != null)
            {
                foreach (var thumbnailTexture in m_ThumbnailTextures)
                {
                    if (thumbnailTexture != null)
                    {
                        Thumbnail thumbnail = ThumbnailCreator.CreateDownSizedThumbnailFromTexture(thumbnailTexture);
                        thumbnails.Add(thumbnail);
                        // Waits one frame after each downsized texture, so the resizing work is
                        // spread over frames instead of running all at once.
                        yield return null;
                    }
                }
            }

            // Set only once the list is complete, so a reader never sees a list that is still
            // being filled.
            m_CreatedThumbnails = thumbnails;
        }
    }
}
