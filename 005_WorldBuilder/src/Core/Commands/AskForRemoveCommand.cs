using System;
using WorldBuilder.Plugins;

namespace WorldBuilder.Core.Commands
{
    /// <summary>
    /// Asks whether to remove the named thing; Yes runs the remove action.
    /// </summary>
    public class AskForRemoveCommand : Command
    {
        #region Fields
        private readonly string m_Name;
        private readonly string m_Title;
        private readonly Action m_OnRemove;
        #endregion

        #region Constructors
        public AskForRemoveCommand(string name, string title, Action onRemove)
        {
            m_Name = name;
            m_Title = title;
            m_OnRemove = onRemove;
        }
        #endregion

        #region Methods - Public
        public override bool Do(IReferenceProvider referenceProvider)
        {
            referenceProvider.PopupSystem.ShowYesNoPopup(m_Title, $"Do you want to remove \"{m_Name}\"?", m_OnRemove);
            return true;
        }
        #endregion
    }
}
