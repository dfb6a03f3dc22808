using UnityEngine;

namespace WorldBuilder.Plugins.UI
{
    public interface IIconProvider
    {
        Texture2D GetIconByName(string name);
    }
}
