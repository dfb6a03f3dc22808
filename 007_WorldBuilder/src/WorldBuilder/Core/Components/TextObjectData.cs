using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using WorldBuilder.AssetManagment;
using WorldBuilder.Data;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// A text shown on a screen: typed in, or the text under a key of a text asset, with its font
    /// style, size, colour, alignment, margins (x left, y top, z right, w bottom) and an optional
    /// background.
    /// </summary>
    public class TextObjectData : ScreenData
    {
        #region Fields
        [JsonProperty]
        private string m_Text = "";

        [JsonProperty]
        private bool m_UseTextAsset;

        [JsonProperty]
        private string m_TextAssetGuid = "";

        [JsonProperty]
        private string m_TextKey = "";

        [JsonProperty]
        private bool m_BackgroundEnable;

        [JsonProperty]
        private Color m_BackgroundColor = Color.black;

        [JsonProperty]
        private bool m_Bold;

        [JsonProperty]
        private bool m_Italic;

        [JsonProperty]
        private bool m_Underline;

        [JsonProperty]
        private bool m_Strikethrough;

        [JsonProperty]
        private float m_FontSize = 36f;

        [JsonProperty]
        private Color m_TextColor = Color.white;

        [JsonProperty]
        private HorizontalAlignmentOptions m_HorizontalAlignment = HorizontalAlignmentOptions.Left;

        [JsonProperty]
        private VerticalAlignmentOptions m_VerticalAlignment = VerticalAlignmentOptions.Top;

        [JsonProperty]
        private Vector4 m_Margin;

        /// <summary>
        /// The loaded texts of the chosen text asset.
        /// </summary>
        private TextData m_TextData;
        #endregion

        #region Properties
        public string Text => m_Text;
        public bool UseTextAsset => m_UseTextAsset;
        public string TextAssetGuid => m_TextAssetGuid;
        public string TextKey => m_TextKey;
        public TextData TextData => m_TextData;
        public bool BackgroundEnable => m_BackgroundEnable;
        public Color BackgroundColor => m_BackgroundColor;
        public bool Bold => m_Bold;
        public bool Italic => m_Italic;
        public bool Underline => m_Underline;
        public bool Strikethrough => m_Strikethrough;
        public float FontSize => m_FontSize;
        public Color TextColor => m_TextColor;
        public HorizontalAlignmentOptions HorizontalAlignment => m_HorizontalAlignment;
        public VerticalAlignmentOptions VerticalAlignment => m_VerticalAlignment;
        public Vector4 Margin => m_Margin;
        #endregion

        #region Methods - Public
        public void ChangeText(string text)
        {
            m_Text = text;
        }

        /// <summary>
        /// Sets the typed text, as ChangeText does; used when a text annotation asset is applied.
        /// </summary>
        public void SetText(string text)
        {
            m_Text = text;
        }

        public void SetUseAsset(bool useTextAsset)
        {
            m_UseTextAsset = useTextAsset;
        }

        /// <summary>
        /// Chooses the text asset and reads its loaded text: a .json file gives its texts under
        /// their keys, a plain text file none. Without a loaded text there is no TextData.
        /// </summary>
        public void SetAsset(Guid textAssetId)
        {
            m_TextAssetGuid = textAssetId.ToString();
            Asset asset = AssetDatabase.Instance.Search(textAssetId);
            object loadedText = asset?.GetObject();
            string text = loadedText is TextAsset textAsset ? textAsset.text : loadedText as string;
            m_TextData = text == null ? null : new TextData();
            if (text != null && Path.GetExtension(asset.Url).ToLowerInvariant() == ".json")
            {
                foreach (var entry in JsonConvert.DeserializeObject<Dictionary<string, string>>(text))
                    m_TextData.TextLibrary.Add(entry.Key, entry.Value);
            }
        }

        /// <summary>
        /// Chooses the key of the asset's text to show.
        /// </summary>
        public void SetAssetText(string textKey)
        {
            m_TextKey = textKey;
        }

        /// <summary>
        /// Chooses the first key of the loaded texts, or none when there are none.
        /// </summary>
        public void SetDefaultAssetText()
        {
            m_TextKey = m_TextData?.TextLibrary.Keys.FirstOrDefault() ?? "";
        }

        public void ChangeBackgroundVisibility(bool backgroundEnable)
        {
            m_BackgroundEnable = backgroundEnable;
        }

        public void ChangeBackgroundColor(Color color)
        {
            m_BackgroundColor = color;
        }

        public void ChangeTextFontStyleBold(bool bold)
        {
            m_Bold = bold;
        }

        public void ChangeTextFontStyleItalic(bool italic)
        {
            m_Italic = italic;
        }

        public void ChangeTextFontStyleUnderline(bool underline)
        {
            m_Underline = underline;
        }

        public void ChangeTextFontStyleStrikethrough(bool strikethrough)
        {
            m_Strikethrough = strikethrough;
        }

        public void ChangeFontSize(float fontSize)
        {
            m_FontSize = fontSize;
        }

        public void ChangeTextColor(Color color)
        {
            m_TextColor = color;
        }

        public void ChangeAlignmentHorizontal(HorizontalAlignmentOptions horizontalAlignment)
        {
            m_HorizontalAlignment = horizontalAlignment;
        }

        public void ChangeAlignmentVertical(VerticalAlignmentOptions verticalAlignment)
        {
            m_VerticalAlignment = verticalAlignment;
        }

        public void ChangeTextMargin(Vector4 margin)
        {
            m_Margin = margin;
        }
        #endregion
    }
}
