using System;
using WorldBuilder.Plugins;

namespace WorldBuilder.Core.Commands
{
    /// <summary>
    /// Asks whether to remove the named item; Yes runs the removal, No leaves everything as it is.
    /// </summary>
    public class AskForRemoveCommand : Command
    {
        #region Fields
        private readonly string m_ItemName;
        private readonly string m_Title;
        private readonly Action m_OnConfirmed;
        #endregion

        #region Constructors
        public AskForRemoveCommand(string itemName, string title, Action onConfirmed)
        {
            m_ItemName = itemName;
            m_Title = title;
            m_OnConfirmed = onConfirmed;
        }
        #endregion

        #region Methods - Public
        public override bool Do(IReferenceProvider referenceProvider)
        {
            referenceProvider.PopupSystem.ShowYesNoPopup(m_Title, $"Do you want to remove \"{m_ItemName}\"?", m_OnConfirmed);
            return true;
        }
        #endregion
    }
}
