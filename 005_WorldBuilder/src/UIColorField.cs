/*
 * Shows a color as a UI Toolkit button swatch plus an alpha indicator made of a white bar and a
 * black bar. The constructor picks one of two layouts depending on whether a color picker
 * controller is passed. With a controller, the field is clickable, and any click hands the field
 * to the controller and opens the picker. Without one, it is a small, non-clickable display inside
 * the picker. ChangeColor stores the new color, invokes the callback and then refreshes the swatch
 * and the alpha split.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.UI;

public class UIColorField : IUIColorField
{
    private const string BUTTON_STYLE_NAME = "color-field-button";
    private const string STANDARD_BUTTON_STYLE_NAME = "button-standard-base";
    private const string COLOR_FIELD_BUTTON_IN_COLORPICKER_STYLE_NAME = "color-field-button-in-color-picker";
    private const string ALPHA_INDICATOR_ELEMENT_STYLE_NAME = "color-field-alpha-indicator-element";
    private const string ALPHA_INDICATOR_STYLE_NAME = "color-field-alpha-indicator";
    private const string COLOR_FIELD_IN_COLORPICKER_STYLE_NAME = "color-field-in-color-picker";
    private const string ALPHA_INDICATOR_IN_COLORPICKER_ELEMENT_STYLE_NAME = "color-field-in-color-picker-alpha-indicator-element";
    private const string ALPHA_INDICATOR_IN_COLORPICKER_STYLE_NAME = "color-field-in-color-picker-alpha-indicator";

    // Dependencies
    private Action<Color> m_Callback;

    // Layout
    private VisualElement m_Root;
    private Button m_Button;
    private Label m_Label;
    private Button m_AlphaIndicatorWhite;
    private Button m_AlphaIndicatorBlack;
    private UIColorPickerController m_ColorPickerController;

    // Data
    private Color m_Color = Color.white;
    /// <summary>
    /// Set only by the in-picker setup; ChangeColor uses it to leave the corner radius alone for
    /// the small in-picker field.
    /// </summary>
    private bool m_IsInColorPicker = false;

    // Public API
    public VisualElement Root => m_Root;
    public Button Button => m_Button;

    // Constructor
    public UIColorField(Color color, VisualElement parent, UIColorPickerController colorPickerController, UILabelFactory labelFactory, LabelStyles labelStyle, Action<Color> callback = null, string label = "")
    {
        // Store data
        m_Color = color;
        m_ColorPickerController = colorPickerController;
        m_Callback = callback;

        // Create Root
        m_Root = new VisualElement();
        m_Root.name = "ColorField";
        parent.Add(m_Root);

        // A label is created only when a factory is given and the label text is non-empty;
        // otherwise the root holds just the swatch and the indicator.
        if (labelFactory != null && !string.IsNullOrEmpty(label))
        {
            m_Label = labelFactory.CreateLabel(m_Root, label, labelStyle, "", "");
            m_Root.Add(m_Label);
        }

        // Setup components
        m_Button = new Button();
        m_Button.style.backgroundColor = m_Color;

        m_Root.Add(m_Button);

        // A null controller selects the in-picker layout, which wires no click handlers, so that
        // field only displays colors.
        if (m_ColorPickerController != null) 
        { 
            SetupColorField();
        }
        else
        {
            SetupSmallColorFieldInsideColorPicker();
        }
    }

    // Public methods
    public void ChangeColor(Color color)
    {
        // Store color
        this.m_Color = color;

        // Callback
        m_Callback?.Invoke(this.m_Color);

        // Change visuals
        if (m_Button != null)
        {
            // The swatch is painted opaque; transparency is shown by the alpha indicator instead.
            Color newColor = color;
            newColor.a = 1.0f;
            m_Button.style.backgroundColor = newColor;
        }

        if(m_AlphaIndicatorWhite != null && m_AlphaIndicatorBlack != null)
        {
            // The corner radius is adjusted only for the standalone field, never for the in-picker
            // one.
            SetAlphaIndicator(m_Color.a, !m_IsInColorPicker);
        }
    }
    public Color GetColor()
    {
        return m_Color;
    }
    public void SetColorPickerWindowOffset(Vector2 offset)
    {
        // These three calls forward to the controller and do nothing for an in-picker field, which
        // has none.
        m_ColorPickerController?.SetWindowOffset(offset);
    }
    public void SetColorPickerParent(VisualElement parent)
    {
        m_ColorPickerController?.SetParent(parent);
    }
    public void ResetColorPickerParent()
    {
        m_ColorPickerController?.ResetParent();
    }

    // UI Setup
    private void SetupColorField()
    {
        // The swatch and both indicator halves all open the picker, so a click anywhere on the
        // field works.
        m_Button.clicked += () => OnColorFieldClicked();
        m_Button.AddToClassList(BUTTON_STYLE_NAME);
        m_Button.AddToClassList(STANDARD_BUTTON_STYLE_NAME);

        // Create alpha indicator
        VisualElement alphaIndicatorColorElement = new VisualElement();
        alphaIndicatorColorElement.AddToClassList(ALPHA_INDICATOR_ELEMENT_STYLE_NAME);
        m_Root.Add(alphaIndicatorColorElement);

        // Create white element
        m_AlphaIndicatorWhite = new Button();
        m_AlphaIndicatorWhite.style.backgroundColor = Color.white;
        alphaIndicatorColorElement.Add(m_AlphaIndicatorWhite);

        m_AlphaIndicatorWhite.clicked += () => OnColorFieldClicked();

        // Create black element
        m_AlphaIndicatorBlack = new Button();
        m_AlphaIndicatorBlack.style.backgroundColor = Color.black;
        alphaIndicatorColorElement.Add(m_AlphaIndicatorBlack);

        m_AlphaIndicatorBlack.clicked += () => OnColorFieldClicked();

        m_AlphaIndicatorWhite.AddToClassList(ALPHA_INDICATOR_STYLE_NAME);
        m_AlphaIndicatorBlack.AddToClassList(ALPHA_INDICATOR_STYLE_NAME);

        // Sizes the white and black halves for the starting alpha before any ChangeColor call.
        SetAlphaIndicator(m_Color.a);
    }
    private void SetupSmallColorFieldInsideColorPicker()
    {
        m_Button.AddToClassList(COLOR_FIELD_BUTTON_IN_COLORPICKER_STYLE_NAME);
        // Dropping Unity's default button classes removes the built-in button look, so the
        // in-picker class alone styles the swatch.
        m_Button.RemoveFromClassList("unity-text-element");
        m_Button.RemoveFromClassList("unity-button");

        m_Root.AddToClassList(COLOR_FIELD_IN_COLORPICKER_STYLE_NAME);

        // Alpha indicator
        VisualElement alphaIndicatorElement = new VisualElement();
        alphaIndicatorElement.AddToClassList(ALPHA_INDICATOR_IN_COLORPICKER_ELEMENT_STYLE_NAME);
        m_Root.Add(alphaIndicatorElement);

        //Setup alpha indicator white
        m_AlphaIndicatorWhite = new Button();
        m_AlphaIndicatorWhite.style.backgroundColor = Color.white;
        alphaIndicatorElement.Add(m_AlphaIndicatorWhite);
        m_Button.RemoveFromClassList("unity-text-element");
        m_Button.RemoveFromClassList("unity-button");

        //Setup alpha indicator black
        m_AlphaIndicatorBlack = new Button();
        m_AlphaIndicatorBlack.style.backgroundColor = Color.black;
        alphaIndicatorElement.Add(m_AlphaIndicatorBlack);
        m_Button.RemoveFromClassList("unity-text-element");
        m_Button.RemoveFromClassList("unity-button");

        m_AlphaIndicatorWhite.AddToClassList(ALPHA_INDICATOR_IN_COLORPICKER_STYLE_NAME);
        m_AlphaIndicatorBlack.AddToClassList(ALPHA_INDICATOR_IN_COLORPICKER_STYLE_NAME);

        SetAlphaIndicator(m_Color.a, false);

        m_IsInColorPicker = true;
    }

    // UI Events
    private void OnColorFieldClicked()
    {
        // Show color picker
        m_ColorPickerController?.SetExternalColorField(this);
        // The field is handed to the controller before Show, so it is already set when the picker
        // opens with the current color.
        m_ColorPickerController?.Show(m_Color);
    }
    
    // UI Methods
    private void SetAlphaIndicator(float alpha, bool setBorderRadius = true)
    {
        // The halves share the width in proportion to alpha; for example, alpha 0.25 gives white
        // 0.25 and black 0.75, so white fills a quarter of the bar.
        m_AlphaIndicatorWhite.style.flexGrow = alpha;
        m_AlphaIndicatorBlack.style.flexGrow = 1f - alpha;

        // Exact 0 and 1 are special-cased; at 1 the black half is collapsed to zero width, and the
        // white half, now reaching the edge, gets the rounded bottom-right corner.
        if (alpha == 1f)
        {
            m_AlphaIndicatorBlack.style.width = 0f;
            m_AlphaIndicatorWhite.style.width = StyleKeyword.Auto;

            if (setBorderRadius)
            {
                m_AlphaIndicatorWhite.style.borderBottomRightRadius = 5f;
            }
        }
        else if (alpha == 0f)
        {
            // At exactly 0 only the white half is collapsed.
            m_AlphaIndicatorWhite.style.width = 0f;
        }
        else
        {
            // Partial values restore auto width on both halves, undoing a collapse left by an
            // earlier 0 or 1, and square the corner again.
            m_AlphaIndicatorWhite.style.width = StyleKeyword.Auto;
            m_AlphaIndicatorBlack.style.width = StyleKeyword.Auto;

            if (setBorderRadius)
            {
                m_AlphaIndicatorWhite.style.borderBottomRightRadius = 0f;
            }
        }
    }
}
