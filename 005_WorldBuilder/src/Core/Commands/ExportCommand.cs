/*
 * Starts an export of the selected locations of the current project through an ExportProcess shown
 * on the progress screen. Do returns true as soon as the process starts, and the export is added
 * to the project only if the process later reports success.
 */
using System.Collections.Generic;
using System.IO;
using WorldBuilder.Core.Processes;
using WorldBuilder.Plugins;
using WorldBuilder.Publishing;

namespace WorldBuilder.Core.Commands
{
    public class ExportCommand : Command
    {
        public ExportCommand(string name, List<Location> selectedLocations)
        {
            m_Name = name;
            m_SelectedLocations = selectedLocations;
        }

        public override bool Do(IReferenceProvider referenceProvider)
        {
            var project = referenceProvider.Project as Project;
            var export = new Export(project, m_Name);
            var exportProcess = new ExportProcess(referenceProvider, export, project, m_SelectedLocations);
            // This handler runs when the process ends, after Do has already returned true.
            exportProcess.onFinished += (status) =>
            {
                if (status == Daltavio.Processes.Process.ProcessStatus.SUCCESS)
                {
                    project.AddExport(export);
                }
                else
                {
                    // On any non-completed status the export folder is removed with what it holds.
                    Directory.Delete(export.ExportPath, true);
                }
            };
            referenceProvider.ProgressScreen.Show(exportProcess);
            exportProcess.Start();
            return true;
        }

        private string m_Name;
        private List<Location> m_SelectedLocations;
    }
}
