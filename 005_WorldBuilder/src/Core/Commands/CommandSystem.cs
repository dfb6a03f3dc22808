/*
 * Runs editor commands and keeps one stack for undo and one for redo. Every command is dropped
 * while no project is loaded, and while test mode runs only ToggleTestModeCommand gets through.
 * Plain commands simply run. Undoable ones are merged into the top aggregate command when
 * possible; otherwise they run, are pushed, and clear the redo stack. Undo and redo move a command
 * between the stacks only when its Undo or Do succeeds, and on failure put it back and show an
 * error popup.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using WorldBuilder.Plugins;
using WorldBuilder.UI;

namespace WorldBuilder.Core.Commands
{
    public class CommandSystem : CommandSystemBase
    {
        #region Public Properties

        public bool CanUndo => m_Commands.Count > 0 && IsProjectLoaded;
        public bool CanRedo => m_UpperCommands.Count > 0 && IsProjectLoaded;

        #endregion Public Properties

        #region Private Properties

        private bool IsProjectLoaded => ProjectManager.IsProjectLoaded;
        private bool IsTestModeRunning => m_TestModeManager.IsTestModeActive;

        #endregion Private Properties

        #region Public Static Methods

        /// <summary>
        /// The static entry points cast the shared Instance to this class.
        /// </summary>
        public static void Undo()
        {
            ((CommandSystem)CommandSystem.Instance).ExecuteUndo();
        }

        public static void Redo()
        {
            ((CommandSystem)CommandSystem.Instance).ExecuteRedo();
        }

        #endregion Public Static Methods

        #region Public Methods

        public void ExecuteCommand(Type commandType)
        {
            // A type that is not a Command gives null through the as cast, and the overload below
            // ignores null.
            var command = Activator.CreateInstance(commandType) as Command;
            ExecuteCommand(command);
        }

        public void ExecuteCommand(string commandClassName)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var command = Activator.CreateInstance(assembly.GetType(commandClassName)) as Command;
            ExecuteCommand(command);
        }

        public override void ExecuteCommand(Command command)
        {
            if (command == null)
                return;

            if (!IsProjectLoaded)
                return;

            if (IsTestModeRunning && !(command is ToggleTestModeCommand))
                return;

            // Command gets executed always
            if (command is not UndoableCommand undoCommand)
            {
                command.Do(m_ReferenceProvider);
                return;
            }

            // If Command is undoable put it on the stack
            if (command is AggregateCommand aggregateCommand)
            {
                // Check if we can combine it with the top command on the stack
                var lastCommand = m_Commands.Count > 0 ? m_Commands.Peek() as AggregateCommand : null;
                if (lastCommand != null && lastCommand.GetType() == command.GetType() &&
                    !lastCommand.IsComplete &&
                    lastCommand.TryCombine(m_ReferenceProvider, aggregateCommand))
                {
                    // We combined it just return don't execute a new command
                    return;
                }
            }

            // If we cant combine with the last one, mark it as completed if it is an aggregate command
            var topCommand = m_Commands.Count > 0 ? m_Commands.Peek() as AggregateCommand : null;
            // This happens before Do, so the previous aggregate is sealed even if the new command
            // then fails, and later commands of its type start a new undo step.
            if (topCommand != null)
                topCommand.MarkAsCompleted();

            if (undoCommand.Do(m_ReferenceProvider))
            {
                m_Commands.Push(undoCommand);
                // Any new action empties the redo stack, so commands that were undone can no
                // longer be redone.
                m_UpperCommands.Clear();
            }
            else
            {
                m_PopupSystem.ShowErrorPopup($"Failed to execute command: {undoCommand.GetType().Name}");
            }
        }

        public void ExecuteUndo()
        {
            if (!CanUndo)
                return;

            // The command is popped first and pushed back on failure, so a failed undo leaves both
            // stacks as they were; redo works the same way in mirror.
            var topCommand = m_Commands.Pop();
            if (topCommand.Undo(m_ReferenceProvider))
            {
                m_UpperCommands.Push(topCommand);
            }
            else
            {
                m_Commands.Push(topCommand);
                m_PopupSystem.ShowErrorPopup($"Failed to execute undo: {topCommand.GetType().Name}");
            }
        }

        public void ExecuteRedo()
        {
            if (!CanRedo)
                return;

            var topCommand = m_UpperCommands.Pop();
            if (topCommand.Do(m_ReferenceProvider))
            {
                m_Commands.Push(topCommand);
            }
            else
            {
                m_UpperCommands.Push(topCommand);
                m_PopupSystem.ShowErrorPopup($"Failed to execute redo: {topCommand.GetType().Name}");
            }
        }

        #endregion Public Methods

        #region Private Fields

        /// <summary>
        /// m_Commands holds commands that have been done, most recent on top. m_UpperCommands holds
        /// undone commands that are available for redo.
        /// </summary>
        private Stack<UndoableCommand> m_Commands = new Stack<UndoableCommand>();
        private Stack<UndoableCommand> m_UpperCommands = new Stack<UndoableCommand>();

        [UnityEngine.SerializeField]
        private PopupSystem m_PopupSystem;
        [UnityEngine.SerializeField]
        private TestModeManager m_TestModeManager;
        [UnityEngine.SerializeField]
        private ReferenceProvider m_ReferenceProvider;

        #endregion Private Fields
    }
}
