using UnityEngine;

namespace WorldBuilder.Core
{
    /// <summary>
    /// Ends the builder.
    /// </summary>
    public static class ApplicationQuitHandler
    {
        public static void Handle()
        {
            Application.Quit();
        }
    }
}
