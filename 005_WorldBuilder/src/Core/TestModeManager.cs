/*
 * Runs a local test of the current location, once the user has been asked about saving. It exports
 * the location, moves the export into the project's Test folder and writes an HTTP server config
 * for that folder. It then starts the HttpServer executable, and finally the program at the stored
 * hopper path, with a URL to the location's VRML. Exiting waits for that startup chain to finish,
 * ends both external processes by name, and resets the active flag and the global parameter. The
 * Hopper process is polled each frame, so closing it also leaves test mode.
 */
using WorldBuilder.Core;
using WorldBuilder.Core.Commands;
using WorldBuilder.Plugins;
using WorldBuilder.UI;
using Daltavio.Processes;
using UnityEngine;
using UnityEngine.SceneManagement;
using WorldBuilder.Publishing;
using WorldBuilder.Core.Localization;
using WorldBuilder.Core.Utils;

using System;
using System.Collections;
using System.IO;
using Debug = UnityEngine.Debug;
using WorldBuilder.Core.Vrml;
using WorldBuilder.Core.Processes;

namespace WorldBuilder.Core
{
	public class TestModeManager : MonoBehaviour
	{
		#region Const fields
		public const string SETTINGS_HOPPER_PATH_KEY = "hopperPath";
		public const string IS_TEST_MODE_ACTIVE_KEY = "isTestModeActive";
		const string WORLD_BUILDER_LOADER_ASSET_BUNDLE_NAME = "world-builder-loader";
		const string HTTP_SERVER_EXTERNAL_PROCESS_NAME = "http-server-process";
		const string HOPPER_EXTERNAL_PROCESS_NAME = "hopper-process";
		#endregion

		#region Serialized Fields
		[SerializeField] ReferenceProvider m_ReferenceProvider;
		[SerializeField] ExternalProcessManager m_ExternalProcessManager;
		#endregion

		#region Private Fields
		/// <summary>
		/// Lets ExitTestModeCoroutine wait; it is set when the play chain finishes with any status,
		/// or earlier once the Hopper has started.
		/// </summary>
		bool m_IsStartupCompleted = false;
		/// <summary>
		/// Non-null while an exit is running, so repeated ExitTestMode calls start only one exit.
		/// </summary>
		Coroutine m_ExitCoroutine = null;
		bool m_IsTestModeActive = false;
		#endregion

		#region Events
		public event Action<bool> onIsActiveChanged;
		public event Action onPreparationsAreCompleted;
		public event Action onVRMLCreationIsCompleted;
		public event Action onSerializeWorldIsCompleted;
		public event Action onStartServerIsCompleted;
		public event Action onStartHopperIsCompleted;
		#endregion

		#region Properties
		public bool IsTestModeActive => m_IsTestModeActive;
		#endregion

		#region Private Methods

		void EnterTestMode()
		{
			m_IsStartupCompleted = false;
			m_IsTestModeActive = true;
			onIsActiveChanged?.Invoke(m_IsTestModeActive);

			m_ReferenceProvider.GlobalParameters.WriteBool(IS_TEST_MODE_ACTIVE_KEY, true);
			var project = ProjectManager.CurrentProject;
			var location = LocationManager.CurrentLocation;
			var hopperPath = m_ReferenceProvider.BuilderSettings.ReadString(SETTINGS_HOPPER_PATH_KEY, "");
			// For a location named Harbor, the Hopper gets -vrml followed by the server URL ending
			// in /download/Harbor.vrml.
			var hopperParams = "-vrml \"http://localhost:8000/download/" + location.Name + ".vrml";
			var serverConfigPath = Path.Combine("HttpServer", "config.json");
			// Backslashes become forward slashes before the path goes into the server config.
			var pathToServe = project.TestPath.Replace('\\', '/');
			var serverPath = Path.Combine("HttpServer", "HttpServer.exe");


			ContainerProcess playProcess = new ContainerProcess("PlayProcess");
			playProcess.onFinished += (status) => m_IsStartupCompleted = true;

			var export = new Export(project, "test");
			var exportProcess = new ExportProcess(m_ReferenceProvider, export, project, new System.Collections.Generic.List<Location>() { location });
			exportProcess.onFinished += (status) =>
			{
				if(status == Process.ProcessStatus.SUCCESS)
				{
					// The export folder is moved into Test and its VRML patched before the
					// completion events are raised.
					CompleteExport(export, project, location);
				}

				if (status == Process.ProcessStatus.SUCCESS)
				{
					onVRMLCreationIsCompleted?.Invoke();
				}
				if (status == Process.ProcessStatus.SUCCESS)
				{
					onSerializeWorldIsCompleted?.Invoke();
				}	
			};

			var createServerConfigProcess = new CreateTestModeServerConfigProcess(serverConfigPath, pathToServe);

			// Start the HttpServer
			var startHttpServerProcess = new StartExternalProcess(serverPath, "", ExitTestMode);
			startHttpServerProcess.onFinished += (status) =>
			{
				if (status == Process.ProcessStatus.SUCCESS)
				{
					m_ExternalProcessManager.AddExternalProcess(HTTP_SERVER_EXTERNAL_PROCESS_NAME, startHttpServerProcess.Process);
					onStartServerIsCompleted?.Invoke();
				}
			};

			// Start the Hopper
			var startHopperProcess = new StartExternalProcess(hopperPath, hopperParams, ExitTestMode);
			startHopperProcess.onFinished += (status) =>
			{
				if(status == Process.ProcessStatus.SUCCESS)
				{
					m_ExternalProcessManager.AddExternalProcess(HOPPER_EXTERNAL_PROCESS_NAME, startHopperProcess.Process);
					onStartHopperIsCompleted?.Invoke();
					// Startup counts as complete once the viewer is running, or once the chain
					// ends on a failed step; until then, ExitTestModeCoroutine waits.
					m_IsStartupCompleted = true;
					// Polling starts only after the Hopper is registered, so its exit can end test
					// mode.
					StartCoroutine(ExitCheckCoroutine(startHopperProcess.Process));
				}
			};


			// Each later step is added with the step before it as the second argument, giving the
			// order export, server config, HttpServer, Hopper.
			playProcess.Add(exportProcess);
			playProcess.Add(createServerConfigProcess, exportProcess);
			playProcess.Add(startHttpServerProcess, createServerConfigProcess);
			playProcess.Add(startHopperProcess, startHttpServerProcess);

			// start
			playProcess.Start();

			onPreparationsAreCompleted?.Invoke();
		}

