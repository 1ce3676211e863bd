/*
 * Tracks a hunger meter and a thirst meter that rise with real time and fall when food or drink is
 * used. Each meter sorts its level into four bands. A change of band runs the matching entry in a
 * transition table, which shows, hides or recolors the meter's HUD image and starts or stops a
 * damage coroutine on the handler by name. Levels are stored under "hungryState" when the game
 * saves and read back in Start and on level reload. Start loads the levels before Init, so the
 * first UpdateState already reflects the saved values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HungryHandler : MonoBehaviour
{
    [System.Serializable]
    public class Hungry
    {
        /// <summary>
        /// Must equal the ImageName of a StatusImage in the scene, because Init reads that image's
        /// Back and Highlight without a null check.
        /// </summary>
        [SerializeField]
        string imageName = string.Empty;

        internal Image skin = null;
        internal Image hightlight = null;
        /// <summary>
        /// Remembers the level at save time so that Reset can restore it. Until the first save or
        /// load the remembered level is 0.
        /// </summary>
        public void OnSave()
        {
            previousLevel = hungry;
        }

        [SerializeField]
        Color firstColor = Color.green;

        [SerializeField]
        Color secondColor = Color.yellow;

        [SerializeField]
        Color thirdColor = Color.red;

        [SerializeField]
        ColorTransition.DamageData yellowStateDamage;

        [SerializeField]
        ColorTransition.DamageData redStateDamage;

        [HideInInspector]
        public float hungry = 0.0f;

        [SerializeField]
        float hungrySpeed = 1.0f;

        [SerializeField]
        float maxHungry = 1000.0f;

        HungryHandler m_damageHandler;

        string damageRoutine;

        float previousLevel = 0.0f;

        /// <summary>
        /// Filled once by Init. Dictionary.Add throws on a duplicate key, so Init must not run
        /// twice on the same meter.
        /// </summary>
        Dictionary<ColorTransition.Transition, System.Action> transitionTable = new Dictionary<ColorTransition.Transition, System.Action>();

        public bool IsSafe
        {
            get
            {
                return m_state == ColorTransition.State.Green || m_state == ColorTransition.State.None;
            }
        }

        public ColorTransition.State State
        {
            get
            {
                return m_state;
            }
        }

        public ColorTransition.DamageData DamageData { get; private set; }

        public void Init(HungryHandler handler, string coroutine)
        {
            StatusImage[] images = GameObject.FindObjectsOfType<StatusImage>();
            StatusImage image = System.Array.Find(images, x => x.ImageName == imageName);
            skin = image.Back;
            hightlight = image.Highlight;
            m_damageHandler = handler;
            damageRoutine = coroutine;

            // The band limits are fractions of maxHungry. With 1000 they are 250, 500 and 750, so
            // a level of 600 falls in Yellow and 800 in Red.
            noneLevel = maxHungry * 0.25f;
            greenLevel = maxHungry * 0.5f;
            yellowLevel = maxHungry * 0.75f;

            // The image starts hidden, which is how the None band looks. The closing UpdateState
            // then shows it if the loaded level is already above the None limit.
            if (skin.gameObject.activeSelf)
                skin.gameObject.SetActive(false);

            transitionTable.Add(new ColorTransition.Transition(ColorTransition.State.None, ColorTransition.State.Green), NoneToGreen);
            transitionTable.Add(new ColorTransition.Transition(ColorTransition.State.None, ColorTransition.State.Yellow), NoneToYellow);
            transitionTable.Add(new ColorTransition.Transition(ColorTransition.State.None, ColorTransition.State.Red), NoneToRed);
            transitionTable.Add(new ColorTransition.Transition(ColorTransition.State.Green, ColorTransition.State.None), GreenToNone);
            transitionTable.Add(new ColorTransition.Transition(ColorTransition.State.Green, ColorTransition.State.Yellow), GreenToYellow);
            transitionTable.Add(new ColorTransition.Transition(ColorTransition.State.Green, ColorTransition.State.Red), GreenToRed);
            transitionTable.Add(new ColorTransition.Transition(ColorTransition.State.Yellow, ColorTransition.State.None), YellowToNone);
            transitionTable.Add(new ColorTransition.Transition(ColorTransition.State.Yellow, ColorTransition.State.Green), YellowToGreen);
            transitionTable.Add(new ColorTransition.Transition(ColorTransition.State.Yellow, ColorTransition.State.Red), YellowToRed);
            transitionTable.Add(new ColorTransition.Transition(ColorTransition.State.Red, ColorTransition.State.None), RedToNone);
            transitionTable.Add(new ColorTransition.Transition(ColorTransition.State.Red, ColorTransition.State.Green), RedToGreen);
            transitionTable.Add(new ColorTransition.Transition(ColorTransition.State.Red, ColorTransition.State.Yellow), RedToYellow);

            UpdateState();
        }

        void NoneToGreen()
        {
            skin.gameObject.SetActive(true);
            hightlight.color = firstColor;
        }

        void NoneToYellow()
        {
            skin.gameObject.SetActive(true);
            hightlight.color = secondColor;
            DamageData = yellowStateDamage;
            // DamageData is set before the coroutine starts because the coroutine reads its delay
            // once, at start.
            m_damageHandler.StartCoroutine(damageRoutine);
        }

        void NoneToRed()
        {
            skin.gameObject.SetActive(true);
            hightlight.color = thirdColor;
            DamageData = redStateDamage;
            m_damageHandler.StartCoroutine(damageRoutine);
        }

        void GreenToNone()
        {
            skin.gameObject.SetActive(false);
        }

        void GreenToYellow()
        {
            hightlight.color = secondColor;
            DamageData = yellowStateDamage;
            m_damageHandler.StartCoroutine(damageRoutine);
        }

        void GreenToRed()
        {
            hightlight.color = thirdColor;
            DamageData = redStateDamage;
            m_damageHandler.StartCoroutine(damageRoutine);
        }

        void YellowToNone()
        {
            m_damageHandler.StopCoroutine(damageRoutine);
            skin.gameObject.SetActive(false);
        }

        void YellowToGreen()
        {
            m_damageHandler.StopCoroutine(damageRoutine);
            hightlight.color = firstColor;
        }

        void YellowToRed()
        {
            // Moving between Yellow and Red only swaps DamageData, and the damage coroutine keeps
            // running. Each tick then uses the new damage amount but keeps the delay it read when
            // it started.
            DamageData = redStateDamage;
            hightlight.color = thirdColor;
        }

        void RedToNone()
        {
            m_damageHandler.StopCoroutine(damageRoutine);
            skin.gameObject.SetActive(false);
        }

        void RedToGreen()
        {
            m_damageHandler.StopCoroutine(damageRoutine);
            hightlight.color = firstColor;
        }

        void RedToYellow()
        {
            DamageData = yellowStateDamage;
            hightlight.color = secondColor;
        }

        public void Update(float deltaTime)
        {
            // Once the level reaches maxHungry it stops growing and the state, already Red, is not
            // rechecked.
            if (hungry >= maxHungry)
                return;
            else
            {
                hungry += deltaTime * hungrySpeed;
                hungry = Mathf.Clamp(hungry, 0.0f, maxHungry);
                UpdateState();
            }
        }

        float noneLevel = 0.0f;
        float greenLevel = 0.0f;
        float yellowLevel = 0.0f;

        ColorTransition.State m_state = ColorTransition.State.None;

        void UpdateState()
        {
            ColorTransition.State newState = ColorTransition.State.None;

            // Upper limits are inclusive, so a level of exactly 500 with maxHungry 1000 is still
            // Green.
            if (hungry <= noneLevel)
            {
                newState = ColorTransition.State.None;
            }
            else if (hungry <= greenLevel)
            {
                newState = ColorTransition.State.Green;
            }
            else if (hungry <= yellowLevel)
            {
                newState = ColorTransition.State.Yellow;
            }
            else
            {
                newState = ColorTransition.State.Red;
            }

            if (m_state != newState)
            {
                ColorTransition.Transition transition = new ColorTransition.Transition(m_state, newState);
                System.Action action = null;

                // The table has an entry for every ordered pair of the four bands this method
                // produces. A failed lookup logs the transition and leaves m_state unchanged, so
                // it is retried on the next change.
                transitionTable.TryGetValue(transition, out action);

                if (action != null)
                {
                    action.Invoke();
                    m_state = newState;
                }
                else
                {
                    Debug.LogError(transition);
                }
            }
        }

        public void Eat(float calories)
        {
            // The level is clamped at 0. With a level of 300 and limits of 250 and 500, eating 100
            // gives 200, which moves Green to None and hides the icon.
            hungry -= calories;
            hungry = Mathf.Clamp(hungry, 0.0f, maxHungry);
            UpdateState();
        }

        public void Burn(float calories)
        {
            hungry += calories;
            hungry = Mathf.Clamp(hungry, 0.0f, maxHungry);
            UpdateState();
        }

        public void Reset()
        {
            // Returns to the level remembered by OnSave, or to 0 if nothing has been saved or
            // loaded yet.
            hungry = previousLevel;
            UpdateState();
        }
    }

    [System.Serializable]
    private class Save
    {
        /// <summary>
        /// JsonProperty lets Newtonsoft set these values through their private setters. The empty
        /// constructor gives it a way to create the object when it reads a save.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public float HungryLevel { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public float ThirstyLevel { get; private set; }

        public Save()
        {

        }

        /// <summary>
        /// Building a Save also calls OnSave on both meters, so a later Reset returns them to
        /// exactly the values written here.
        /// </summary>
        public Save(HungryHandler hungryHandler)
        {
            HungryLevel = hungryHandler.hungryLevel.hungry;
            hungryHandler.hungryLevel.OnSave();
            ThirstyLevel = hungryHandler.thirstyLevel.hungry;
            hungryHandler.thirstyLevel.OnSave();
        }
    }

    [SerializeField]
    Hungry hungryLevel = null;
    public Hungry HungryLevel
    {
        get
        {
            return hungryLevel;
        }
    }

    [SerializeField]
    Hungry thirstyLevel = null;
    public Hungry ThirstyLevel
    {
        get
        {
            return thirstyLevel;
        }
    }

    FPPlayerDamageHandler m_damageHandler = null;

    void Awake()
    {
        // The damage coroutines send their damage through this component, so it must sit on the
        // same object.
        m_damageHandler = GetComponent<FPPlayerDamageHandler>();
    }

    void Start() {
        Load();
        // The strings name the coroutine methods below. The meters start and stop them by name
        // through StartCoroutine and StopCoroutine on this handler.
        hungryLevel.Init(this, "FoodDamage");
        thirstyLevel.Init(this, "WaterDamage");
    }

    public bool IsSafe
    {
        get
        {
            return hungryLevel.IsSafe && thirstyLevel.IsSafe;
        }
    }

    void OnEnable()
    {
        EventManager.Instance.OnUseItem += UpdateHungry;
        EventManager.Instance.OnLevelReloadEnd += Reset;
        UIManager.Instance.OnOpenOptionsMenu += HideSkin;
        EventManager.Instance.OnSaveGame += MakeSave;
    }

    void OnDisable()
    {
        EventManager.Instance.OnUseItem -= UpdateHungry;
        EventManager.Instance.OnLevelReloadEnd -= Reset;
        if (UIManager.Instance != null)
        {
            UIManager.Instance.OnOpenOptionsMenu -= HideSkin;
        }
        EventManager.Instance.OnSaveGame -= MakeSave;
    }

    void MakeSave()
    {
        PlayerSaveManager.AddSave("hungryState", new Save(this));
    }

    void Load()
    {
        Save save = PlayerSaveManager.LoadSave<Save>("hungryState");
        if (save != null)
        {
            hungryLevel.hungry = save.HungryLevel;
            hungryLevel.OnSave();
            thirstyLevel.hungry = save.ThirstyLevel;
            thirstyLevel.OnSave();
        }
    }

    void HideSkin(bool enable)
    {
        // When true, both icons are hidden. When false, only a meter whose band is not None shows
        // its icon again, which matches what its transition handlers would show.
        if (enable)
        {
            if (hungryLevel.skin.gameObject.activeSelf)
                hungryLevel.skin.gameObject.SetActive(false);
            if (thirstyLevel.skin.gameObject.activeSelf)
                thirstyLevel.skin.gameObject.SetActive(false);
        }
        else
        {
            if (hungryLevel.State != ColorTransition.State.None)
                hungryLevel.skin.gameObject.SetActive(true);
            if (thirstyLevel.State != ColorTransition.State.None)
                thirstyLevel.skin.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Reloads the saved levels and calls Hungry.Reset so the icons and damage follow them.
    /// </summary>
    void Reset()
    {
        // Load sets both the level and the remembered level from the save, and Reset then
        // reapplies the band. With no save, each meter returns to its last remembered level.
        Load();
        hungryLevel.Reset();
        thirstyLevel.Reset();
    }

    void UpdateHungry(IconItem icon)
    {
        // Only edible items count. FoodItem lowers hunger and AquaItem lowers thirst by the item's
        // Calories, and any other edible type is ignored.
        EdibleItem edibleItem = icon.Item as EdibleItem;
        if (edibleItem != null)
        {
            if (edibleItem is FoodItem)
                hungryLevel.Eat(edibleItem.Calories);
            else if (edibleItem is AquaItem)
                thirstyLevel.Eat(edibleItem.Calories);
        }
    }

    void Update()
    {
        // The meters do not advance while no TimeCounter exists. Otherwise they advance by its
        // real-time delta.
        if (TimeCounter.Instance == null)
            return;

        hungryLevel.Update(TimeCounter.Instance.RealTimeDeltaTime);
        thirstyLevel.Update(TimeCounter.Instance.RealTimeDeltaTime);
    }

    IEnumerator FoodDamage()
    {
        // Deals damage at once and then every delay seconds, with no end condition. It runs until
        // the meter's transition handlers stop it by name.
        WaitForSeconds delay = new WaitForSeconds(hungryLevel.DamageData.delay);
        while (true)
        {
            m_damageHandler.Damage(new DamageInfo(hungryLevel.DamageData.damage, null, DamageInfo.DamageType.Hungry));
            yield return delay;
        }
    }

    IEnumerator WaterDamage()
    {
        WaitForSeconds delay = new WaitForSeconds(thirstyLevel.DamageData.delay);
        while (true)
        {
            m_damageHandler.Damage(new DamageInfo(thirstyLevel.DamageData.damage, null, DamageInfo.DamageType.Thirsty));
            yield return delay;
        }
    }
}
