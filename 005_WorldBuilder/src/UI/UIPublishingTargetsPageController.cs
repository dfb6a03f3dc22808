/*
 * Shows the publishing targets page: an Add Publishing Target button that opens a creation window,
 * and a table of the project's targets, each with its plugin name and edit and delete buttons.
 * While the page is open, Update rebuilds the whole page when the project flags its targets as
 * changed. The creation window object is made anew on each build. Its visibility can be switched
 * from outside, which the world menu does when it opens or closes.
 */
using System;
using Daltavio.Processes;
using WorldBuilder.Core;
using WorldBuilder.Core.Commands;
using WorldBuilder.Core.Processes;
using WorldBuilder.Plugins;
using WorldBuilder.Publishing;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.UIElements.Experimental;

namespace WorldBuilder.UI
{
	public class UIPublishingTargetsPageController : MonoBehaviour
	{
		[SerializeField] private UIElementFactory m_ElementFactory;
		[SerializeField] private ReferenceProvider m_ReferenceProvider;
		[SerializeField] private UIDocument m_Document;

		/// <summary>
		/// Replaced on every build or refresh, and null until the page has been built once.
		/// </summary>
		private UICreatePublishingTargetWindow m_CreatePublishingTargetWindow;

		private VisualElement m_PageRoot;
		private bool m_IsOpen;

		private Project m_Project;
		
		private void Update()
		{
			// Once built, m_IsOpen stays true until BuildPage is called with false.
			if (!m_IsOpen)
			{
				return;
			}

			if (m_Project.ArePublishingTargetsDirty)
			{
				Refresh();
				// The flag is cleared after the rebuild, so each change causes one rebuild.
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

			// Update needs this reference, and it reads it only after m_IsOpen has been set by
			// this call.
			m_Project = (Project)m_ReferenceProvider.Project;
		}

		private void BuildPageContent()
		{
			m_ElementFactory.CreateLabel(m_PageRoot, "Publishing Targets", LabelStyles.Header1);
			
			// Top: button to add new entry
			CreateTopContainer(m_PageRoot);
			
			// Below: available publishing targets
			CreatePublishingTargetTable(m_PageRoot);
		}

		private void Refresh()
		{
			m_PageRoot.Clear();
			BuildPageContent();
		}

		public void ChangeVisibilityCreateTargetWindow(bool value)
		{
			// When called before the page is first built there is no window yet, and nothing
			// happens.
			if (m_CreatePublishingTargetWindow == null)
			{
				return;
			}
			
			if (value)
			{
				m_CreatePublishingTargetWindow.Show();
			}
			else
			{
				m_CreatePublishingTargetWindow.Hide();
			}
		}

		private void CreateTopContainer(VisualElement parent)
		{
			var container = m_ElementFactory.CreateContainer(parent, ContainerStyles.Top | ContainerStyles.VerticalDirection);
			var button = m_ElementFactory.CreateButton(container, "Add Publishing Target");
			// A new window object is created on each build, so a refresh drops the reference to
			// the earlier one.
			m_CreatePublishingTargetWindow = new UICreatePublishingTargetWindow();
			button.clicked += () =>
			{
				// The window's content is made only on click, inside the given UI document.
				m_CreatePublishingTargetWindow.CreateWindow(m_ReferenceProvider, m_Document);
			};
		}

		private void CreatePublishingTargetTable(VisualElement parent)
		{
			string[] headerLabels = { "Publishing Target", "Plugin Name", "Actions" };
			int[] columnWidth = { 500, 500, 140 };
			var publishingTargetTable = m_ElementFactory.CreateTable(parent, headerLabels, columnWidth, TableStyles.Dynamic, TableLabelStyles.Dynamic, TableEntryStyles.None);
			publishingTargetTable.Root.style.marginTop = 20;
			

			Project project = (Project)m_ReferenceProvider.Project;
			
			foreach (var publishingTarget in project.PublishingTargets)
			{
				var labelPublishingTargetName = new Label { text = publishingTarget.Name };
				
				var publishingPlugin = PublishingHelper.GetPublishingPluginForPublishingTarget(m_ReferenceProvider, publishingTarget);
				// A target whose plugin is not loaded shows no plugin name; the edit handler
				// tolerates a missing plugin too.
				var labelPublishingTargetPluginName = new Label { text = publishingPlugin?.PluginName };

				var actionsRow = new VisualElement();
				actionsRow.style.flexDirection = FlexDirection.Row;
				
				var editButton = m_ElementFactory.CreateButton(actionsRow, "", ButtonStyles.Small, iconTexture: m_ReferenceProvider.IconProvider.GetIconByName("Edit"));
				editButton.clicked += () =>
				{
					// The plugin is looked up again at click time instead of reusing the one found
					// while building the row.
					var plugin = PublishingHelper.GetPublishingPluginForPublishingTarget(m_ReferenceProvider, publishingTarget);
					plugin?.OpenEditPublishingTarget(publishingTarget);
				};
				
				var deleteButton = m_ElementFactory.CreateButton(actionsRow, "", ButtonStyles.Small, iconTexture: m_ReferenceProvider.IconProvider.GetIconByName("DeleteAsset"));
				deleteButton.clicked += () =>
				{
					// Deletion happens only through the confirmation command's callback.
					var cmd = new AskForRemoveCommand(publishingTarget.Name, "Remove Publishing Target", () => project.DeletePublishingTarget(publishingTarget));
					cmd.Execute();
				};

				VisualElement[] entries = { labelPublishingTargetName, labelPublishingTargetPluginName, actionsRow };
				publishingTargetTable.Add(entries);
			}
		}
	}
}
