/*
 * A Text that, on each text change, resets its renderer alpha to the starting value and
 * cross-fades towards the configured alpha over the set duration, while showing and hiding the
 * parent BackgroundUpdater.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeText : Text
{
    [SerializeField]
    private float alpha;
    private float startAlpha;

    [SerializeField]
    private float duration;

    [SerializeField]
    private bool ignoreTimeScale;

    protected override void Start()
    {
        base.Start();

        startAlpha = color.a;
    }

    public override string text
    {
        get
        {
            return base.text;
        }

        set
        {
            var background = GetComponentInParent<BackgroundUpdater>();
            background.Show();

            // A zero-duration cross-fade snaps the alpha back at once, so each new text restarts
            // the fade from the start.
            this.CrossFadeAlpha(startAlpha, 0, ignoreTimeScale);
            base.text = value;
            CrossFadeAlpha(alpha, duration, ignoreTimeScale);

            background.Hide();
        }
    }
}
