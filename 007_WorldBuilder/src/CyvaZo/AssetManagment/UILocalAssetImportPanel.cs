/*
 * Builds a modal import popup for one asset type and hands the entered metadata back through a
 * callback. CreateImportPanel stores the reference provider in a static field. It lays out a left
 * column for name, description, icon and thumbnails, a right column for creator details pre-filled
 * from the given ImportData, and an asset path picker below both. The private helpers turn asset
 * types into the labels and file-extension lists the path pickers filter by, and they read the
 * static provider, so they work only after CreateImportPanel has set it. Pressing Import packs
 * every field into a new ImportData and passes it to the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UIElements;
using WorldBuilder.AssetManagment;
using WorldBuilder.Core.Localization;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;
using WorldBuilder.UI;

namespace CyvaZo.AssetManagment
{
public static class UILocalAssetImportPanel
{
    public static void CreateImportPanel(IReferenceProvider referenceProvider, AssetTypes assetType, ImportData preFilledData, Action<ImportData> importFunction)
    {
        // Kept in a static field because the label helpers below read it; each call overwrites the
        // provider stored by the previous call.
        m_ReferenceProvider = referenceProvider;

        IUIElementFactory uiFactory = m_ReferenceProvider.ElementFactory;
        IPopupSystem popupSystem = m_ReferenceProvider.PopupSystem;
        ILocalizationSystem localizationSystem = m_ReferenceProvider.LocalizationSystem;

        PopupButton popupButton = new PopupButton();
        popupButton.label = "Import";
        popupButton.type = PopupButtonType.OK;
        // Only the first button gets a click handler, further down; Cancel is given none here.
        PopupButton[] popupButtons = new PopupButton[]
        {
            popupButton,
            new PopupButton(){ label = "Cancel" }
        };

        // The heading is the localized IMPORT text and the localized asset type name, joined by a
        // space.
        string importHeading = localizationSystem.Localize("IMPORT", null) + " " + localizationSystem.Localize(m_ReferenceProvider.AssetDataProvider.GetNameLocalizationKeyForAssetType(assetType), null);
        VisualElement popupContent = popupSystem.ShowEmptyPopup(importHeading, popupButtons, "");
        VisualElement mainContainer = uiFactory.CreateContainer(popupContent);

        VisualElement leftContainer = uiFactory.CreateContainer(mainContainer, ContainerStyles.Translucent);
        leftContainer.style.width = 400.0f;

        uiFactory.CreateSeperatorVertical(mainContainer);

        VisualElement rightContainer = uiFactory.CreateContainer(mainContainer, ContainerStyles.Translucent);
        rightContainer.style.width = 400.0f;

        uiFactory.CreateSpaceVertical(popupContent, 0.0f);

        TextField nameTextField = uiFactory.CreateTextField(leftContainer, "Name");
        TextField descriptionTextField = uiFactory.CreateTextField(leftContainer, "Description", TextFieldStyles.HalfHeight);
        descriptionTextField.multiline = true;

        uiFactory.CreateSetPathGUI(leftContainer, "Icon", ExtensionLabelByAssetType(AssetTypes.Images), ExtensionsByAssetType(AssetTypes.Images), out TextField iconPathTextField, TextFieldStyles.HalfHeight);

        // Thumbnails accept both image and prefab files; the true argument below drops webp from
        // the filter list.
        List<AssetTypes> thumbnailAssetTypes = new List<AssetTypes>() { AssetTypes.Images, AssetTypes.Prefabs };
        IUIPathsElement thumbnailPathsElement = m_ReferenceProvider.ElementFactory.CreateSetPathsGUI(leftContainer, "Thumbnails", ExtensionLabelByAssetTypes(thumbnailAssetTypes), ExtensionsByAssetTypes(thumbnailAssetTypes, true), true, TextFieldStyles.HalfHeight);
        thumbnailPathsElement.TextField.style.flexGrow = 1.0f;

        TextField creatorNameTextField = uiFactory.CreateTextField(rightContainer, "Creator name");
        // Only the creator fields and the license take starting values from preFilledData; name,
        // description, icon and thumbnails start as the factory creates them.
        creatorNameTextField.value = preFilledData.CreatorName;
        uiFactory.CreateSetPathGUI(rightContainer, "Creator icon", ExtensionLabelByAssetType(AssetTypes.Images), ExtensionsByAssetType(AssetTypes.Images), out TextField creatorIconPathTextField, TextFieldStyles.HalfHeight);
        creatorIconPathTextField.value = preFilledData.CreatorIconPath;
        TextField creatorUrlTextField = uiFactory.CreateTextField(rightContainer, "Creator url", TextFieldStyles.HalfHeight);
        creatorUrlTextField.value = preFilledData.CreatorUrl;
        TextField licenseTextField = uiFactory.CreateTextField(rightContainer, "License");
        licenseTextField.value = preFilledData.License;

        // Added to popupContent rather than a column, so it sits beneath both columns; its filter
        // comes from the asset type being imported.
        IUIPathsElement pathsElement = m_ReferenceProvider.ElementFactory.CreateSetPathsGUI(popupContent, "Asset path", ExtensionLabelByAssetType(assetType), ExtensionsByAssetType(assetType), true, TextFieldStyles.HalfHeight);
        pathsElement.TextField.style.width = 500.0f;
        pathsElement.TextField.AddToClassList(ASSET_PATH_TEXT_FIELD_STYLE_NAME);

        uiFactory.CreateSpaceVertical(popupContent, 35.0f);

        // The lambda captures the fields themselves, so their values are read when Import is
        // clicked, not when the panel is built.
        popupButton.onClick += () =>
        {
            ImportData importData = new ImportData
                (
                    assetType,
                    nameTextField.value,
                    descriptionTextField.value,
                    iconPathTextField.value,
                    thumbnailPathsElement.Paths,
                    creatorNameTextField.value,
                    creatorIconPathTextField.value,
                    creatorUrlTextField.value,
                    licenseTextField.value,
                    pathsElement.Paths);

            // Null-conditional call: without a callback, the click builds the ImportData and
            // discards it.
            importFunction?.Invoke(importData);
        };
    }

    /// <summary>
    /// Returns the localized display name of the asset type, used as a file-filter label; returns
    /// null while no provider is stored.
    /// </summary>
    private static string ExtensionLabelByAssetType(AssetTypes assetType)
    {
        if (m_ReferenceProvider == null)
            return null;
        string assetTypeNameLocalizationKey = m_ReferenceProvider.AssetDataProvider.GetNameLocalizationKeyForAssetType(assetType);
        return m_ReferenceProvider.LocalizationSystem.Localize(assetTypeNameLocalizationKey, null);
    }

    /// <summary>
    /// Appends ", " after each label and strips the last one, e.g. labels X and Y give "X, Y, "
    /// trimmed to "X, Y"; an empty list stays an empty string because its length is below two.
    /// </summary>
    private static string ExtensionLabelByAssetTypes(List<AssetTypes> assetTypes)
    {
        string extension = string.Empty;

        foreach(AssetTypes assetType in assetTypes)
        {
            extension += ExtensionLabelByAssetType(assetType);
            extension += ", ";
        }

        if (extension.Length >= 2)
            extension = extension.Remove(extension.Length - 2);

        return extension;
    }

    /// <summary>
    /// Mov accepts its own endings plus all image endings, and excludeWebP has no effect in that
    /// branch. For other types, excludeWebP removes only the first entry exactly equal to "webp",
    /// since IndexOf compares case-sensitively.
    /// </summary>
    private static string[] ExtensionsByAssetType(AssetTypes assetType, bool excludeWebP = false)
    {
        List<string> extensions = new List<string>();

        if(assetType == AssetTypes.Mov)
        {
            extensions.AddRange(AssetTypeSettings.GetFileEndingsByAssetType(AssetTypes.Mov));
            extensions.AddRange(AssetTypeSettings.GetFileEndingsByAssetType(AssetTypes.Images));
        }
        else
        {
            string[] fileEndings = AssetTypeSettings.GetFileEndingsByAssetType(assetType);
            extensions = fileEndings.ToList();

            if(excludeWebP)
            {
                int webpIndex = extensions.IndexOf("webp");
                if (webpIndex != -1)
                    extensions.RemoveAt(webpIndex);
            }
        }

        return extensions.ToArray();
    }

    /// <summary>
    /// Concatenates the per-type lists in input order without removing duplicates, passing
    /// excludeWebP on to each type.
    /// </summary>
    private static string[] ExtensionsByAssetTypes(List<AssetTypes> assetTypes, bool excludeWebP = false)
    {
        List<string> extensions = new List<string>();

        foreach(AssetTypes assetType in assetTypes)
        {
            extensions.AddRange(ExtensionsByAssetType(assetType, excludeWebP).ToList());
        }

        return extensions.ToArray();
    }

    /// <summary>
    /// USS class added to the asset path text field so a stylesheet can target it.
    /// </summary>
    private const string ASSET_PATH_TEXT_FIELD_STYLE_NAME = "text-field-import-asset-path";

    private static IReferenceProvider m_ReferenceProvider = null;
}
}
