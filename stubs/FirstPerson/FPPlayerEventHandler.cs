// Stand-in for the first-person package's event handler of the local player: its activities
// (run, jump, attack, reload, zoom, binoculars, interact, climb, wear a weapon, death), the Stop
// message, the velocity value and the sniper question that the game answers.
using System;
using UnityEngine;

public class FPPlayerEventHandler : PlayerEventHandler
{
    public FPActivity Run = new FPActivity();
    public FPActivity Jump = new FPActivity();
    public FPActivity Attack = new FPActivity();
    public FPActivity Reload = new FPActivity();
    public FPActivity Zoom = new FPActivity();
    public FPActivity Binoculars = new FPActivity();
    public FPActivity Interact = new FPActivity();
    public FPActivity Climb = new FPActivity();
    public FPActivity Dead = new FPActivity();
    public FPActivity<int> WearWeapon = new FPActivity<int>();

    /// <summary>Halts the player's motion (the controller listens).</summary>
    public FPMessage Stop = new FPMessage();

    public FPValue<Vector3> Velocity = new FPValue<Vector3>();

    /// <summary>Whether the weapon in hand is a sniper's; set by the game.</summary>
    public Func<bool> IsSniper;

    void Update()
    {
        // Delayed stops take effect here.
        Run.Update();
        Jump.Update();
        Attack.Update();
        Reload.Update();
        Zoom.Update();
        Binoculars.Update();
        Interact.Update();
        Climb.Update();
        Dead.Update();
    }
}
