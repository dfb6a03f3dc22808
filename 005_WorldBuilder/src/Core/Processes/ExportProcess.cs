/*
 * Builds the whole export as child processes of one ContainerProcess: a two-second wait, then the
 * world export, then one location export for each selected location, in list order. Each child is
 * passed the one before it as the second argument to Add, chaining them. With an empty selection,
 * only the wait and the world export are added.
 */
using Daltavio.Processes;
using System.Collections.Generic;
using UnityEngine;
using WorldBuilder.Core;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.Serialization;
using WorldBuilder.Publishing;

namespace WorldBuilder.Core.Processes
{
    public class ExportProcess : ContainerProcess
    {
        public ExportProcess(IReferenceProvider referenceProvider, Export export, Project project, List<Location> selectedLocations) 
            : base("Export")
        {
            WaitProcess wait = new WaitProcess("", 2);
            base.Add(wait);

            ExportWorldProcess exportWorldProcess = new ExportWorldProcess(export, project);
            base.Add(exportWorldProcess, wait);

            Process lastProcess = exportWorldProcess;
            foreach (Location location in selectedLocations)
            {
                Process exportLocationProcess = new ExportLocationProcess(referenceProvider, export, location);
                base.Add(exportLocationProcess, lastProcess);
                lastProcess = exportLocationProcess;
            }
        }
    }
}
