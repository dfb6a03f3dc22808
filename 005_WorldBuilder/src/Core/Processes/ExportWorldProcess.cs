/*
 * Copies the world loader asset bundle from StreamingAssets into the export folder, overwriting an
 * earlier copy. If the bundle is missing, it logs an error and still finishes normally, since the
 * single step ends with yield break.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.IO;
using UnityEngine;
using Daltavio.Processes;
using WorldBuilder.Core;
using WorldBuilder.Plugins.Serialization;
using WorldBuilder.Plugins;
using WorldBuilder.Publishing;
using SkiaSharp;

namespace WorldBuilder.Core.Processes
{
    public class ExportWorldProcess : Process
    {
        /// <summary>
        /// This name is both the bundle file copied here and the folder that ExportLocationProcess
        /// writes into each VRML SceneContainerPath.
        /// </summary>
        private const string WORLD_BUILDER_LOADER_ASSET_BUNDLE_NAME = "world-builder-loader";
        
        private Export m_Export;
        private Project m_Project;

        public ExportWorldProcess(Export export, Project project) 
            : base()
        {
            m_Export = export;
            m_Project = project;
        }

        protected override IEnumerator ProcessFunc()
        {
            string loaderPath = Path.Combine(Application.streamingAssetsPath, WORLD_BUILDER_LOADER_ASSET_BUNDLE_NAME);
            string loaderExportPath = Path.Combine(m_Export.ExportPath, WORLD_BUILDER_LOADER_ASSET_BUNDLE_NAME);
            if (File.Exists(loaderPath))
            {
                File.Copy(loaderPath, loaderExportPath, true);
            }
            else
            {
                Debug.LogError($"Couldn't find world loader asset bundle file at: {loaderPath}");
            }

            yield break;
        }
    }
}
