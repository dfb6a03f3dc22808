using System.Collections.Generic;

namespace WorldBuilder.Core.Localization
{
    public interface ILocalizationSystem
    {
        /// <summary>
        /// The key's text with each named argument filled in; an unknown key gives the key.
        /// </summary>
        string Localize(string key, Dictionary<string, string> arguments = null);
    }
}
