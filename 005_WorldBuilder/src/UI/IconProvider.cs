using System.Collections.Generic;
using UnityEngine;
using WorldBuilder.Plugins.UI;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Hands out the builder's icons by name. The icon art is missing, so each icon is a blank
    /// placeholder texture named after the icon, made on its first request and kept.
    /// </summary>
    public class IconProvider : MonoBehaviour, IIconProvider
    {
        #region Const Fields
        private const int PLACEHOLDER_SIZE = 32;
        #endregion

        #region Fields
        private readonly Dictionary<string, Texture2D> m_Icons = new Dictionary<string, Texture2D>();
        private readonly Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();
        #endregion

        #region Methods - Public
        public Texture2D GetIconByName(string iconName)
        {
            if (!m_Icons.TryGetValue(iconName, out Texture2D icon))
            {
                icon = new Texture2D(PLACEHOLDER_SIZE, PLACEHOLDER_SIZE);
                icon.name = iconName;
                m_Icons[iconName] = icon;
            }
            return icon;
        }

        /// <summary>
        /// The whole icon texture as a sprite, pivot in the middle.
        /// </summary>
        public Sprite GetIconSpriteByName(string iconName)
        {
            if (!m_Sprites.TryGetValue(iconName, out Sprite sprite))
            {
                Texture2D icon = GetIconByName(iconName);
                sprite = Sprite.Create(icon, new Rect(0f, 0f, icon.width, icon.height), new Vector2(0.5f, 0.5f));
                m_Sprites[iconName] = sprite;
            }
            return sprite;
        }
        #endregion
    }
}
