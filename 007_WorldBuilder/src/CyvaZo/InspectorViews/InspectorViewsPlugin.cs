/*
 * During the plugin's setup, after the base setup has run, this creates eleven views in a fixed
 * order. Each view is built with the icon that the icon provider returns for its name and is
 * handed to the inspector controller. Nothing here keeps a reference to the views after
 * registering them.
 */
using CyvaZo.InspectorViews.Views;
using WorldBuilder.Core.Components.Inspectors;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;
using WorldBuilder.UI;

namespace CyvaZo.InspectorViews
{
    /// <summary>
    /// Registers an inspector view for each kind of data component, each with its icon, with the
    /// scene's inspector; a scene without an inspector gets none.
    /// </summary>
    public class InspectorViewsPlugin : PluginBase
    {
        public override void CreateSetupProcess()
        {
            base.CreateSetupProcess();

            IUIInspectorController inspectorController = ReferenceProvider.InspectorController;
            // Returning here, before the icon provider is read, leaves the setup with no views
            // registered.
            if (inspectorController == null)
            {
                return;
            }
            IIconProvider iconProvider = ReferenceProvider.IconProvider;

            // Each view reports the component type it serves through TypeOfDataComponent. That is
            // why the image and image collection screens get views of their own, even though their
            // data classes derive from ScreenData.
            inspectorController.RegisterInspectorView(new ObjectIdentifierDataInspectorView(iconProvider.GetIconByName("ObjectIdentifier")));
            inspectorController.RegisterInspectorView(new TransformDataInspectorView(iconProvider.GetIconByName("Transform")));
            inspectorController.RegisterInspectorView(new VisibilityDataInspectorView(iconProvider.GetIconByName("Visibility")));
            inspectorController.RegisterInspectorView(new LightDataInspectorView(iconProvider.GetIconByName("Light")));
            inspectorController.RegisterInspectorView(new TriggerZoneDataInspectorView(iconProvider.GetIconByName("TriggerZone")));
            inspectorController.RegisterInspectorView(new SnapFieldDataInspectorView(iconProvider.GetIconByName("SnapField")));
            inspectorController.RegisterInspectorView(new ScreenDataInspectorView(iconProvider.GetIconByName("Screen")));
            inspectorController.RegisterInspectorView(new ImageScreenDataInspectorView(iconProvider.GetIconByName("ImageScreen")));
            inspectorController.RegisterInspectorView(new ImageCollectionScreenDataInspectorView(iconProvider.GetIconByName("ImageCollectionScreen")));
            inspectorController.RegisterInspectorView(new VideoScreenDataInspectorView(iconProvider.GetIconByName("VideoScreen")));
            inspectorController.RegisterInspectorView(new TextObjectDataInspectorView(iconProvider.GetIconByName("TextObject")));
        }
    }
}
