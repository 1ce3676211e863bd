/*
 * Sleep dialog: a slider picks the hours, Sleep fast-forwards game time, and the panel then
 * destroys itself. Input is locked while the panel is enabled, and disabling it unlocks input and
 * sends the end-sleep event. During sleep, TimeScale is 600 until the in-game hours reach the
 * target or Cancel sets stopSleep. Then the old scale is restored, one real second passes and the
 * panel is destroyed.
 */
using Localization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SleepPanel : MonoBehaviour
{
    [SerializeField] private Watch targetTimeWatch;

    [SerializeField] private LocalizedStringBundle hourText;
    [SerializeField] private Button sleepButton;
    [SerializeField] private Button cancelButton;
    [SerializeField] private Slider timeSlider;
    [SerializeField] private Text timeText;

    private bool stopSleep = false;
    private float timeToSleep = 1f;

    private Coroutine sleepCoroutine = null;

    private void Start()
    {
        if (sleepButton)
        {
            sleepButton.onClick.AddListener(OnSleep);
        }
        if (cancelButton)
        {
            cancelButton.onClick.AddListener(OnCancel);
        }
        if (timeSlider)
        {
            timeSlider.onValueChanged.AddListener(SleepTimeChanged);
        }
        if (timeText)
        {
            // Initial one-hour choice. Without timeText, timeToSleep keeps its 1-second default
            // until the slider moves.
            SleepTimeChanged(1);
        }
    }

    private void OnEnable()
    {
        EventManager.Instance.LockInput(this);
    }

    private void OnDisable()
    {
        if(EventManager.Instance != null)
        {
            EventManager.Instance.UnlockInput(this);
            // this can be even if objcect did not start
            EventManager.Instance.SendEndSleep();
        }
    }

    private void SleepTimeChanged(float time)
    {
        // Slider hours become game seconds: 8 gives a third of TimeCounter.SecondsInDay.
        timeToSleep = time / 24.0f * TimeCounter.SecondsInDay;
        if (timeText)
        {
            timeText.text = string.Format(hourText, ((int)time).ToString());
        }
    }

    private void OnSleep()
    {
        SetUIState(false);
        sleepCoroutine = StartCoroutine(Sleep(timeToSleep));
    }

    private void OnCancel()
    {
        // While sleeping, the flag ends the coroutine's loop, which then restores the time scale
        // and hides the panel. With no sleep running, the panel closes at once.
        stopSleep = true;
        if(sleepCoroutine == null)
        {
            SetUIState(false);
            Hide();
        }
    }

    private IEnumerator Sleep(float time)
    {
        EventManager.Instance.SendStartSleep();
        TimeCounter timeController = FindObjectOfType<TimeCounter>();
        float startTimeScale = TimeCounter.Instance.TimeScale;
        TimeCounter.Instance.TimeScale = 600;
        double startTime = timeController.HoursSinceStart;
        // timeToSleep is in seconds, so dividing by SecondsInHour makes the target comparable with
        // HoursSinceStart.
        double endTime = startTime + time / TimeCounter.SecondsInHour;
        while(!stopSleep && endTime > timeController.HoursSinceStart)
        {
            yield return null;
        }
        TimeCounter.Instance.TimeScale = startTimeScale;
        sleepCoroutine = null;
        yield return new WaitForSeconds(1);
        Hide();
        SetUIState(false);
    }

    private void Hide()
    {
        Destroy(gameObject);
    }

    private void SetUIState(bool state)
    {
        if (sleepButton)
        {
            sleepButton.interactable = state;
        }
        if (timeSlider)
        {
            timeSlider.interactable = state;
        }
    }

    private void Update()
    {
        // Before sleep starts, the watch previews the time of day after the chosen sleep.
        if(targetTimeWatch && sleepCoroutine == null)
        {
            targetTimeWatch.SetTime((float)TimeCounter.CalculateNormalizedTimeOfDay(TimeCounter.Instance.TimeSinceStart + timeToSleep));
        }
    }
}
