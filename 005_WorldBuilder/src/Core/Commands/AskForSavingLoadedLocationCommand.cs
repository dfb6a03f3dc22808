using System;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.Serialization;

namespace WorldBuilder.Core.Commands
{
    /// <summary>
    /// Asks whether to save the loaded location; Yes saves it into its zip. Either answer then runs
    /// the continuation, which also runs at once when no location is loaded.
    /// </summary>
    public class AskForSavingLoadedLocationCommand : Command
    {
        #region Fields
        private readonly Action m_Continuation;
        #endregion

        #region Constructors
        public AskForSavingLoadedLocationCommand(Action continuation)
        {
            m_Continuation = continuation;
        }
        #endregion

        #region Methods - Public
        public override bool Do(IReferenceProvider referenceProvider)
        {
            Location location = (Location)referenceProvider.LoadedLocation;
            if (location == null)
            {
                m_Continuation?.Invoke();
                return true;
            }

            referenceProvider.PopupSystem.ShowYesNoPopup("Save location",
                $"Do you want to save the location \"{location.Name}\" first?",
                () =>
                {
                    LocationSerializer.SaveLocation(location);
                    m_Continuation?.Invoke();
                },
                () => m_Continuation?.Invoke());
            return true;
        }
        #endregion
    }
}
