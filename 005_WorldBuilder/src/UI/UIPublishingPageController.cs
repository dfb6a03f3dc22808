/*
 * Runs the publishing page: a table of exports sorted oldest first with single-choice toggles, a
 * table of publishing targets with multi-choice toggles, and a Publish button. Publish runs one
 * process per chosen target, chained together, for the chosen export. Selection lives only in the
 * toggle lists, which line up by index with the export list and the project's target list built in
 * the same pass. While the page is open, Update rebuilds it whenever the project flags its exports
 * or targets as changed, and the rebuild clears all selection. Row buttons edit targets through
 * their plugin, or delete items after a confirmation prompt.
 */
using System;
using System.Collections.Generic;
using Daltavio.Processes;
using WorldBuilder.Core;
using WorldBuilder.Core.Commands;
using WorldBuilder.Core.Processes;
using WorldBuilder.Plugins;
using WorldBuilder.Publishing;
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
	public class UIPublishingPageController : MonoBehaviour
	{
		/// <summary>
		/// Filled in table row order, so toggle i belongs to m_DisplayedExports[i].
		/// </summary>
		private List<Toggle> m_SelectedExportToggles = new List<Toggle>();
		/// <summary>
		/// Toggle i belongs to project.PublishingTargets[i], because rows are added in that list's
		/// order.
		/// </summary>
		private List<Toggle> m_SelectedPublishingTargetToggles = new List<Toggle>();
		private List<Export> m_DisplayedExports = new List<Export>();

		[SerializeField] private UIElementFactory m_ElementFactory;
		[SerializeField] private ReferenceProvider m_ReferenceProvider;
		
		/// <summary>
		/// The shown timestamp format uses hyphens, not colons, between hour, minute and second.
		/// </summary>
		private const string DATE_FORMAT_PATTERN = "yyyy-MM-dd HH-mm-ss";

		private VisualElement m_PageRoot;
		private bool m_IsOpen;

		private Project m_Project;
		
		private void Update()
		{
			// Polled each frame. Nothing happens while the page is closed, so m_Project is read
			// only after BuildPage has set it.
			if (!m_IsOpen)
			{
				return;
			}
			
			// check if exports needs to be updated
			if (m_Project.AreExportsDirty)
			{
				// A rebuild creates new toggles, so any selection made before it is lost.
				Refresh();
				// Clearing the flag after the rebuild keeps it from repeating next frame.
				m_Project.SetAreExportsDirty(false);
			}

			if (m_Project.ArePublishingTargetsDirty)
			{
				Refresh();
				m_Project.SetArePublishingTargetsDirty(false);
			}
		}
		
		public void BuildPage(bool open, VisualElement pageRoot)
		{
			m_IsOpen = open;
			
			if (!open)
			{
				return;
			}
			
			pageRoot.Clear();
			m_PageRoot = pageRoot;
			
			BuildPageContent();
			
			m_Project = (Project)m_ReferenceProvider.Project;
			
			m_IsOpen = true;
		}

		private void BuildPageContent()
		{
			m_ElementFactory.CreateLabel(m_PageRoot, "Publishing", LabelStyles.Header1);
			
			// Top entries: available exports
			CreateExportTable(m_PageRoot);
			
			// create vertical space
			m_ElementFactory.CreateSpaceVertical(m_PageRoot);
			
			// Center: available publishing targets
			CreatePublishingTargetTable(m_PageRoot);
			
			// Bottom: buttons for publishing
			CreateBottomContainer(m_PageRoot);
		}

		private void Refresh()
		{
			m_PageRoot.Clear();
			BuildPageContent();
		}

		private void CreateExportTable(VisualElement parent)
		{
			string[] headerLabels = { "Select", "Export", "Date", "Actions" };
			int[] columnWidth = { 70, 500, 500, 140 };
			var exportTable = m_ElementFactory.CreateTable(parent, headerLabels, columnWidth, TableStyles.Dynamic, TableLabelStyles.Dynamic, TableEntryStyles.None);
			exportTable.Root.style.minHeight = 300;
			

			Project project = (Project)m_ReferenceProvider.Project;
			m_SelectedExportToggles.Clear();

			// The list is copied before sorting, so the project's own list keeps its order. The
			// sort puts the oldest timestamp at the top.
			var exports = new List<Export>(project.Exports);
			exports.Sort((x, y) => DateTime.Compare(x.ExportTimeStamp, y.ExportTimeStamp));
			m_DisplayedExports = exports;
			
			foreach (var export in exports)
			{
				var selectExportToggle = new Toggle();
				m_SelectedExportToggles.Add(selectExportToggle);
				// Only export toggles get this callback; target toggles allow any number to be on.
				selectExportToggle.RegisterCallback<ChangeEvent<bool>>(ExportSelectionChangedCallback);
				
				var labelExportName = new Label { text = export.Name };
				
				var labelExportTimeStamp = new Label { text = export.ExportTimeStamp.ToString(DATE_FORMAT_PATTERN) };

				var actionsRow = new VisualElement();
				actionsRow.style.flexDirection = FlexDirection.Row;
				
				var deleteButton = m_ElementFactory.CreateButton(actionsRow, "", ButtonStyles.Small, iconTexture: m_ReferenceProvider.IconProvider.GetIconByName("DeleteAsset"));
				deleteButton.clicked += () =>
				{
					// The delete is passed to the confirmation command and runs only through it.
					var cmd = new AskForRemoveCommand(export.Name, "Remove Export", () => project.DeleteExport(export));
					cmd.Execute();
				};

				VisualElement[] entries = { selectExportToggle, labelExportName, labelExportTimeStamp, actionsRow };
				exportTable.Add(entries);
			}
		}

		private void CreatePublishingTargetTable(VisualElement parent)
		{
			string[] headerLabels = { "Select", "Publishing Target", "Plugin Name", "Actions" };
			int[] columnWidth = { 70, 500, 500, 140 };
			var publishingTargetTable = m_ElementFactory.CreateTable(parent, headerLabels, columnWidth, TableStyles.Dynamic, TableLabelStyles.Dynamic, TableEntryStyles.None);
			publishingTargetTable.Root.style.marginTop = 10;
			publishingTargetTable.Root.style.minHeight = 300;
			

			Project project = (Project)m_ReferenceProvider.Project;
			m_SelectedPublishingTargetToggles.Clear();
			
			foreach (var publishingTarget in project.PublishingTargets)
			{
				var selectPublishingTargetToggle = new Toggle();
				m_SelectedPublishingTargetToggles.Add(selectPublishingTargetToggle);
				
				var labelPublishingTargetName = new Label { text = publishingTarget.Name };
				
				// A target whose plugin is not loaded shows no plugin name; the edit handler
				// tolerates a missing plugin too.
				var publishingPlugin = PublishingHelper.GetPublishingPluginForPublishingTarget(m_ReferenceProvider, publishingTarget);
				var labelPublishingTargetPluginName = new Label { text = publishingPlugin?.PluginName };

				var actionsRow = new VisualElement();
				actionsRow.style.flexDirection = FlexDirection.Row;
				
				var editButton = m_ElementFactory.CreateButton(actionsRow, "", ButtonStyles.Small, iconTexture: m_ReferenceProvider.IconProvider.GetIconByName("Edit"));
				editButton.clicked += () =>
				{
					var plugin = PublishingHelper.GetPublishingPluginForPublishingTarget(m_ReferenceProvider, publishingTarget);
					plugin?.OpenEditPublishingTarget(publishingTarget);
				};
				
				var deleteButton = m_ElementFactory.CreateButton(actionsRow, "", ButtonStyles.Small, iconTexture: m_ReferenceProvider.IconProvider.GetIconByName("DeleteAsset"));
				deleteButton.clicked += () =>
				{
					var cmd = new AskForRemoveCommand(publishingTarget.Name, "Remove Publishing Target", () => project.DeletePublishingTarget(publishingTarget));
					cmd.Execute();
				};

				VisualElement[] entries = { selectPublishingTargetToggle, labelPublishingTargetName, labelPublishingTargetPluginName, actionsRow };
				publishingTargetTable.Add(entries);
			}
		}

		// enforce only one selected entry
		private void ExportSelectionChangedCallback(ChangeEvent<bool> evt)
		{
			// disable every other toggle except current
			var currentToggle = evt.currentTarget as Toggle;

			// Set new value without triggering value changed
			foreach (var toggle in m_SelectedExportToggles)
			{
				// The toggle that raised the event keeps its new value. If that value is off, no
				// export ends up selected.
				if (toggle.value && toggle != currentToggle)
				{
					toggle.SetValueWithoutNotify(false);
				}
			}
		}

		private void CreateBottomContainer(VisualElement parent)
		{
			var container = m_ElementFactory.CreateContainer(parent, ContainerStyles.Bottom | ContainerStyles.HorizontalDirection | ContainerStyles.FillHorizontal);
			m_ElementFactory.CreateSpaceHorizontal(container);
			var publishButton = m_ElementFactory.CreateButton(container, "Publish");
			
			Project project = (Project) m_ReferenceProvider.Project;
			publishButton.clicked += () =>
			{
				var export = GetExport(project);
				// With no export chosen, the click does nothing.
				if (export != null)
				{
					var containerProcess = new ContainerProcess("Publishing processes");
					
					var selectedTargets = GetSelectedTargets(project);
					Process previousProcess = null;
					// Each added process is given the one added before it (null for the first), so
					// the container receives them as a chain in table order.
					foreach (var publishingTarget in selectedTargets)
					{
						var plugin = PublishingHelper.GetPublishingPluginForPublishingTarget(m_ReferenceProvider, publishingTarget);
						var publishProcess = plugin?.CreatePublishProcess(export, publishingTarget);
						// A target whose plugin is not loaded has nothing to publish with.
						if (publishProcess == null)
						{
							continue;
						}
						containerProcess.Add(publishProcess, previousProcess);
						previousProcess = publishProcess;
					}
					// The container is started even when no target produced a process.
					containerProcess?.Start();
				}
			};
		}

		private Export GetExport(Project project)
		{
			Export result = null;
			// At most one export toggle is on, so the first one found is the selection. With none
			// on, null is returned.
			var index = m_SelectedExportToggles.FindIndex(x => x.value);
			if (index != -1)
			{
				result = m_DisplayedExports[index];
			}

			return result;
		}

		private List<PublishingTarget> GetSelectedTargets(Project project)
		{
			var result = new List<PublishingTarget>();
			for (var i = 0; i < m_SelectedPublishingTargetToggles.Count; i++)
			{
				if (m_SelectedPublishingTargetToggles[i].value)
				{
					// Relies on project.PublishingTargets keeping the same order and size it had
					// when the toggles were built.
					result.Add(project.PublishingTargets[i]);
				}
			}

			return result;
		}
	}
}
