/*
 * Shows a detector reading as text. OnItemCreated subscribes to the child ZoneDetectors of the
 * listened damage type, and their level events store the latest value. A coroutine started on
 * enable then eases the shown number toward that value each frame and adds a random jitter.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DetectorText : MonoBehaviour, IOnSpecialItemCreateHandler
{
    [Range(0f, 1f), SerializeField]
    private float randomnessChance = 0.8f;
    [SerializeField]
    private float fluctuation = 5f;
    [SerializeField]
    private float valueChangeSpeed = 10f;
    [SerializeField]
    private DamageInfo.DamageType listeningType = DamageInfo.DamageType.Radiation;

    private ZoneDetector currentDetector;
    private float currentValue = 0f;
    private float currentRandom;
    private float displayValue;
    private Text text;

    public Text Text
    {
        get
        {
            if (text == null)
            {
                text = GetComponent<Text>();
            }

            return text;
        }
    }

    void OnEnable()
    {
        // Only the target is reset here, so displayValue keeps its old value and eases down from
        // it. Unity stops the coroutine on disable, so each enable runs one loop.
        currentValue = 0f;
        StartCoroutine(UpdateText());
    }

    private void OnDestroy()
    {
        if (currentDetector == null)
        {
            return;
        }

        // Only the last matching detector is kept in currentDetector, and only its listener is
        // removed here.
        currentDetector.OnLevelChanged.RemoveListener(OnValueChanged);
    }

    public void OnItemCreated(SpecialItemHolder holder)
    {
        var detectors = holder.CurrentItem.GetComponentsInChildren<ZoneDetector>();

        for (int i = 0; i < detectors.Length; i++)
        {
            var detector = detectors[i];

            if (detector.SearchingType == listeningType)
            {
                detector.OnLevelChanged.AddListener(OnValueChanged);
                currentDetector = detector;
            }
        }
    }

    private void OnValueChanged(float newValue)
    {
        currentValue = newValue;
    }

    private IEnumerator UpdateText()
    {
        while (true)
        {
            // With valueChangeSpeed 10 at 60 frames per second, each frame closes about 17% of the
            // gap.
            displayValue = Mathf.Lerp(displayValue, currentValue, valueChangeSpeed * Time.deltaTime);

            // With randomnessChance at 0.8, a new offset is picked in about 20% of frames;
            // otherwise the old offset is kept.
            if (UnityEngine.Random.Range(0f, 1f) > randomnessChance)
            {
                // With fluctuation 5, the offset lies between -2.5 and 2.5.
                currentRandom = UnityEngine.Random.Range(-fluctuation * 0.5f, fluctuation * 0.5f);
            }

            // The offset is added on top of the lerped value only for display, so the display keeps
            // wandering around the target.
            float shownValue = displayValue + currentRandom;

            if (shownValue < 0f)
            {
                shownValue = 0f;
            }

            // Shows one decimal place, so 3.14 appears as 3.1.
            Text.text = shownValue.ToString("0.0");

            yield return null;
        }
    }
}
