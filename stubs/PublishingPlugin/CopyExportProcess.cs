// Stand-in for a publishing service's upload: copies the export's folder, file by file, to
// <target folder>/<export name>; a target without a folder fails.
using System.Collections;
using System.IO;
using Daltavio.Processes;
using UnityEngine;
using WorldBuilder.Publishing;

namespace FolderPublishing
{
    public class CopyExportProcess : Process
    {
        private readonly Export m_Export;
        private readonly FolderPublishingTarget m_Target;

        public CopyExportProcess(Export export, FolderPublishingTarget target) : base($"Publish {export.Name} to {target.Name}")
        {
            m_Export = export;
            m_Target = target;
        }

        protected override IEnumerator ProcessFunc()
        {
            if (string.IsNullOrEmpty(m_Target.Folder))
            {
                Debug.LogError($"The publishing target {m_Target.Name} names no folder");
                m_Status = ProcessStatus.Failed;
                yield break;
            }
            string destination = Path.Combine(m_Target.Folder, m_Export.Name);
            string[] files = Directory.GetFiles(m_Export.ExportPath, "*", SearchOption.AllDirectories);
            for (int i = 0; i < files.Length; i++)
            {
                string copy = Path.Combine(destination, Path.GetRelativePath(m_Export.ExportPath, files[i]));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(files[i], copy, true);
                ChangeProgress((i + 1f) / files.Length);
                yield return null;
            }
        }
    }
}
