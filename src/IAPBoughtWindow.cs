/*
 * Plays the reveal animation for granted purchase contents. ShowAll clones a hidden template panel
 * for each entry and offsets each clone's timeline so they appear one after another. ShowRandom
 * instead flicks a single panel through a shuffled copy of the entries and lands on the chosen
 * result. Both paths end in UpdateState, which sizes the background, waits, fires the serialized
 * events in order, destroys the clones, stops both directors and then calls onCompleted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using Utils.Extensions;

public class IAPBoughtWindow : MonoBehaviour
{
    [SerializeField]
    private float itemsDelay = 3;
    [SerializeField]
    private float delayBetweenItems = 0.5f;

    /// <summary>
    /// Found in Awake as the first IAPSItemPanel child, inactive ones included; it is only ever
    /// cloned, never shown itself.
    /// </summary>
    private GameObject template;
    [SerializeField]
    private RectTransform panelBackground;
    [SerializeField]
    private UnityEvent start;
    [SerializeField]
    private UnityEvent startRolling;
    [SerializeField]
    private UnityEvent onRoll;
    [SerializeField]
    private UnityEvent stopRolling;
    [SerializeField]
    private UnityEvent finishRolling;
    [SerializeField]
    private UnityEvent beforeClosePause;
    [SerializeField]
    private UnityEvent onClose;
    [SerializeField]
    private IAPSItemPanel panel;

    /// <summary>
    /// Set by ShowRandom and shown on the panel once rolling stops.
    /// </summary>
    private IAPHandler.IAPInfo selected;

    private void Awake()
    {
        template = GetComponentInChildren<IAPSItemPanel>(true).gameObject;
    }

    private List<IAPSItemPanel> CreatePanels(List<IAPHandler.IAPInfo> infos)
    {
        var panels = new List<IAPSItemPanel>();

        float delay = itemsDelay;
        foreach (var info in infos)
        {
            var instance = Instantiate(template, template.transform.parent);
            instance.SetActive(true);
            var director = instance.GetComponent<PlayableDirector>();
            // A negative initial time delays each clone's timeline. With the defaults 3 and 0.5,
            // the first clone starts at -3, the second at -3.5 and the third at -4.
            director.initialTime = -delay;
            delay += delayBetweenItems;
            // Stop then Play restarts the director from the initialTime just set.
            director.Stop();
            director.Play();
            var panel = instance.GetComponent<IAPSItemPanel>();
            panel.Init(info);
            panels.Add(panel);
        }

        return panels;
    }

    public void ShowRandom(IAPHandler.IAPInfo result, List<IAPHandler.IAPInfo> infos, System.Action onCompleted = null)
    {
        selected = result;
        GetComponent<PlayableDirector>().Play();
        // Random mode creates no clones, so the empty list leaves nothing to destroy at the end.
        var panels = new List<IAPSItemPanel>();
        StartCoroutine(UpdateState(true, infos, panels, onCompleted));
    }

    public void ShowAll(List<IAPHandler.IAPInfo> infos, System.Action onCompleted = null)
    {
        GetComponent<PlayableDirector>().Play();
        var panels = CreatePanels(infos);
        StartCoroutine(UpdateState(false, infos, panels, onCompleted));
    }

    private IEnumerator UpdateState(bool showRandom, List<IAPHandler.IAPInfo> items,  List<IAPSItemPanel> panels, System.Action onCompleted = null)
    {
        if (showRandom)
        {
            panelBackground.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 550);
        }
        else
        {

            // For 7 entries: ceil(7/3) = 3 per row, and the width is 3 * 200 + 2 * 5 = 610.
            int itemsPerRow = Mathf.CeilToInt(items.Count / 3f);
            float RowWidth = itemsPerRow * 200;

            int delta = itemsPerRow - 1;
            RowWidth += delta * 5;

            panelBackground.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, RowWidth);
        }
        var director = panel.GetComponent<PlayableDirector>();
        if (!showRandom)
            yield return new WaitForSecondsRealtime(itemsDelay + items.Count * delayBetweenItems);
        if (showRandom)
        {
            yield return new WaitForSeconds(0.5f);
            director.Play();
            startRolling.Invoke();
            var pause = new WaitForSeconds(0.1f);

            // Shuffles a copy, so the caller's list keeps its order.
            var itemsShuffled = new List<IAPHandler.IAPInfo>(items);
            itemsShuffled.Shuffle();
            foreach (var item in itemsShuffled)
            {
                panel.Init(item);
                onRoll.Invoke();
                yield return pause; 
            }

            stopRolling.Invoke();
            panel.Init(selected);
            yield return new WaitForSecondsRealtime(2);
        }
        
        beforeClosePause.Invoke();
        yield return new WaitForSecondsRealtime(2);
        onClose.Invoke();
        foreach (var p in panels)
            Destroy(p.gameObject);
        director.Stop();
        GetComponent<PlayableDirector>().Stop();
        onCompleted?.Invoke();
    }

}
