using System;

namespace WorldBuilder.Core
{
    /// <summary>
    /// Holds the location that is open in the current project.
    /// </summary>
    public static class LocationManager
    {
        #region Static Fields
        private static Location s_CurrentLocation;
        #endregion

        #region Static Events
        public static event Action<Location> OnLocationChanged;
        #endregion

        #region Static Properties
        public static Location CurrentLocation => s_CurrentLocation;
        #endregion

        #region Static Methods
        public static void ChangeCurrentLocation(Location location)
        {
            s_CurrentLocation = location;
            OnLocationChanged?.Invoke(location);
        }
        #endregion
    }
}
