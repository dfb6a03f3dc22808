using System;
using UnityEngine;

namespace WorldBuilder.Core.Wizards
{
    /// <summary>
    /// Runs the wizards a project names to run when it opens. The builder defines no wizard, so a
    /// named one is reported as missing and skipped.
    /// </summary>
    public class WizzardRunner : MonoBehaviour
    {
        public void RunWizards(string[] wizards, Action onCancelled)
        {
            foreach (string wizard in wizards)
            {
                Debug.LogWarning($"No wizard named \"{wizard}\" exists.");
            }
        }
    }
}
