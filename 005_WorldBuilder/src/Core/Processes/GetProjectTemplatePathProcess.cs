/*
 * Lists the direct subfolders of one templates folder as full paths when the process runs. Each
 * subfolder is a candidate template that LoadProjectTemplateProcess can read.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Daltavio.Processes;

namespace WorldBuilder.Core.Processes
{
    /// <summary>
    /// Finds the template folders in a folder of templates.
    /// </summary>
    public class GetProjectTemplatePathProcess : Process
    {
        private readonly string m_TemplatesFolder;
        private readonly List<string> m_Paths = new List<string>();

        public IEnumerable<string> Paths => m_Paths;

        public GetProjectTemplatePathProcess(string templatesFolder) : base("Get project template paths")
        {
            m_TemplatesFolder = templatesFolder;
        }

        protected override IEnumerator ProcessFunc()
        {
            // A missing folder is not an error: the process still ends, and Paths stays empty.
            if (Directory.Exists(m_TemplatesFolder))
            {
                m_Paths.AddRange(Directory.GetDirectories(m_TemplatesFolder));
            }
            yield break;
        }
    }
}
