/*
 * Builds a closable window under the "LocationViewWorkSpace" element for editing the loaded
 * location's sun settings: a color field, an intensity slider, and horizontal and vertical angle
 * sliders. Each control writes straight into the shared SunData object and then reapplies it to
 * the scene's SunComponent when one exists. Show rebuilds the window from scratch each time and
 * replaces the previous one, so the controls read the sun data current at that moment.
 * ToggleVisibility chooses between Show and Hide using the m_IsShowing flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;
using WorldBuilder.UI;

public class UISunDataEditor : MonoBehaviour
{
    [SerializeField] private UIDocument m_Document;

    [SerializeField] private ReferenceProvider m_ReferenceProvider;

    // Layout
    private VisualElement m_Window;

    // Settings
    private const string PARENT_NAME = "LocationViewWorkSpace";
    private const string UPPER_AREA_STYLE_NAME = "sundata-editor-upper-area";
    private const string WINDOW_STYLE_NAME = "sundata-editor-window";
    private const string CONTENT_STYLE_NAME = "sundata-editor-content";
    private const string COLOR_FIELD_STYLE_NAME = "sundata-editor-color-field";
    private const string CONTAINER_STYLE_NAME = "sundata-editor-container";

    // Data
    private bool m_IsShowing = false;

    // Public API
    public void ToggleVisibility()
    {
        // The flag is set by Show and cleared by Hide, so toggling follows the last call.
        if(m_IsShowing)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }
    public void Hide()
    {
        // Calling Hide before any window has been built does nothing.
        if (m_Window == null) { return; }

        m_Window.style.display = DisplayStyle.None;
        m_IsShowing = false;
    }

    // UI Creation
    private void CreateWindow()
    {
        if(m_ReferenceProvider == null) { return; }

        VisualElement parent = m_Document.rootVisualElement.Q(PARENT_NAME);

        if (parent != null)
        {
            // The old window is removed first, so repeated Show calls never stack duplicate
            // windows in the workspace.
            if (m_Window != null)
            {
                parent.Remove(m_Window);
            }

            IUIElementFactory uiFactory = m_ReferenceProvider.ElementFactory;

            // Create window
            m_Window = uiFactory.CreateWindow(parent, WindowStyles.Close, "SunDataEditor", false);
            m_Window.AddToClassList(WINDOW_STYLE_NAME);
            m_Window.name = "SundataEditor";

            // Create upper area
            VisualElement upperArea = uiFactory.CreateContainer(m_Window);
            upperArea.AddToClassList(UPPER_AREA_STYLE_NAME);

            // Close button
            Button closeButton = uiFactory.CreateButton(upperArea, "", ButtonStyles.IconOnly, "", "", m_ReferenceProvider.IconProvider.GetIconByName("Close2"));
            closeButton.clicked += () => Hide();

            // Content
            VisualElement content = uiFactory.CreateContainer(m_Window, ContainerStyles.Scroll | ContainerStyles.GrowVertically);
            content.name = "Content";
            content.AddToClassList(CONTENT_STYLE_NAME);
            ShowSunDataControls(content);

            // The window is built hidden; Show makes it visible right after building it.
            Hide();
        }
    }
    private void Show()
    {
        // The window is rebuilt on every show, so it picks up the sun data of whichever location
        // is loaded now.
        CreateWindow();
        m_Window.style.display = DisplayStyle.Flex;

        m_IsShowing = true;
    }

    private void ShowSunDataControls(VisualElement parent)
    {
        IUIElementFactory uiFactory = m_ReferenceProvider.ElementFactory;

        Location currentLocation = (Location)m_ReferenceProvider.LoadedLocation;

        // If no location or sun data is loaded this is null, and the window shows no controls.
        SunData sunData = currentLocation?.LocationData?.SunData;
        if (sunData == null) { return; }
        // The sun component may be absent; the callbacks use ?. so edits still update the data
        // without applying it.
        SunComponent sunComponent = GameObject.FindAnyObjectByType<SunComponent>();

        VisualElement firstContainer = uiFactory.CreateContainer(parent);
        firstContainer.AddToClassList(CONTAINER_STYLE_NAME);

        // The controls sit in two containers with a vertical separator between them: color and
        // intensity on one side, and the two angles on the other.
        uiFactory.CreateSeperatorVertical(parent);

        VisualElement secondContainer = uiFactory.CreateContainer(parent);
        secondContainer.AddToClassList(CONTAINER_STYLE_NAME);

        // Color
        IUIColorField colorField = uiFactory.CreateColorField(firstContainer, sunData.Color, (color) =>
        {
            sunData.Color = color;
            sunComponent?.ApplyLocationSunData(sunData);
        }, "Color");
        colorField.Root.AddToClassList(COLOR_FIELD_STYLE_NAME);

        colorField.SetColorPickerWindowOffset(new Vector2(374, -583));

        // Intensity
        Slider intensitySlider = uiFactory.CreateSlider(firstContainer, "Intensity", 0f, 200f, true, SliderStyles.Default, "%");
        // The slider shows the stored intensity times 25, so its 0–200% range covers stored values
        // 0 to 8; for example, a stored 1.0 shows as 25%, and a slider at 100% stores 4.0.
        intensitySlider.value = sunData.Intensity * 25f;
        intensitySlider.RegisterValueChangedCallback((evt) =>
        {
            sunData.Intensity = evt.newValue / 25f;
            sunComponent?.ApplyLocationSunData(sunData);
        });

        // Horizontal angle
        Slider horizontalAngleSlider = uiFactory.CreateSlider(secondContainer, "Horizontal Angle", 0f, 360f, true, SliderStyles.Default, "°");
        
        float horizontalAngle = sunData.YAngle;
        // Negative angles are wrapped into the slider's 0–360 range; for example, -30 becomes 330.
        // The first slider change writes that wrapped value back into YAngle.
        if(horizontalAngle < 0) { horizontalAngle = 360 + horizontalAngle; }

        horizontalAngleSlider.value = horizontalAngle;
        horizontalAngleSlider.RegisterValueChangedCallback((evt) =>
        {
            sunData.YAngle = evt.newValue;
            sunComponent?.ApplyLocationSunData(sunData);
        });

        // Vertical angle
        Slider verticalAngleSlider = uiFactory.CreateSlider(secondContainer, "Vertical Angle", -90f, 90f, true, SliderStyles.Default, "°");
        // The vertical angle is used unchanged, on a slider limited to -90 through 90 degrees.
        verticalAngleSlider.value = sunData.XAngle;
        verticalAngleSlider.RegisterValueChangedCallback((evt) =>
        {
            sunData.XAngle = evt.newValue;
            sunComponent?.ApplyLocationSunData(sunData);
        });
    }
}
