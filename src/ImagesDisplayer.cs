/*
 * Drives a canvas that shows a sequence of images and captions with background music. ShowImage
 * and SetText run coroutines that swap content at the midpoint of a timed transition, which lets
 * the fader gradient or the text alpha curve cover the change. StartPlaying fades the current clip
 * out before starting the next one. Enable and Disable toggle the canvas, and Disable also clears
 * the content. A position set with SetPosition is applied at each later text swap, and Skip only
 * raises OnSkipPushed for listeners.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class ImagesDisplayer : MonoBehaviour
{
    /// <summary>
    /// Sampled from 0 to 1 over transitionTime to colour the fader during image changes.
    /// </summary>
    [SerializeField]
    private Gradient transitionColor = new Gradient();
    [SerializeField]
    private float transitionTime = 0.5f;
    [SerializeField]
    private float textTransitionTime = 0.5f;
    [SerializeField]
    private AnimationCurve textTransition;

    [SerializeField]
    private float sourceVolumeFallSpeed = 2.0f;

    /// <summary>
    /// Null keeps the text layout. Once set, it stays and is reapplied on every SetText.
    /// </summary>
    private Rect? positionToBeSet = null;

    public event Action OnSkipPushed;


    public static ImagesDisplayer Displayer
    {
        get
        {
            if(displayer == null)
            {
                displayer = FindObjectOfType<ImagesDisplayer>();
            }

            return displayer;
        }
    }

    private static ImagesDisplayer displayer = null;

    [SerializeField]
    private Image image = null;

    [SerializeField]
    private Image fader = null;

    [SerializeField]
    private Text text = null;

    [SerializeField]
    private AudioSource source = null;

    /// <summary>
    /// Keeps a single volume fade running, so two fades never fight over the source volume.
    /// </summary>
    private Coroutine changeSoundCoroutine = null;

    private Canvas canvas = null;

    private void Awake()
    {
        canvas = GetComponent<Canvas>();

        // The canvas starts hidden and empty until Enable is called.
        Disable();
    }

    public void Skip()
    {
        if(OnSkipPushed != null)
        {
            OnSkipPushed();
        }
    }

    private void ShowTransitionSequence(Action onCenter)
    {
        StartCoroutine(DoShowTransitionSequence(onCenter));
    }

    public void StartPlaying(AudioClip clip)
    {
        if (changeSoundCoroutine != null)
        {
            StopCoroutine(changeSoundCoroutine);
        }
        changeSoundCoroutine = StartCoroutine(DoStartPlaying(clip));
    }

    /// <summary>
    /// Lerping by deltaTime times the fall speed shrinks the volume geometrically. At 0.02 s per
    /// frame and speed 2, each frame keeps 96%, so a volume of 1 drops below 0.05 after about 74
    /// frames. With no clip loaded, the new clip starts immediately.
    /// </summary>
    private IEnumerator DoStartPlaying(AudioClip clip)
    {
        if (source.clip != null)
        {
            while (source.volume > 0.05f)
            {
                source.volume = Mathf.Lerp(source.volume, 0.00f, Time.deltaTime * sourceVolumeFallSpeed);
                yield return null;
            }
            source.volume = 0f;
        }

        source.Stop();

        source.volume = 1f;
        source.clip = clip;
        source.Play();
    }

    /// <summary>
    /// The callback fires on the first frame whose progress exceeds 0.5. With transitionTime 0.5
    /// and 0.1 s frames, progress runs 0, 0.2, 0.4, 0.6, so it fires on the fourth frame. The check
    /// after the loop guarantees it runs exactly once, even for very short transitions.
    /// </summary>
    private IEnumerator DoShowTransitionSequence(Action oncrossingCenter)
    {
        bool nofified = false;

        float timePast = 0.0f;

        while (timePast < transitionTime)
        {
            float evalDuration = timePast / transitionTime;
            if (evalDuration > 0.5f && !nofified)
            {
                nofified = true;
                oncrossingCenter();
            }

            timePast += Time.deltaTime;

            fader.color = transitionColor.Evaluate(evalDuration);

            yield return null;
        }

        if (!nofified)
        {
            oncrossingCenter();
        }

        fader.color = transitionColor.Evaluate(1);
    }

    /// <summary>
    /// Same midpoint scheme over transitionTime, but it animates only the text's alpha through
    /// textTransition.
    /// </summary>
    private IEnumerator DoFadeText(Action oncrossingCenter)
    {
        bool nofified = false;

        float timePast = 0.0f;

        while (timePast < transitionTime)
        {
            float evalDuration = timePast / transitionTime;
            if (evalDuration > 0.5f && !nofified)
            {
                nofified = true;
                oncrossingCenter();
            }

            timePast += Time.deltaTime;

            var color = text.color;
            color.a = textTransition.Evaluate(evalDuration);
            text.color = color;

            yield return null;
        }

        if (!nofified)
        {
            oncrossingCenter();
        }

        var endloop = text.color;
        endloop.a = textTransition.Evaluate(1);
        text.color = endloop;
    }

    public void SetPosition(Rect position)
    {
        this.positionToBeSet = position;
    }

    public void Enable()
    {
        canvas.enabled = true;
    }

    /// <summary>
    /// The first image appears with no transition, and the fader jumps straight to the gradient's
    /// end colour.
    /// </summary>
    public void ShowImage(Sprite imageToSet)
    {
        if(image.sprite == null)
        {
            image.sprite = imageToSet;
            fader.color = transitionColor.Evaluate(1);
        }
        else
        {
            ShowTransitionSequence(() =>
            {
                image.sprite = imageToSet;
            });
        }
    }

    /// <summary>
    /// Resizing, repositioning and the new string all take effect in the midpoint callback.
    /// </summary>
    public void SetText(string textToSet)
    {
        StartCoroutine(DoFadeText(() =>
        {
            if (positionToBeSet.HasValue)
            {
                text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, positionToBeSet.Value.width);
                text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, positionToBeSet.Value.height);
                text.rectTransform.anchoredPosition = positionToBeSet.Value.position;
            }
            text.text = textToSet;
        }));
    }

    /// <summary>
    /// Keeps the current alpha, so a running text fade is not disturbed.
    /// </summary>
    public void SetTextColor(Color color)
    {
        color.a = text.color.a;
        text.color = color;
    }

    /// <summary>
    /// Clearing the sprite makes the next ShowImage skip the transition. UnloadUnusedAssets then
    /// releases assets that are no longer referenced.
    /// </summary>
    public void Disable()
    {
        canvas.enabled = false;

        image.sprite = null;
        text.text = string.Empty;

        Resources.UnloadUnusedAssets();
    }
}
