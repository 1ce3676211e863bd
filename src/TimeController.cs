using System;
using UnityEngine;

/// <summary>
/// The clock that also drives the sky: the sun turns with the time of day and the moon goes through
/// its phases in a month. A Locker holds its own frame updates while a caller moves time by hand.
/// </summary>
public class TimeController : TimeCounter
{
    /// <summary>
    /// Holds the controller's frame updates from its creation to its Dispose.
    /// </summary>
    public class Locker : IDisposable
    {
        readonly TimeController controller;

        public Locker(TimeController controller)
        {
            this.controller = controller;
            controller.locks++;
        }

        public void Dispose()
        {
            controller.locks--;
        }
    }

    [SerializeField]
    Light sun;

    [SerializeField]
    float daysInMounth = 28f;

    int locks;

    /// <summary>
    /// How far the moon month has gone, from 0 to 1.
    /// </summary>
    public double NormalizedTimeOfMounth
    {
        get
        {
            double month = SecondsInDay * daysInMounth;
            return (TimeSinceStart % month) / month;
        }
    }

    protected override void Update()
    {
        if (locks == 0)
        {
            Update(Time.deltaTime);
        }
    }

    /// <summary>
    /// Moves the time on by deltaTime real seconds and turns the sun: up at 6:00, highest at noon.
    /// </summary>
    public void Update(float deltaTime)
    {
        Advance(deltaTime * TimeScale);
        if (sun)
        {
            sun.transform.rotation = Quaternion.Euler((float)NormalizedTimeOfDay * 360f - 90f, 0f, 0f);
        }
    }
}
