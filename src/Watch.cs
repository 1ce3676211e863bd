/*
 * Shows the scene's time of day as clock text. Russian uses a 24-hour format; English and any
 * other language use 12-hour with AM/PM, based on the current localization language. Update
 * refreshes the text every frame unless manualUpdate is set; then the text changes only through
 * SetTime after the first update in Start. The time is a fraction of the day read from
 * TimeCounter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Localization;
using System;

public class Watch : MonoBehaviour {
    [SerializeField]
    private bool manualUpdate;

    private Dictionary<SystemLanguage, Action<float>> watchFunctions;

    private TimeCounter counter;
    private Text text;

    private TimeCounter Counter {
        get {
            if ( counter == null ) {
                counter = FindObjectOfType<TimeCounter>();
            }
            return counter;
        }
    }

    private Text Text {
        get {
            if ( text == null ) {
                text = GetComponent<Text>();
            }
            return text;
        }
    }

    /// <summary>
    /// SetTime looks up watchFunctions, which is only built here, so SetTime must not run before
    /// Start.
    /// </summary>
    private void Start() {
        watchFunctions = new Dictionary<SystemLanguage, Action<float>>() {
            { SystemLanguage.English, Set12HourTime },
            { SystemLanguage.Russian, Set24HourTime },
        };

        UpdateTime();
    }

    private void UpdateTime() {
        var counter = Counter;
        if ( counter == null ) {
            Text.text = "Unknown";
            Debug.LogWarning( "No time counter in the scene" );
        } else {
            float time = (float)counter.NormalizedTimeOfDay;
            SetTime( time );
        }
    }

    public void SetTime( float time ) {
        if (watchFunctions.ContainsKey(LocalizationManager.CurrentLanguage)) {
            watchFunctions[LocalizationManager.CurrentLanguage]( time );
        } else {
            Set12HourTime( time );
        }
    }

    private void Set12HourTime( float time ) {
        // Example: time 0.5625 gives 13.5 hours, so 13 hours and 30 minutes, which is shown as
        // "01:30 PM".
        float fullHours = time * 24f;
        int hours = Mathf.FloorToInt( fullHours );
        int minutes = Mathf.FloorToInt( ( fullHours - hours ) * 60f );

        // Exactly 12:00 counts as AM and 12:01 onward as PM. Midnight keeps hour 0, so time 0
        // shows "00:00 AM".
        bool pm = hours == 12 && minutes > 0 || hours > 12;

        if ( hours > 12 ) {
            hours -= 12;
        }

        string hoursStr = hours.ToString();
        // Pads to two digits, so 9 becomes "09"; this works because both values are non-negative
        // here.
        if ( hours < 10 ) {
            hoursStr = "0" + hoursStr;
        }
        string minutesStr = minutes.ToString();
        if ( minutes < 10 ) {
            minutesStr = "0" + minutesStr;
        }

        Text.text = string.Format("{0}:{1} {2}", hoursStr, minutesStr, pm ? "PM" : "AM");
    }

    /// <summary>
    /// Uses the same hour and minute split without AM/PM: time 0.5625 shows "13:30".
    /// </summary>
    private void Set24HourTime( float time ) {
        float fullHours = time * 24f;
        int hours = Mathf.FloorToInt(fullHours);
        int minutes = Mathf.FloorToInt((fullHours - hours) * 60f);

        string hoursStr = hours.ToString();
        if (hours < 10) {
            hoursStr = "0" + hoursStr;
        }
        string minutesStr = minutes.ToString();
        if (minutes < 10) {
            minutesStr = "0" + minutesStr;
        }

        Text.text = string.Format("{0}:{1}", hoursStr, minutesStr);
    }

    private void Update() {
        // With manualUpdate set, the clock is no longer polled every frame.
        if (!manualUpdate) {
            UpdateTime();
        }
    }
}
