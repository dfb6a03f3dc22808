using UnityEngine;

namespace WorldBuilder.Plugins.UI
{
    public interface IIconProvider
    {
        /// <summary>
        /// The icon of that name; the same name gives the same texture.
        /// </summary>
        Texture2D GetIconByName(string iconName);
    }
}
