/*
 * Loads a project from disk while driving a loading screen. It checks that the project folder
 * exists, loads the settings file and the builder settings, and makes the project current. It then
 * opens one location through a nested DeserializeLocationProcess and finally starts any wizards
 * listed to run at open. Each step shows a label and pauses STEP_DURATION so it can be read. On a
 * missing folder or a failed location load, it sets Failed, shows the error for
 * ERROR_WAIT_DURATION, reports it through LoadingFailed and stops.
 */
using Daltavio.Processes;
using System.Collections;
using System.IO;
using UnityEngine;
using WorldBuilder.Core;
using WorldBuilder.Core.Commands;
using WorldBuilder.Core.Utils;
using WorldBuilder.Core.Wizards;
using WorldBuilder.Settings;
using WorldBuilder.UI;

namespace WorldBuilder.Core.Processes
{
    public class LoadProjectProcess : Process
    {
        private const float STEP_DURATION = 0.5f;
        private const float ERROR_WAIT_DURATION = 2f;

        private UILoadingScreenController m_ScreenController;
        private ProjectData m_Data;

        /// <summary>
        /// data.name is read in the base constructor call, so data must not be null.
        /// </summary>
        public LoadProjectProcess(UILoadingScreenController screenController, ProjectData data)
            : base($"Load project:\n{data.name}")
        {
            m_ScreenController = screenController;
            m_Data = data;
        }

        protected override IEnumerator ProcessFunc()
        {
            m_ScreenController.StartLoading();

            m_ScreenController.ChangeLoadingLabel($"Check if project path exists:\n{m_Data.path}");
            yield return new WaitForSeconds(STEP_DURATION);

            if (!Directory.Exists(m_Data.path))
            {
                m_Status = ProcessStatus.Failed;
                string errorMessage = $"Project path does not exist:\n{m_Data.path}";
                m_ScreenController.ChangeLoadingLabel(errorMessage);
                yield return new WaitForSeconds(ERROR_WAIT_DURATION);
                m_ScreenController.LoadingFailed(errorMessage);
                yield break;
            }
            else
            {
                m_ScreenController.ChangeLoadingLabel($"Project path exists\n{m_Data.path}");
                yield return new WaitForSeconds(STEP_DURATION);
            }

            var projectSettingFilePath = Path.Combine(m_Data.path, ProjectSettings.PROJECT_SETTINGS_FILE_NAME);
            m_ScreenController.ChangeLoadingLabel($"Try to load project settings file at path:\n{projectSettingFilePath}");
            yield return new WaitForSeconds(STEP_DURATION);

            var settingsSystem = new SettingsSystem();
            settingsSystem.Load(projectSettingFilePath);
            yield return null;

            m_ScreenController.ChangeLoadingLabel($"Try to load builder project settings file at path:\n{Path.Combine(m_Data.path, "builderProjectSettings.json")}");
            yield return new WaitForSeconds(STEP_DURATION);

            var projectBuilderSettingsFilePath = Path.Combine(m_Data.path, "builderProjectSettings.json");
            BuilderProjectSettings projectBuilderSettings = null;
            // When TryLoadJson returns false, default builder settings are used, so a missing or
            // unreadable file does not stop the load.
            if (FileHelper.TryLoadJson(projectBuilderSettingsFilePath, ref projectBuilderSettings) == false)
            {
                projectBuilderSettings = new BuilderProjectSettings();
            }
            yield return null;

            m_ScreenController.ChangeLoadingLabel("Create project instance");
            yield return new WaitForSeconds(STEP_DURATION);

            var project = new Project(m_Data.path, settingsSystem, projectBuilderSettings);
            // The project becomes current before any location is loaded, and it stays current even
            // if the location load below fails.
            ProjectManager.SetCurrentProject(project);

            yield return null;

            // An empty name skips location loading and goes straight to finishing.
            var locationLoadName = GetLocationToLoadName(project);
            if (!string.IsNullOrEmpty(locationLoadName))
            {
                m_ScreenController.ChangeLoadingLabel($"Load scene");
                yield return new WaitForSeconds(STEP_DURATION);

                var locationToLoad = project.GetLocationByName(locationLoadName);
                // The nested process is started on its own rather than added as a child; WaitUntil
                // polls its IsFinished every frame.
                var deserializeProcess = new DeserializeLocationProcess(locationToLoad.LocationPath, false, true);
                deserializeProcess.Start();
                yield return new WaitUntil(deserializeProcess.IsFinished);

                if (deserializeProcess.Status == ProcessStatus.Failed)
                {
                    m_Status = ProcessStatus.Failed;
                    var errorMessage = $"Failed to load world:\n{locationToLoad.LocationPath}";
                    m_ScreenController.ChangeLoadingLabel(errorMessage);
                    yield return new WaitForSeconds(ERROR_WAIT_DURATION);
                    m_ScreenController.LoadingFailed(errorMessage);
                    yield break;
                }
                else if (deserializeProcess.Status == ProcessStatus.SUCCESS)
                {
                    locationToLoad.SetLocationData(deserializeProcess.LocationDataResult);
                    LocationManager.ChangeCurrentLocation(locationToLoad);
                }
            }

            m_ScreenController.ChangeLoadingLabel($"Finish loading project");
            yield return new WaitForSeconds(STEP_DURATION);
            m_ScreenController.LoadingFinished();

            // Wizards are looked for only after LoadingFinished. The callback passed to them
            // executes an ExitProjectCommand.
            var runner = GameObject.FindAnyObjectByType<WizzardRunner>();
            if (runner != null && project.BuilderProjectSettings.WizardsToRunAtOpen != null &&
                project.BuilderProjectSettings.WizardsToRunAtOpen.Length > 0)
            {
                runner.RunWizards(project.BuilderProjectSettings.WizardsToRunAtOpen, () => new ExitProjectCommand().Execute());
            }

        }

        /// <summary>
        /// Prefers the saved last open location when the project still has it. If a saved name is
        /// set but no longer found, it returns empty rather than falling back, so a removed
        /// "Harbor" means no location loads. With no saved name, it takes the first location, or
        /// empty when there are none.
        /// </summary>
        private string GetLocationToLoadName(Project project)
        {
            string locationLoadName = "";

            var lastOpenLocation = project.BuilderProjectSettings.LastOpenLocation;
            if (!string.IsNullOrEmpty(lastOpenLocation))
            {
                var location = project.GetLocationByName(lastOpenLocation);
                if (location != null)
                {
                    locationLoadName = project.BuilderProjectSettings.LastOpenLocation;
                }
            }
            else
            {
                if (project.Locations.Count > 0)
                {
                    locationLoadName = project.Locations[0].Name;
                }
            }

            return locationLoadName;
        }
    }
}
