/*
 * Turns text submitted in an InputField into cheat commands. When editing ends, the line is split
 * on spaces and commas, and the tokens are raised through onCheatEntered together with a callback.
 * That callback appends a result message to the listed Text fields and clears them two real-time
 * seconds later. This component itself handles three commands: godmode (which enters several other
 * cheat lines), a teleport by scene name, and revealing all map locations. The field gains and
 * loses focus as an enclosing OptionsWindow is shown and hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

[Serializable]
public class CheatEvent : UnityEvent<string[], Action<string>> { }

/// <summary>
/// A component that listens for entered cheats
/// </summary>
public class CheatManager : MonoBehaviour
{
    [SerializeField] private List<Text> resultFields;
    [SerializeField] private CheatEvent onCheatEntered;
    InputField field;

    public CheatEvent OnCheatEntered => onCheatEntered;

    private void Start()
    {
        field = GetComponent<InputField>();
        field.onEndEdit.AddListener(OnFinishEnter);
        OptionsWindow window = GetComponentInParent<OptionsWindow>();
        if (window != null)
        {
            window.OnBecomeInvisible.AddListener(DeactivateField);
            window.OnBecomeVisible.AddListener(ActivateField);
        }

        OnCheatEntered.AddListener(OnCheat);
    }

    private void OnCheat(string[] parameters, Action<string> onResult)
    {
        // Token counts must match exactly. A trailing space or comma adds an empty token, so such
        // a line matches nothing here.
        if (parameters.Length == 2 && parameters[0] == Cheats.GodmodeCheat)
        {
            OnGodmodeCheat(parameters[1], onResult);
            return;
        }
        else if (parameters.Length == 2 && parameters[0] == Cheats.UseTransitionCheat)
        {
            OnUseTransitionCheat(parameters[1]);
            return;
        }
        else if (parameters.Length == 1 && parameters[0] == Cheats.OpenAllLocations)
        {
            OpenAllLocations();
            return;
        }
    }

    private void OpenAllLocations()
    {
        // FindObjectsOfTypeAll also returns inactive objects and assets. Dropping those without a
        // valid scene leaves only scene instances, which are then activated.
        List<GlobalMapLocation> locations = new List<GlobalMapLocation>(Resources.FindObjectsOfTypeAll<GlobalMapLocation>());
        locations.RemoveAll(x => !x.gameObject.scene.IsValid());
        foreach (var location in locations)
        {
            location.gameObject.SetActive(true);
        }
    }

    private void DeactivateField()
    {
        field.DeactivateInputField();
    }

    private void OnUseTransitionCheat(string partialName)
    {
        var teleports = new List<Teleport>(Resources.FindObjectsOfTypeAll<Teleport>());
        // Keeps scene teleports whose destination scene name contains the given text, ignoring
        // case, and uses the first one. With no match, nothing happens.
        teleports.RemoveAll(x => !x.gameObject.scene.IsValid() || !x.Transfer.Scene.SceneName.ToLower().Contains(partialName.ToLower()));
        if (teleports.Count == 0)
        {
            return;
        }

        teleports[0].OnUse(Player.Instance);
    }

    private void ActivateField()
    {
        field.ActivateInputField();
    }

    private string[] Split(string value)
    {
        return value.Split(new[] { ' ', ',' });
    }

    private void OnFinishEnter(string value)
    {
        EnterCheat(value);
    }

    public void EnterCheat(string value)
    {
        onCheatEntered.Invoke(Split(value), OnResult);
        // The field is emptied and unfocused after all listeners have run, including any nested
        // EnterCheat calls made by godmode.
        field.text = "";
        DeactivateField();
    }

    private void OnResult(string cheatResult)
    {
        foreach (var field in resultFields)
        {
            field.text += ("\n" + cheatResult);
        }

        // Restarting the coroutine means the fields clear two seconds after the last result, not
        // the first.
        StopAllCoroutines();
        StartCoroutine(ClearResultField());
    }

    private IEnumerator ClearResultField()
    {
        yield return new WaitForSecondsRealtime(2f);
        foreach (var field in resultFields)
        {
            field.text = "";
        }
    }

    private void OnGodmodeCheat(string param, Action<string> onResult)
    {
        // Any parameter other than exactly "on" or "off" is ignored.
        bool isOn = param == "on";
        bool isOff = param == "off";

        if (!isOn && !isOff)
        {
            return;
        }

        if (isOn)
        {
            // Each line goes through the full EnterCheat path, so its listeners and result reports
            // run as if the line had been typed.
            OnFinishEnter(Cheats.DamageCheat + " 0");
            OnFinishEnter(Cheats.RunSpeedCheat + " 3");
            OnFinishEnter(Cheats.HealthCheat + " 100");
            OnFinishEnter(Cheats.EnergyCheat + " 0");
            OnFinishEnter(Cheats.JumpCheat + " 3");
        }
        else
        {
            // Turning godmode off sets these values back to 1 and does not enter the health cheat
            // again.
            OnFinishEnter(Cheats.DamageCheat + " 1");
            OnFinishEnter(Cheats.RunSpeedCheat + " 1");
            OnFinishEnter(Cheats.EnergyCheat + " 1");
            OnFinishEnter(Cheats.JumpCheat + " 1");
        }

    }
}
