/*
 * Shows a panel of buttons, one for each open and visible GlobalMapEntryPoint in the scene, that
 * send the map character walking to that point. The list is rebuilt whenever GlobalMapEntryPoint
 * raises its rebuild event while the panel is enabled. Every frame the panel hides itself during
 * level loading or while the player is dead.
 */
using UnityEngine;
using UnityEngine.UI;

public class FastLocationButtonsPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject buttonPrefab;
    [SerializeField]
    private RectTransform contentPanel;
    [SerializeField]
    private float buttonHeight;

    /// <summary>
    /// The CanvasGroup is fetched on first use and cached.
    /// </summary>
    private CanvasGroup group;
    private CanvasGroup Group
    {
        get
        {
            if (group == null)
            {
                group = GetComponent<CanvasGroup>();
            }
            return group;
        }
    }

    private void OnEnable()
    {
        GlobalMapEntryPoint.OnRebuildOpenLocationsList.AddListener(RebuildLocationsList);
    }

    private void OnDisable()
    {
        GlobalMapEntryPoint.OnRebuildOpenLocationsList.RemoveListener(RebuildLocationsList);
    }

    private void RebuildLocationsList()
    {
        UpdateLocationsList(FindObjectsOfType<GlobalMapEntryPoint>());
    }

    private void OnSplashScreenStateChanged(bool state)
    {
        SetVisibilityState(!state);
    }

    private void UpdateVisibility()
    {
        SetVisibilityState(!SceneLoadManager.Instance.LevelLoading && !Singleton<Player>.Instance.FPPlayer.Dead.Active);
    }

    private void SetVisibilityState(bool state)
    {
        Group.alpha = (state ? 1 : 0);

        Group.interactable = state;
        Group.blocksRaycasts = state;
    }

    private void UpdateLocationsList(GlobalMapEntryPoint[] entries)
    {
        // Destroy is deferred to the end of the frame, so the child count and indices stay stable
        // while this loop runs.
        for (int i = 0; i < contentPanel.childCount; i++)
        {
            Destroy(contentPanel.GetChild(i).gameObject);
        }

        int realCount = 0;
        for (int i = 0; i < entries.Length; i++)
        {
            if (entries[i].IsVisible && entries[i].IsOpen)
            {
                realCount++;

                var newButton = Instantiate(buttonPrefab, transform.position, transform.rotation);
                
                var scale = newButton.transform.localScale;
                
                // The scale is captured before SetParent and put back afterwards, because
                // reparenting keeps the world scale and would otherwise change the prefab's local
                // scale.
                newButton.transform.SetParent(contentPanel);

                newButton.transform.localScale = scale;
                
                newButton.GetComponentInChildren<FastLocationButton>().Init(entries[i]);

                // Copied into a local so each button's closure holds its own destination.
                var location = entries[i].DestianationPoint.position;
                
                newButton.GetComponentInChildren<Button>().onClick.AddListener(() =>
                {
                    GoToLocation(location);
                });
            }
        }

        // The content height follows the number of buttons made; for example, 3 buttons at a
        // buttonHeight of 40 give 120.
        contentPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, realCount * buttonHeight);
        GetComponentInChildren<VerticalLayoutGroup>().SetLayoutVertical();
    }

    private void Update()
    {
        UpdateVisibility();
    }

    private void GoToLocation(Vector3 location)
    {
        // Moves the first GlobalMapCharacter found by giving its NavMeshAgent a new destination.
        FindObjectOfType<GlobalMapCharacter>().GetComponent<UnityEngine.AI.NavMeshAgent>().destination = location;
    }
}
