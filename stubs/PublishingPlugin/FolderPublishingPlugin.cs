// Stand-in for a publishing service's plugin: its targets name a folder, and publishing an export to
// one copies the export's folder into that folder.
using System;
using Daltavio.Processes;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using WorldBuilder.Plugins;
using WorldBuilder.Publishing;
using WorldBuilder.UI;

namespace FolderPublishing
{
    public class FolderPublishingTarget : PublishingTarget
    {
        public string Folder { get; set; } = "";
    }

    public class FolderPublishingPlugin : PluginBase, IPublishingPlugin
    {
        public string PluginName => "Folder";

        public Type PublishingTargetType => typeof(FolderPublishingTarget);

        public PublishingTarget CreatePublishingTarget(string name) => new FolderPublishingTarget { Name = name };

        /// <summary>A popup with the target's name and folder; Save keeps them in the project.</summary>
        public void OpenEditPublishingTarget(PublishingTarget publishingTarget)
        {
            var target = (FolderPublishingTarget)publishingTarget;
            var saveButton = new PopupButton { type = PopupButtonType.Confirm, label = "Save" };
            var cancelButton = new PopupButton { type = PopupButtonType.Cancel, label = "Cancel" };
            VisualElement content = ReferenceProvider.PopupSystem.ShowEmptyPopup("Edit Publishing Target", new[] { saveButton, cancelButton });
            TextField nameField = ReferenceProvider.ElementFactory.CreateTextField(content, "Name", name: "PublishingTargetNameField");
            nameField.SetValueWithoutNotify(target.Name);
            TextField folderField = ReferenceProvider.ElementFactory.CreateTextField(content, "Folder", name: "PublishingTargetFolderField");
            folderField.SetValueWithoutNotify(target.Folder);
            saveButton.onClick = () =>
            {
                target.Name = nameField.value;
                target.Folder = folderField.value;
                ((Project)ReferenceProvider.Project).SavePublishingTargetList();
            };
        }

        public Process CreatePublishProcess(Export export, PublishingTarget publishingTarget) =>
            new CopyExportProcess(export, (FolderPublishingTarget)publishingTarget);
    }
}
