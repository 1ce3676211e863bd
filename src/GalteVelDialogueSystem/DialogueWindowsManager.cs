using System;
using System.Collections.Generic;
using UnityEngine;
using GalteVelReflectionUtility;

namespace GalteVelDialogueSystem
{
    /// <summary>
    /// Knows the dialogue windows of the scene (each registers itself while enabled), finds them by
    /// type and shows statements in them through their methods marked ShowStatementMethod.
    /// </summary>
    public class DialogueWindowsManager : Singleton<DialogueWindowsManager>
    {
        private readonly List<DialogueWindow> windows = new List<DialogueWindow>();

        public void RegisterDialogueWindow(DialogueWindow window)
        {
            if (!windows.Contains(window))
            {
                windows.Add(window);
            }
        }

        public void UnregisterWindow(DialogueWindow window)
        {
            windows.Remove(window);
        }

        /// <summary>
        /// The first registered window of the type or of a type derived from it, or null.
        /// </summary>
        public DialogueWindow GetDialogueWindow(Type type)
        {
            windows.RemoveAll(x => x == null);
            return type == null ? null : windows.Find(x => type.IsInstanceOfType(x));
        }

        public T GetDialogueWindow<T>() where T : DialogueWindow
        {
            return GetDialogueWindow(typeof(T)) as T;
        }

        /// <summary>
        /// Calls the window's first ShowStatementMethod that takes the statement, or the author and
        /// the statement when an author is given.
        /// </summary>
        public void ShowStatement(DialogueStatement author, DialogueStatement statement, DialogueWindow window)
        {
            if (window == null || statement == null)
            {
                Debug.LogError("No window or statement to show");
                return;
            }
            object[] parameters = author == null ? new object[] { statement } : new object[] { author, statement };
            TypeDescriptor type = ReflectionUtility.GetDescriptor(window.GetType());
            for (int i = 0; i < type.MethodsInfo.MethodsCount; i++)
            {
                MethodDescriptor method = type.MethodsInfo.GetMethodDescriptor(i);
                if (!method.AttributesInfo.HasAttribute<ShowStatementMethodAttribute>(true) || method.ParametersCount != parameters.Length)
                {
                    continue;
                }
                bool matches = true;
                for (int j = 0; j < parameters.Length; j++)
                {
                    matches &= method.GetParameterInfo(j).ParameterType.IsAssignableFrom(parameters[j].GetType());
                }
                if (matches)
                {
                    method.Info.Invoke(window, parameters);
                    return;
                }
            }
            Debug.LogError("No matching display method for statement of type " + statement.GetType().Name + " in window of type " + window.GetType().Name);
        }
    }
}
