/*
 * Builds the export page: a header, a wrapping grid of selectable tiles with one per project
 * location, and an Export button that exports the chosen locations under a name typed into a
 * popup. A coroutine creates the tiles. It first loads the project's thumbnail image and uses it
 * as the banner of every tile. Only when it ends is the button row added, and that row receives
 * the list pairing each location with its tile. The controller keeps the running coroutine and the
 * current banner texture so that a later build can stop the old coroutine and free the old image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daltavio.Processes;
using WorldBuilder.Core;
using WorldBuilder.Core.Commands;
using WorldBuilder.Core.Processes;
using WorldBuilder.Plugins;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.UIElements.Experimental;

namespace WorldBuilder.UI
{
  public class UIExportPageController : MonoBehaviour
  {
    [SerializeField] private UIElementFactory m_ElementFactory;
    [SerializeField] private ReferenceProvider m_ReferenceProvider;

    private Coroutine m_CreateEntriesCoroutine;
    /// <summary>
    /// Owned by this controller, and destroyed and replaced each time a build finishes loading its
    /// thumbnail.
    /// </summary>
    private Texture2D m_BannerTexture;

    public void BuildPage(bool open, VisualElement pageRoot)
    {
      // hide subpage if necessary
      if (!open)
      {
        return;
      }

      // Every open rebuilds the page from scratch, so the tiles always reflect the project's
      // current locations.
      pageRoot.Clear();

      // create components
      m_ElementFactory.CreateLabel(pageRoot, "Export", LabelStyles.Header1);
      m_ElementFactory.CreateLabel(pageRoot, "select locations for export:");


      var scrollView = m_ElementFactory.CreateScrollView(pageRoot, ScrollViewMode.Vertical, ScrollViewStyles.DontDrawBorder);

      // Row direction plus wrapping lays the tiled entries out as a grid that breaks onto new
      // lines when the width runs out.
      scrollView.contentContainer.style.flexDirection = FlexDirection.Row;
      scrollView.contentContainer.style.flexWrap = Wrap.Wrap;
      scrollView.style.flexGrow = 1;
      scrollView.style.flexShrink = 0;
      
      // Entries are built in a coroutine because the thumbnail must load first; the Export button
      // appears only after they exist. The entries of an earlier build still waiting are dropped.
      if (m_CreateEntriesCoroutine != null)
      {
        StopCoroutine(m_CreateEntriesCoroutine);
      }
      m_CreateEntriesCoroutine = StartCoroutine(CreateEntries(scrollView, entries =>
      {
        CreateBottomContainer(pageRoot, entries);
      }));
    }

    private void CreateBottomContainer(VisualElement pageRoot, List<Entry> entries)
    {
      var container = m_ElementFactory.CreateContainer(pageRoot, ContainerStyles.Bottom | ContainerStyles.HorizontalDirection | ContainerStyles.FillHorizontal);
      m_ElementFactory.CreateSpaceHorizontal(container);
      var exportButton = m_ElementFactory.CreateButton(container, "Export", ButtonStyles.Large);
      exportButton.clicked += () =>
      {
        // Selection is read when the button is clicked, not when it is built, so later toggling
        // counts. The list keeps the order of project.Locations and can be empty.
        var selectedLocations = entries.FindAll((entry) => entry.SelectionEntry.IsSelected).Select((selectedEntry) => selectedEntry.Location).ToList();
        OpenExportPopup(selectedLocations);
      };
    }

    private void OpenExportPopup(List<Location> selectedLocations)
    {
      var confirmButton = new PopupButton { type = PopupButtonType.Confirm, label = "Export" };
      var cancelButton = new PopupButton { type = PopupButtonType.Cancel, label = "Cancel" };
      var buttons = new PopupButton[] { confirmButton, cancelButton };

      var content = m_ReferenceProvider.PopupSystem.ShowEmptyPopup("Export", buttons);

      // create text field
      var exportNameTextField = m_ElementFactory.CreateTextField(content, "Export Name");

      // The text field is captured, not its value, so the name is read when confirm is pressed.
      confirmButton.onClick = () =>
      {
        // The export is passed as the callback of the saving-prompt command instead of being run
        // directly, so it runs from within that command.
        var askForSavingCommand = new AskForSavingLoadedLocationCommand(() => 
        {
          var cmd = new ExportCommand(exportNameTextField.value, selectedLocations);
          cmd.Execute();
        });
        askForSavingCommand.Execute();
        
      };
    }

    private IUISelectionEntry CreateLocationEntry(Location location, ScrollView scrollView, Texture2D bannerTexture)
    {
      // create menu entry for World Menu
      return m_ElementFactory.CreateSelectionEntry(scrollView, bannerTexture, true, ButtonStyles.Tiled, location.Name, "SELECTED", null, true);
    }

    /// <summary>
    /// Pairs a location with its tile so the Export button can map the selected tiles back to
    /// locations.
    /// </summary>
    private class Entry
    {
      public Location Location;
      public IUISelectionEntry SelectionEntry;

      public Entry(Location location, IUISelectionEntry selectionEntry)
      {
        Location = location;
        SelectionEntry = selectionEntry;
      }
    }
		
    private IEnumerator CreateEntries(ScrollView scrollView, Action<List<Entry>> onEntriesCreated)
    {
      var project = m_ReferenceProvider.Project as Project;

      var path = Path.Combine(project.Path, "thumbnail.png");
      // The image is read from thumbnail.png in the project folder, and the coroutine checks
      // IsFinished each frame before building any tile.
      var downloadImageWebRequestProcess = new DownloadImageWebRequestProcess(null, path, null);
      downloadImageWebRequestProcess.Start();
      yield return new WaitUntil(downloadImageWebRequestProcess.IsFinished);
      // The banner of the last build left with its entries when the page was cleared.
      Destroy(m_BannerTexture);
      m_BannerTexture = downloadImageWebRequestProcess.ResultTexture;

      var entryList = new List<Entry>();
      foreach (var location in project.Locations)
      {
        // All tiles share the one texture that is now held in m_BannerTexture.
        entryList.Add(new Entry(location, CreateLocationEntry(location, scrollView, downloadImageWebRequestProcess.ResultTexture)));
      }
      
      onEntriesCreated?.Invoke(entryList);
    }
  }
}
