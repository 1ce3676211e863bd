using System.Collections;
using UnityEngine;

public static class TaskExtention
{
    /// <summary>
    /// Starts the coroutine as a task of the owner through TaskManager.
    /// </summary>
    public static void StartTask(this MonoBehaviour owner, IEnumerator task)
    {
        TaskManager.Instance.StartUnityTask(owner, task);
    }
}
