using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for objects that may not be able to run them themselves: on the owner while it
/// is active, otherwise on the task manager's own object, which lives across scenes.
/// </summary>
public class TaskManager : MonoBehaviour
{
    private static TaskManager instance;

    public static TaskManager Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("TaskManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TaskManager>();
            }
            return instance;
        }
    }

    public void StartUnityTask(MonoBehaviour owner, IEnumerator task)
    {
        if (owner != null && owner.isActiveAndEnabled)
        {
            owner.StartCoroutine(task);
        }
        else
        {
            StartCoroutine(task);
        }
    }
}
