using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WorldBuilder.Core;

namespace WorldBuilder.Signals
{
    /// <summary>
    /// The signals of the open location. They are kept in the location's data (LocationData.Signals),
    /// so they load and save with it; with no open location there are none.
    /// </summary>
    public class SignalsManager : MonoBehaviour
    {
        #region Static Properties
        public static SignalsManager Instance { get; private set; }
        #endregion

        #region Properties
        private List<SignalBase> Signals => LocationManager.CurrentLocation?.LocationData?.Signals ?? new List<SignalBase>();
        #endregion

        #region Methods - Public
        /// <summary>
        /// The signal with that id, or null.
        /// </summary>
        public SignalBase GetValueByGuid(Guid id)
        {
            return Signals.FirstOrDefault(signal => signal.Id == id);
        }

        /// <summary>
        /// A new list of the signals whose name contains the text, ignoring case; every signal for an
        /// empty text.
        /// </summary>
        public List<SignalBase> Search(string text)
        {
            if (string.IsNullOrEmpty(text))
                return Signals.ToList();
            return Signals.Where(signal => signal.Name != null && signal.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        public bool ValueNameExists(string name)
        {
            return Signals.Any(signal => signal.Name == name);
        }

        public void Add(SignalBase signal)
        {
            Signals.Add(signal);
        }

        public void Delete(SignalBase signal)
        {
            Signals.Remove(signal);
        }

        /// <summary>
        /// The signals whose type is one of the given flags.
        /// </summary>
        public IEnumerable<SignalBase> GetAllSignalsByTypes(SignalTypes types)
        {
            return Signals.Where(signal => (signal.SignalType & types) != 0).ToList();
        }
        #endregion

        #region Methods - Private
        private void Awake()
        {
            Instance = this;
        }
        #endregion
    }
}