		/// <summary>
		/// The old Test folder is deleted first because Directory.Move fails when the target
		/// exists; the VRML file is expected to be named after the location.
		/// </summary>
		void CompleteExport(Export export, Project project, Location location)
		{
			if (Directory.Exists(project.TestPath))
			{
				Directory.Delete(project.TestPath, true);
			}
			Directory.Move(export.ExportPath, project.TestPath);

			var vrmlPath = Path.Combine(project.TestPath, location.Name + ".vrml");

			PatchVrml(vrmlPath);
		}

		/// <summary>
		/// Fills the %DOMAIN% placeholder with the local server's download URL and %DESCRIPTION%
		/// with a fixed test text, then rewrites the file in place.
		/// </summary>
		void PatchVrml(string path)
		{
			var vrmlString = File.ReadAllText(path);

			vrmlString = VrmlGenerator.InsertData(vrmlString, "%DOMAIN%", "http://localhost:8000/download/");
			vrmlString = VrmlGenerator.InsertData(vrmlString, "%DESCRIPTION%", $"Test Domain");

			File.WriteAllText(path, vrmlString);
		}

		IEnumerator ExitTestModeCoroutine()
		{
			// wait for start up to complete
			while(!m_IsStartupCompleted)
			{
				yield return null;
			}

			// end hopper and http server process
			m_ExternalProcessManager.EndExternalProcess(HOPPER_EXTERNAL_PROCESS_NAME);
			m_ExternalProcessManager.EndExternalProcess(HTTP_SERVER_EXTERNAL_PROCESS_NAME);
			yield return null;

			m_IsTestModeActive = false;
			onIsActiveChanged?.Invoke(m_IsTestModeActive);
			m_ReferenceProvider.GlobalParameters.WriteBool(IS_TEST_MODE_ACTIVE_KEY, false);
			m_ExitCoroutine = null;
		}

		/// <summary>
		/// Checks the Hopper each frame while test mode is active. Refresh drops cached state so
		/// that HasExited is current. The InvalidOperationException that HasExited throws when no
		/// process is associated is treated as an exit too.
		/// </summary>
		IEnumerator ExitCheckCoroutine(System.Diagnostics.Process process)
		{
			while (m_IsTestModeActive)
			{
				process.Refresh();
				try { 
					if (process.HasExited)
					{
						ExitTestMode();
						yield break;
					}
				}
				catch (InvalidOperationException)
				{
					ExitTestMode();
					yield break;
				}

				yield return null;
			}
		}

		#endregion

		#region Public Methods
		public void ToggleTestMode()
	    {
	        if (!m_IsTestModeActive)
			{
				// Test mode only starts from the callback given to the save prompt command.
				AskForSavingLoadedLocationCommand askForSavingLoadedLocation = new AskForSavingLoadedLocationCommand(() => EnterTestMode());
				askForSavingLoadedLocation.Execute();
			}
			else
			{
				ExitTestMode();
			}
		}

		public void ExitTestMode()
	    {
			// Ignored when test mode is off or an exit is already running.
			if(m_ExitCoroutine == null && m_IsTestModeActive)
	        {
				m_ExitCoroutine = StartCoroutine(ExitTestModeCoroutine());
			}
	        
	    }
		#endregion
	}
}
