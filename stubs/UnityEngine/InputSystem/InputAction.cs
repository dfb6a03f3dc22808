// Stand-in for the engine's input system (host program, not rebuilt): button actions bound to a
// keyboard key, performed when the host reports that key pressed.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button
    }

    public sealed class InputAction : IDisposable
    {
        static readonly List<InputAction> s_Enabled = new List<InputAction>();
        readonly string m_Binding;

        public struct CallbackContext
        {
        }

        public event Action<CallbackContext> performed;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            m_Binding = binding;
        }

        public void Enable()
        {
            if (!s_Enabled.Contains(this))
                s_Enabled.Add(this);
        }

        public void Disable() => s_Enabled.Remove(this);

        public void Dispose() => Disable();

        /// <summary>The host's part: performs every enabled action bound to the keyboard key.</summary>
        public static void PressKey(string key)
        {
            foreach (InputAction action in s_Enabled.ToArray())
            {
                if (string.Equals(action.m_Binding, "<Keyboard>/" + key, StringComparison.OrdinalIgnoreCase))
                    action.performed?.Invoke(new CallbackContext());
            }
        }
    }
}
