/*
 * Keeps the open location in one static field and raises OnLocationChanged on each change, so
 * listeners can follow it.
 */
using System;

namespace WorldBuilder.Core
{
    /// <summary>
    /// Holds the location that is open in the current project.
    /// </summary>
    public static class LocationManager
    {
        #region Static Fields
        private static Location m_CurrentLocation;
        #endregion

        #region Static Events
        public static event Action<Location> OnLocationChanged;
        #endregion

        #region Static Properties
        public static Location CurrentLocation => m_CurrentLocation;
        #endregion

        #region Static Methods
        public static void ChangeCurrentLocation(Location location)
        {
            m_CurrentLocation = location;
            // Fires even when the same location is set again or null is passed, as
            // ExitProjectCommand does when it closes a project.
            OnLocationChanged?.Invoke(location);
        }
        #endregion
    }
}
