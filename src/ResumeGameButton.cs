/*
 * Makes the attached button call the event manager's restart-game action when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ResumeGameButton : MonoBehaviour
{
    #region LIFECYCLE

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(EventManager.Instance.RestartGame);
    }
    #endregion
}
