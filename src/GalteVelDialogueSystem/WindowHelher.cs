/*
 * Sets the visibility of the registered dialogue window of a type, logging an error and changing
 * nothing when the manager or that window is missing.
 */
using System;
using UnityEngine;

namespace GalteVelDialogueSystem
{
    /// <summary>
    /// Shows or hides the registered dialogue window of a type.
    /// </summary>
    public static class WindowHelher
    {
        public static void ChangeState(bool state, Type windowType)
        {
            DialogueWindowsManager manager = DialogueWindowsManager.Instance;
            // Unity's bool test on the manager also treats a destroyed instance as missing.
            DialogueWindow window = manager ? manager.GetDialogueWindow(windowType) : null;
            if (window == null)
            {
                Debug.LogError("No dialogue window of type " + windowType);
                return;
            }
            window.IsVisible = state;
        }
    }
}
