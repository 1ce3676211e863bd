using UnityEngine;

namespace GalteVel
{
    /// <summary>
    /// The screen fade: a canvas group whose alpha is the fade level. The level is set at once or
    /// moves toward a target at a fixed speed each frame.
    /// </summary>
    public class FadeController : MonoBehaviour
    {
        [SerializeField]
        CanvasGroup canvasGroup;

        [SerializeField]
        float speed = 1;

        float fadeLevel;
        float targetFadeLevel;

        public float FadeLevel
        {
            set
            {
                fadeLevel = value;
                targetFadeLevel = value;
                Apply();
            }
        }

        public float TargetFadeLevel
        {
            set
            {
                targetFadeLevel = value;
            }
        }

        void Update()
        {
            if (fadeLevel != targetFadeLevel)
            {
                float step = speed * Time.deltaTime;
                fadeLevel += Mathf.Clamp(targetFadeLevel - fadeLevel, -step, step);
                Apply();
            }
        }

        void Apply()
        {
            if (canvasGroup != null)
            {
                canvasGroup.alpha = fadeLevel;
                // A dark screen also stops touches from reaching what is behind it.
                canvasGroup.blocksRaycasts = fadeLevel > 0;
            }
        }
    }
}
