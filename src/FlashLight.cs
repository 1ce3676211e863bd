/*
 * Runs a flashlight on a battery counted in seconds of light. While the light is on, a coroutine
 * drains the charge by frame time. When it is empty, the light blinks and dims for the remaining
 * blink count and then switches off. State, charge and blink count are saved under "flashLight" on
 * each save event and reloaded in Start and after a level reload. When Config.endlessFlashlight is
 * set, SetState only toggles the light and the battery is ignored.
 */
using System.Collections;
using Localization;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class FlashLight : MonoBehaviour
{
    public enum STATE
    {
        None,
        On,
        Off,
        Blink
    }

    /// <summary>
    /// Newtonsoft fills the private setters through JsonProperty; the parameterless constructor is
    /// used when reading back.
    /// </summary>
    [System.Serializable]
    private class Save
    {
        [JsonProperty]
        public float BatteryCharge { get; private set; }
        [JsonProperty]
        public int BinkCount { get; private set; }
        [JsonProperty]
        public float LightIntensity { get; private set; }
        [JsonProperty]
        public STATE State { get; private set; }

        public Save()
        {
        }

        public Save(FlashLight flashLight)
        {
            BatteryCharge = flashLight.BatteryCharge;
            BinkCount = flashLight.BinkCount;
            LightIntensity = flashLight.LightIntensity;
            State = flashLight.State;
        }
    }
    private Light m_light;
    [SerializeField]
    private float minAmount = 0.2f;
    private float m_intensityStep;
    private float battery;
    [SerializeField]
    private LocalizedStringBundle helpMsg;
    public float LightIntensity { get; private set; }

    /// <summary>
    /// Negative values become 0. The setter has no upper limit; Recharge applies that clamp.
    /// </summary>
    public float BatteryCharge { get { return battery; } set { battery = value; if (battery < 0) { battery = 0; } } }

    public int BinkCount { get; private set; }

    public STATE State { get; private set; }

    public float ChargeAmount
    {
        get
        {
            // Fraction of a full battery: with flashlightTime 120 and 30 s of charge it gives
            // 0.25, and the clamp keeps any overfilled charge at 1.
            return Mathf.Clamp01(this.BatteryCharge / Config.flashlightTime);
        }
    }

    private void Awake()
    {
        m_light = GetComponent<Light>();
        // The scene's intensity is taken as full brightness and restored on load, recharge and
        // after blinking.
        LightIntensity = m_light.intensity;
        // Dimming step per blink-off, passed to MathfHelper.Round with 2: an intensity of 1.5
        // gives 1.5 / 30 * 2 = 0.1.
        m_intensityStep = m_light.intensity / 30f * 2f;
        MathfHelper.Round(ref m_intensityStep, 2);
    }

    private void Start()
    {
        // With no save, the flashlight starts off with a full battery and the configured blink
        // count.
        if(! Load())
            Init(Config.flashlightTime, Config.flashlightBlinkCount, STATE.Off);
    }

    private void DoLoad()
    {
        Load();
    }

    private void OnEnable()
    {
        EventManager.Instance.OnSaveGame += MakeSave;
        EventManager.Instance.OnLevelReloadEnd += DoLoad;
        // Resetting to None first makes SetState treat the old state as a new transition: On
        // restarts the drain coroutine, Blink (accepted only from None) resumes blinking, and Off
        // turns the light off.
        STATE state = State;
        State = STATE.None;
        SetState(state);
    }

    private void OnDisable()
    {
        EventManager.Instance.OnSaveGame -= MakeSave;
        EventManager.Instance.OnLevelReloadEnd -= DoLoad;
    }

    private void MakeSave()
    {
        PlayerSaveManager.AddSave("flashLight", new Save(this));
    }

    private bool Load()
    {
        // Full brightness is restored before the save is read, so blink dimming is undone even
        // when no save exists.
        m_light.intensity = LightIntensity;
        Save save = PlayerSaveManager.LoadSave<Save>("flashLight");
        if (save != null)
        {
            // Init leaves the saved LightIntensity out; only charge, blink count and state are
            // applied.
            Init(save.BatteryCharge, save.BinkCount, save.State);
            return true;
        }
        return false;
    }

    private void Init(float charge, int blinkLeft, STATE state)
    {
        BatteryCharge = charge;
        BinkCount = blinkLeft;
        SetState(state);
    }

    public void Recharge(float charge)
    {
        // Adds charge, limits the total to [0, flashlightTime], refills the blinks and restores
        // brightness: 90 s plus 30 s with a 100 s limit gives 100 s.
        BatteryCharge += charge;
        BatteryCharge = Mathf.Clamp(BatteryCharge, 0f, Config.flashlightTime);
        BinkCount = Config.flashlightBlinkCount;
        m_light.intensity = LightIntensity;
        if (State == STATE.Blink)
        {
            // State is set directly, so the running coroutine continues. Its blink loop sees State
            // is no longer Blink, finds charge above 0, switches the light on and starts draining
            // again.
            State = STATE.On;
        }
    }

    public void SetState(STATE n_state)
    {
        if (Config.endlessFlashlight)
        {
            // In endless mode no coroutine runs, and Blink or None only records the state without
            // touching the light.
            if (n_state == STATE.On && State != STATE.On)
            {
                this.m_light.enabled = true;
            }
            else if (n_state == STATE.Off && State != STATE.Off)
            {
                this.m_light.enabled = false;
            }
            State = n_state;
            return;
        }
        switch (n_state)
        {
            case STATE.On:
                // On is accepted only from Off or None and needs more than minAmount seconds of
                // charge. Below that, the help text appears only when coming from Off, so
                // restoring from None fails silently.
                if (State == STATE.Off || State == STATE.None)
                {
                    if (BatteryCharge > minAmount)
                    {
                        this.m_light.enabled = true;
                        State = n_state;
                        // Started by name so StopCoroutine("BatteryDiscarge") in the Off case can
                        // stop it.
                        StartCoroutine("BatteryDiscarge");
                    }
                    else if (State == STATE.Off)
                    {
                        Singleton<UIManager>.Instance.ShowText((string)helpMsg);
                    }
                }
                break;
            case STATE.Off:
                if (State != STATE.Off)
                {
                    // Stopping the drain leaves the remaining charge where it was.
                    StopCoroutine("BatteryDiscarge");
                    if (m_light.enabled)
                    {
                        this.m_light.enabled = false;
                    }
                    State = n_state;
                }
                break;
            case STATE.Blink:
                // Blink is accepted only from None, which happens when a saved or re-enabled
                // blinking state is restored.
                if (State == STATE.None)
                {
                    this.m_light.enabled = true;
                    State = n_state;
                    StartCoroutine("BatteryDiscarge");
                    
                }
                break;
        }
    }

    private IEnumerator BatteryDiscarge()
    {
        // One WaitForEndOfFrame is reused rather than allocated on every frame.
        WaitForEndOfFrame delay = new WaitForEndOfFrame();
        while (true)
        {
            while (BatteryCharge > 0f)
            {
                // Subtracting frame time makes the charge equal the seconds of light left.
                BatteryCharge -= Time.deltaTime;
                yield return delay;
            }

            if (BinkCount > 0)
            {
                State = STATE.Blink;
                // Each pass toggles the light and uses one blink; only toggles to off dim it.
                // Starting lit with BinkCount 4, it goes off, on, off, on, with two dimming steps,
                // waiting 0.2 to 0.5 s between toggles.
                while (BinkCount > 0 && State == STATE.Blink)
                {
                    this.m_light.enabled = !this.m_light.enabled;
                    if (!this.m_light.enabled)
                    {
                        this.m_light.intensity -= this.m_intensityStep;
                    }
                    yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
                    BinkCount--;
                }
            }
            // Reached when the blinks run out or Recharge ends the blink loop; since the charge
            // never goes below 0, this means the battery is empty.
            if (BatteryCharge <= 0f)
            {
                if (this.m_light.enabled)
                {
                    this.m_light.enabled = false;
                }
                State = STATE.Off;
                Singleton<UIManager>.Instance.ShowText((string)helpMsg);
                yield break;
            }
            else
            {
                // Charge was added during blinking, so full brightness returns and the outer loop
                // starts draining again.
                Debug.Log("Restart Discharge");
                this.m_light.intensity = LightIntensity;
                if (!this.m_light.enabled)
                {
                    this.m_light.enabled = true;
                }
                State = STATE.On;
            }
        }
    }
}
