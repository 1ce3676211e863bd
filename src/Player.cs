/*
 * Acts as the single persistent player object, tying the first-person controller's activities
 * (run, jump, climb, reload, zoom, binoculars, attack, interact, weapon wear) to the weapon
 * holder, energy and weight handlers, equipment, inventory, shop, sounds and the save store. Awake
 * wires conditions and callbacks into the FPPlayer activities. OnEnable and OnDisable add and
 * remove the same event subscriptions. Start loads saved values, which runs after OnEnable has
 * taken the money snapshot that Load falls back to. Update feeds the horizontal speed to weapon
 * motion and energy use. The unhideWeapon flag is shared between the hide paths and the unhide
 * paths, so a weapon hidden by this class is brought back later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Localization;

/// <summary>
/// Игровой игрок.
/// </summary>
[RequireComponent(typeof(HitMaker))]
[RequireComponent(typeof(AudioSource))]
public class Player : Singleton<Player>, IInputLocker
{
    /// <summary>
    /// Serializable so its localized texts can be set in the inspector; the misfire bundle is only
    /// exposed for reading.
    /// </summary>
    [Serializable]
    public class GameStrings
    {
        [SerializeField]
        LocalizedStringBundle weaponMisfire;
        public LocalizedStringBundle WeaponMisfire
        {
            get
            {
                return weaponMisfire;
            }
        }
    }

	[SerializeField]
	GameStrings strings;
	public GameStrings Strings
	{
		get
		{
			return strings;
		}
	}

	// Флаг проигрыша игрока
    bool isGameFailed = false;
	/// <summary>
	/// Set by FailGame, written to the save under "the game has been failed" in Save and read back
	/// in Load; Reborn leaves it as it is.
	/// </summary>
	public bool IsGameFailed
	{
		get
		{
			return isGameFailed;
		}
	}
	/// <summary>
	/// Объявить о проигрывании игрока
	/// </summary>
	public void FailGame()
	{
		// Nothing in this class sets the flag back to false, apart from Load when the saved value
		// is false.
		isGameFailed = true;
	}
	
    /// <summary>
    /// Changed only by the OnZoomAllowmentStateChanged event and set back to true by Reborn;
    /// CanZoomOn checks it before anything else.
    /// </summary>
    bool canZoom = true;

    [SerializeField]
    LocalizedStringBundle playerName;
    [SerializeField]
    Sprite photo;

    [SerializeField]
    float canRunDelay = 0.2f;

    /// <summary>
    /// Событие изменения стейта выключения кнопки бег (вне круга)
    /// </summary>
    public event Action<bool> OnCanRunStateChanged;

    /// <summary>
    /// Разрешено ли броситься в данный момент спринтом
    /// </summary>
    public bool IsAllowedToRun
    {
        // With no weapon, running is allowed. Otherwise the weapon must allow running, or its
        // object must be inactive, as DisableWeapon leaves it after death, so that an inactive
        // weapon blocks nothing.
        get
        {
            Weapon weapon = weaponHolder.UsedWeapon;
            if (weapon == null)
                return true;
            return weapon.CanRun || !weapon.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Событие изменения стейта выключения кнопки прыжок (вне круга)
    /// </summary>
    public event Action<bool> OnCanJumpStateChanged;

    /// <summary>
    /// Разрешено ли прыгнуть в данный момент в данный момент
    /// </summary>
    public bool IsAllowedToJump
    {
        // Follows the same rule as IsAllowedToRun, but reads the weapon's CanJump.
        get
        {
            Weapon weapon = weaponHolder.UsedWeapon;
            if (weapon == null)
                return true;
            return weapon.CanJump || !weapon.gameObject.activeSelf;
        }
    }

    public LocalizedStringBundle PlayerName { get { return playerName; } }

    /// <summary>
    /// Most weapon work (change, hide, fire, zoom, reload, drop) is passed on to this holder; Awake
    /// calls its Init.
    /// </summary>
    [SerializeField]
    PlayerWeapon weaponHolder;

    /// <summary>
    /// The value is kept as an EncryptedInteger, and the Money property converts it to and from int
    /// with explicit casts.
    /// </summary>
    [SerializeField]
    EncryptedInteger money;
    /// <summary>
    /// Taken from Money in OnEnable. Load uses it when the save has no "playermoney" key, so a new
    /// game starts with the inspector amount.
    /// </summary>
    private float defaultMoneyAmount;
    [SerializeField]
    FlashLight flashLight;

    [SerializeField]
    WeightHandler weightHandler;

    [SerializeField]
    EnergyHandler energyHandler;

    /// <summary>
    /// CanUseBinoculars and CanReload test it for null before they read it.
    /// </summary>
    Thrower thrower;

    /// <summary>
    /// itemMask, itemBlockingMask and itemLookDistance are handed to PlayerEyes in Awake and decide
    /// which objects count as looked-at items.
    /// </summary>
    [SerializeField]
    LayerMask itemMask;

    [SerializeField]
    LayerMask itemBlockingMask;

    [SerializeField]
    [Space(5f, order = 0)]
    [Range(0.1f, 5f)]
    float itemLookDistance = 2f;

    /// <summary>
    /// dropItemLayerMask and itemRadius control the sphere cast in TryDropItem that checks for room
    /// in front of the player.
    /// </summary>
    [SerializeField]
    LayerMask dropItemLayerMask;

    [SerializeField]
    float itemRadius = 1f;

    public Action<float> OnUpdateEnergy;

    public WeightHandler.ChangeState OnChangeState;

    public EnergyHandler EnergyHandler
    {
        get
        {
            return energyHandler;
        }
    }

    /// <summary>
    /// Holds the non-weapon worn items (head, body, legs, fast weapon, technical slots).
    /// UpdateEqupmentArmor adds up the armor from this list.
    /// </summary>
    List<BaseItem> equipment = new List<BaseItem>();

    /// <summary>
    /// The models of the worn special items, made on the player.
    /// </summary>
    Dictionary<BaseItem, GameObject> specialItems = new Dictionary<BaseItem, GameObject>();

    /// <summary>
    /// Логика экипировки.
    /// </summary>
    public List<BaseItem> Equipment
    {
        get
        {
            return equipment;
        }
    }

    TacticalAI.TargetScript targetScript;

	/// <summary>
	/// Скрипт, который может быть использован как target.
	/// </summary>
	public TacticalAI.TargetScript TargetScript
	{
		get
		{
			// Looked up on first access and cached after that; if there is no component, each
			// access searches again.
			if (targetScript == null)
			{
				targetScript = GetComponent<TacticalAI.TargetScript>();
			}

			return targetScript;
		}
	}

    /// <summary>
    /// Created in Awake. OnEnable hooks it to the view-field events only when it exists, and
    /// OnDestroy releases it.
    /// </summary>
    PlayerEyes eyes;

    /// <summary>
    /// True when this class hid a weapon that was showing, so UnHideWeapon or OnBinocularsOff shows
    /// it again. False when the weapon was already hidden, so it stays hidden.
    /// </summary>
    bool unhideWeapon = false;

    int weaponLayer;

    /// <summary>
    /// One value is written to both axes of m_sensivity. It only reaches the input when
    /// SetupMouseLook, PlayerFreeze or SetSensetivity copies it over.
    /// </summary>
    public float MouseLookSensivity
    {
        get { return m_sensivity.x; }
        set
        {
            m_sensivity.x = m_sensivity.y = value;
        }
    }

    public float GyroscopeSensivity
    {
        get { return gyroscopeSensivity; }
        set
        {
            gyroscopeSensivity = value;
        }
    }

    /// <summary>
    /// Both axes get the same value. ZoomOn and PlayerFreeze apply it scaled by 0.2, so (1,1)
    /// becomes (0.2,0.2).
    /// </summary>
    public float ZoomSensivity
    {
        get { return zoomSensivity.x; }
        set
        {
            zoomSensivity.x = zoomSensivity.y = value;
        }
    }

    AudioSource m_AudioSource;
    public AudioSource AudioSource
    {
        get
        {
            if(m_AudioSource != null)
            {
                return m_AudioSource;
            }

            m_AudioSource = GetComponent<AudioSource>();
            return m_AudioSource;
        }
    }

    public Sprite GetPhoto
    {
        get { return photo; }
    }

    /// <summary>
    /// Taken from the input in Awake and replaced by the stored setting when Load subscribes
    /// SetSensetivity.
    /// </summary>
    Vector2 m_sensivity;
    [SerializeField]
    Vector2 zoomSensivity = Vector2.one;

    float gyroscopeSensivity;

    FPPlayerEventHandler fpPlayer;
    /// <summary>
    /// Like the other component getters here, the first access calls GetComponent and the result is
    /// cached. A missing component gives null and is searched for again on the next access.
    /// </summary>
    public FPPlayerEventHandler FPPlayer
    {
        get
        {
            if (fpPlayer != null)
            {
                return fpPlayer;
            }

            fpPlayer = GetComponent<FPPlayerEventHandler>();
            return fpPlayer;
        }
    }

    FPPlayerDamageHandler fpPlayerDamageHandler;
    public FPPlayerDamageHandler DamageHandler
    {
        get
        {
            if (fpPlayerDamageHandler != null)
            {
                return fpPlayerDamageHandler;
            }

            fpPlayerDamageHandler = GetComponent<FPPlayerDamageHandler>();
            return fpPlayerDamageHandler;
        }
    }

    FPController fpController;
    public FPController FPController
    {
        get
        {
            if (fpController != null)
            {
                return fpController;
            }

            fpController = GetComponent<FPController>();
            return fpController;
        }
    }

    FPCamera fpCamera;
    public FPCamera FPCamera
    {
        get
        {
            if (fpCamera != null)
            {
                return fpCamera;
            }

            // The camera is searched for in the children, not on this object.
            fpCamera = GetComponentInChildren<FPCamera>();
            return fpCamera;
        }
    }

    HitMaker hitMaker;
    public HitMaker HitMaker
    {
        get
        {
            if (hitMaker == null)
            {
                hitMaker = GetComponent<HitMaker>();
            }
            return hitMaker;
        }
    }

    ScriptExecutor executor;
    ScriptExecutor Executor
    {
        get
        {
            // Find graph executor.
            if (executor == null)
            {
                // The executor is found anywhere in the scene. UseItem checks it before running a
                // drug's script, so with no executor nothing runs.
                executor = FindObjectOfType<ScriptExecutor>();
            }
            return executor;
        }
    }


    FPInputMobile m_input;

    #region Handlers

    /// <summary>
    /// The four status handlers are found in the children in Awake; CanSleepDueToStatus reads all
    /// of them.
    /// </summary>
    public ToxicityHandler ToxicityHandler { get; private set; }

    public RadiationHandler RadiationHandler { get; private set; }

    public HungryHandler HungryHandler { get; private set; }

    public BleedingHandler BleedingHandler { get; private set; }

    #endregion

    /// <summary>
    /// Reading and writing go through explicit casts, so cheats, the shop and Load all change the
    /// same encrypted field.
    /// </summary>
    public int Money
    {
        get
        {
            return (int)money;
        }
        set
        {
            money = (EncryptedInteger)value;
        }
    }

    public int WeaponCount
    {
        get { return weaponHolder.WeaponCount; }
    }

    public int MaxWeaponCount
    {
        get { return weaponHolder.MaxWeaponCount; }
    }

    public Weapon UsedWeapon
    {
        get
        {
            return weaponHolder.UsedWeapon;
        }
    }

    public bool ChangingWeapon
    {
        get { return weaponHolder.ChangeWeaponNow; }
    }

    public WeaponItem GetWeaponItem(int index)
    {
        return weaponHolder.GetWeaponItem(index);
    }

    /// <summary>
    /// The duplicate check comes before base.Awake, so a second Player is destroyed at once and
    /// never registers or wires anything. The one that survives is kept across scene loads by
    /// DontDestroyOnLoad and moved on OnSceneChanged by UpdateTransform.
    /// </summary>
    protected override void Awake()
    {
        if (instance != null && instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }

        base.Awake();

        // The Thrower is looked up once. It may be null in a scene without a Thrower.
        thrower = FindObjectOfType<Thrower>();

        // Make this object as not destroyable
        DontDestroyOnLoad(gameObject);

        // Инициализация основных составляющих
        energyHandler.Init(this);

        // The weight handler is given the energy handler, which has already been initialized on
        // the line above.
        weightHandler.Init(this, energyHandler);
        weaponHolder.Init(this);

        // Weapon layer
        weaponLayer = LayerMask.NameToLayer("Weapon");

        // Input and controller settings
        m_input = GetComponent<FPInputMobile>();
        // This is the baseline sensitivity. OnDefaultState puts it back through SetupMouseLook
        // when the input returns to its default state.
        m_sensivity = m_input.MouseLookSensitivity;
        m_input.OnDefaultState = SetupMouseLook;

        RadiationHandler = GetComponentInChildren<RadiationHandler>();
        ToxicityHandler = GetComponentInChildren<ToxicityHandler>();
        HungryHandler = GetComponentInChildren<HungryHandler>();
        BleedingHandler = GetComponentInChildren<BleedingHandler>();

        eyes = new PlayerEyes(this, itemLookDistance, itemBlockingMask, itemMask);
        // Other objects can ask EventManager which item the player is looking at; the request goes
        // to eyes.
        EventManager.Instance.GetLookItem = eyes.GetLookItem;

        // Run
        FPPlayer.Run.StartCallbacks += OnStartRun;
        // StartConditions are checks consulted before an activity starts, and StartCallbacks and
        // StopCallbacks run when it starts or stops. Run uses them to tell the current weapon.
        FPPlayer.Run.StopCallbacks += OnStopRun;
        FPPlayer.Run.StartConditions += CanStartRun;

        // Climb
        FPPlayer.Climb.StartConditions += CanClimb;
        FPPlayer.Climb.StartCallbacks += HideWeapon;
        FPPlayer.Climb.StopCallbacks += UnHideWeapon;

        // Reload
        FPPlayer.Reload.StartConditions += CanReload;
        FPPlayer.Reload.StartCallbacks += ReloadWeapon;
        // A refused reload, like a refused attack further down, goes to FireEmpty, so the weapon
        // can react with an empty click.
        FPPlayer.Reload.FailStartCallbacks += FireEmpty;

        // Zoom
        FPPlayer.Zoom.StartConditions += CanZoomOn;
        FPPlayer.Zoom.StopConditions += CanZoomOff;
        FPPlayer.Zoom.StartCallbacks += ZoomOn;
        FPPlayer.Zoom.StopCallbacks += ZoomOff;

        // Binoculars
        FPPlayer.Binoculars.StartConditions += CanUseBinoculars;
        // The same check guards both putting the binoculars on and taking them off, so neither can
        // happen during a weapon change, a throw, a zoom or a weapon hide.
        FPPlayer.Binoculars.StopConditions += CanUseBinoculars;
        FPPlayer.Binoculars.StartCallbacks += OnBinocularsOn;
        FPPlayer.Binoculars.StopCallbacks += OnBinocularsOff;

        // Jump
        FPPlayer.Jump.StartConditions += CanJump;
        FPPlayer.Jump.StartCallbacks += OnJump;

        // Interact
        FPPlayer.Interact.StartConditions += CanInteract;
        FPPlayer.Interact.StartCallbacks += OnInteract;

        // Attack
        FPPlayer.Attack.StartConditions += CanAttack;
        FPPlayer.Attack.StartCallbacks += FireOn;
        FPPlayer.Attack.StopCallbacks += FireOff;
        FPPlayer.Attack.FailStartCallbacks += FireEmpty;

        // Wear Weapon
        FPPlayer.WearWeapon.StartConditions += CanSetWeapon;
        FPPlayer.WearWeapon.StartCallbacks += WearWeapon;

        // Is sniper
        FPPlayer.IsSniper = IsSniper;

        // Dead
        FPPlayer.Dead.StartCallbacks += OnDead;
    }

    protected void OnDestroy()
    {
        weightHandler.DeInit();

        // eyes is null on a duplicate that was destroyed in Awake before it was created.
        if (eyes != null)
        {
            eyes.Deinit();
        }
    }

    /// <summary>
    /// Runs after Awake and OnEnable. Load therefore sees the defaultMoneyAmount snapshot and the
    /// sensitivities already read from the input.
    /// </summary>
    void Start()
    {
        m_AudioSource = GetComponent<AudioSource>();

        // Load default data
        Load();

        // Cheat managers are collected once here; a manager created later is not listened to.
        CheatManager[] cheatManagers = FindObjectsOfType<CheatManager>();
        foreach (CheatManager c in cheatManagers)
        {
            c.OnCheatEntered.AddListener(OnCheat);
        }

        // Sends the starting run and jump permissions of the weapon already held, so listeners
        // such as the buttons begin in the right state.
        if (weaponHolder.UsedWeapon != null)
        {
            SendRunAndWalkState(weaponHolder.UsedWeapon.CanRun, weaponHolder.UsedWeapon.CanJump);
        }
    }

    /// <summary>
    /// Sleep needs all four statuses to be safe; a single unsafe one returns false.
    /// </summary>
    public bool CanSleepDueToStatus()
    {
        return RadiationHandler.IsSafeDose
            && HungryHandler.IsSafe
            && ToxicityHandler.IsSafe
            && BleedingHandler.IsSafe;
    }

    private void OnZoomAllowmentStateChanged(bool state)
    {
        canZoom = state;
    }

    public bool CanZoom
    {
        get
        {
            return canZoom;
        }
    }


    void OnCheat(string[] parameters, Action<string> onResult)
    {
        // A cheat needs exactly a name and a value. Other counts, unknown names or values that
        // don't parse are ignored without calling onResult.
        if(parameters.Length != 2)
        {
            return;
        }

        if(parameters[0] == Cheats.EnergyCheat)
        {
            float val = 0;
            // For example, {EnergyCheat, "0.5"} sets ReduceEnergySpeed to 0.5 and reports "Energy
            // reduce was set to 0.5".
            if(float.TryParse(parameters[1], out val))
            {
                OnEnergyCheat(val, onResult);
            }
        }
        else if(parameters[0] == Cheats.MoneyCheat)
        {
            int val = 0;
            if (int.TryParse(parameters[1], out val))
            {
                OnMoneyCheat(val, onResult);
            }
        }
    }

    void OnEnergyCheat(float value, Action<string> onResult)
    {
        energyHandler.ReduceEnergySpeed = value;
        if (onResult != null)
        {
            onResult("Energy reduce was set to " + value);
        }
    }

    void OnMoneyCheat(int amount, Action<string> onResult)
    {
        Money = amount;
        if (onResult != null)
        {
            onResult("Set " + amount + " money amount");
        }
    }

    /// <summary>
    /// Wear events for weapons other than the one in use are ignored.
    /// </summary>
    void OnWeaponWeared(Weapon weapon)
    {
        if (weapon != weaponHolder.UsedWeapon)
            return;

        SendRunAndWalkState(weapon.CanRun, weapon.CanJump);
    }

    void SendRunAndWalkState(bool canRun, bool canJump)
    {
        // A running player is stopped before listeners are told, so wearing a weapon that can't
        // run ends the sprint at once.
        if (!canRun && FPPlayer.Run.Active)
            FPPlayer.Run.Stop();

        if (OnCanRunStateChanged != null)
            OnCanRunStateChanged(canRun);

        if (OnCanJumpStateChanged != null)
            OnCanJumpStateChanged(canJump);
    }

    /// <summary>
    /// With the weapon in use taken off, running and jumping are both allowed again.
    /// </summary>
    void OnWeaponTakeOff(Weapon weapon)
    {
        if (weapon != weaponHolder.UsedWeapon)
            return;

        SendRunAndWalkState(true, true);
    }

    void OnEnable()
    {
        // This snapshot is taken before Start's Load changes Money; on a later re-enable it takes
        // the money of that moment.
        defaultMoneyAmount = Money;
        if (eyes != null)
        {
            // Item interaction
            EventManager.Instance.OnViewFieldEnter += eyes.AddInteractionObject;
            EventManager.Instance.OnViewFieldExit += eyes.RemoveInteractionObject;
            EventManager.Instance.OnDestroyPickUpItem += eyes.UpdateLookItem;
        }

        // Weapon
        EventManager.Instance.OnZoomAllowmentStateChanged += OnZoomAllowmentStateChanged;
        EventManager.Instance.onWeaponWeared += OnWeaponWeared;
        EventManager.Instance.onWeaponTakeOff += OnWeaponTakeOff;

        // Input
        EventManager.Instance.OnFreezeInput += PlayerFreeze;

        // Items
        EventManager.Instance.OnUseItem += UseItem;

        // Inventory and equpment
        Equpment.Instance.OnWearItem += Equpment_OnWearItem;
        Equpment.Instance.OnCreateItem += Equpment_OnCreateItem;
        Equpment.Instance.OnTakeOffItem += Equpment_OnRemoveItem;
        Equpment.Instance.OnDropItem += Equpment_OnDropItem;

        Inventory.OnAddItem += Inventory_OnAddItem;
        Inventory.OnDropItem += Inventory_OnDropItem;
        Inventory.OnItemLoaded += Inventory_OnAddItem; // It's generic for ammo actually

        DropBag.Instance.OnGetItem += DropBag_OnGetItem;

        // Window / Shop
        Window.OnShopAction += Window_OnShopAction;

        // Bobbings
        FPCamera.BobStepCallback += PlayFootStepSound;

        EventManager.Instance.OnSniperZoom += HideSniper;

        EventManager.Instance.OnSceneChanged += UpdateTransform;

        EventManager.Instance.OnLevelReloadEnd += Reborn;

        EventManager.Instance.OnSaveGame += Save;
    }

    /// <summary>
    /// Removes every subscription that OnEnable adds, so that a disabled player gets no events.
    /// </summary>
    void OnDisable()
    {
        if (eyes != null)
        {
            EventManager.Instance.OnViewFieldEnter -= eyes.AddInteractionObject;
            EventManager.Instance.OnViewFieldExit -= eyes.RemoveInteractionObject;
            EventManager.Instance.OnDestroyPickUpItem -= eyes.UpdateLookItem;
        }

        // Weapon
        EventManager.Instance.OnZoomAllowmentStateChanged -= OnZoomAllowmentStateChanged;
        EventManager.Instance.onWeaponWeared -= OnWeaponWeared;
        EventManager.Instance.onWeaponTakeOff -= OnWeaponTakeOff;

        // Input
        EventManager.Instance.OnFreezeInput -= PlayerFreeze;

        // Items
        EventManager.Instance.OnUseItem -= UseItem;

        // Inventory and equpment
        if (Equpment.instance != null)
        {
            // Equpment and DropBag are checked through their instance field, so unsubscribing is
            // skipped when neither instance is set.
            Equpment.Instance.OnWearItem -= Equpment_OnWearItem;
            Equpment.Instance.OnCreateItem -= Equpment_OnCreateItem;
            Equpment.Instance.OnTakeOffItem -= Equpment_OnRemoveItem;
            Equpment.Instance.OnDropItem -= Equpment_OnDropItem;
        }

        Inventory.OnAddItem -= Inventory_OnAddItem;
        Inventory.OnDropItem -= Inventory_OnDropItem;
        Inventory.OnItemLoaded -= Inventory_OnAddItem; // It's generic for ammo actually

        if (DropBag.instance != null)
        {
            DropBag.Instance.OnGetItem -= DropBag_OnGetItem;
        }

        // Window / Shop
        Window.OnShopAction -= Window_OnShopAction;

        // Bobbings
        FPCamera.BobStepCallback -= PlayFootStepSound;

        EventManager.Instance.OnSniperZoom -= HideSniper;

        EventManager.Instance.OnSceneChanged -= UpdateTransform;

        EventManager.Instance.OnLevelReloadEnd -= Reborn;

        EventManager.Instance.OnSaveGame -= Save;
    }

    Vector3 flatVelocity;
    void Update()
    {
        // The vertical part is removed so falls and jumps don't count as speed. Velocity (3, -5,
        // 4) gives a speed of 5.
        flatVelocity = FPController.Velocity;
        flatVelocity.y = 0;

        float speed = flatVelocity.magnitude;

        MoveWeapon(speed);

        // Energy reduce when player run or jumps
        energyHandler.ReduceEnergy(speed);

        // When the holder says the weapon may not be shown and it is still showing, it is hidden
        // here. HideWeapon then sets unhideWeapon, so the weapon can return later.
        if(!weaponHolder.CanUnhideWeapon && UsedWeapon != null && !UsedWeapon.InHideState)
        {
            HideWeapon();
        }
    }

    void OnStartRun()
    {
        Weapon usedWeapon = weaponHolder.UsedWeapon;
        // An inactive weapon, such as one disabled after death, gets no run animation.
        if (usedWeapon != null && usedWeapon.gameObject.activeSelf)
        {
            usedWeapon.Run(true);
        }
    }

    void OnStopRun()
    {
        Weapon usedWeapon = weaponHolder.UsedWeapon;
        if (usedWeapon != null && usedWeapon.gameObject.activeSelf)
        {
            usedWeapon.Run(false);
        }
    }

    /// <summary>
    /// Wearing a cell is refused while the binoculars are on, or when the holder rejects the index.
    /// </summary>
    bool CanSetWeapon(int cellIndex)
    {
        if (FPPlayer.Binoculars.Active)
        {
            return false;
        }

        if (!weaponHolder.CanSetWeapon(cellIndex))
        {
            return false;
        }

        return true;
    }

    void WearWeapon(int cellIndex)
    {
        if (FPPlayer.Binoculars.Active)
            return;

        if (FPPlayer.Zoom.Active && IsSniper())
            return;

        // Reload is stopped and zoom reset before the change coroutine starts, so the old weapon
        // doesn't keep reloading or aiming.
        if (FPPlayer.Reload.Active)
        {
            FPPlayer.Reload.Stop();
        }

        ResetZoom();

        StartCoroutine(weaponHolder.Change(PlayerWeapon.UpdateType.Set, cellIndex));
        // The WearWeapon activity is stopped right away; the change itself goes on in the
        // coroutine.
        FPPlayer.WearWeapon.TryStop(cellIndex, true);
    }

    /// <summary>
    /// A weapon counts as a sniper when it has a sight.
    /// </summary>
    public bool IsSniper()
    {
        return weaponHolder.UsedWeapon != null && weaponHolder.UsedWeapon.Sight != null;
    }

    bool CanClimb()
    {
        return !FPPlayer.Zoom.Active && !FPPlayer.Binoculars.Active && !FPPlayer.Reload.Active;
    }

    void Reborn()
    {
        canZoom = true;

        // Clears the Dead state, then resets camera, health and energy, and turns gameplay input
        // back on.
        FPPlayer.SetState("Dead", false, true, false);
        this.FPCamera.ResetState();
        this.DamageHandler.NewSpawn();

        energyHandler.ResetEnergy();

        FPPlayer.Stop.Send();

        m_input.AllowGameplayInput = true;

        EnableWeapon();
        weaponHolder.Retrive();
        // The weapon that OnDead disabled is made active again, and then Load puts back the saved
        // health, energy and money over the reset values before the reborn event goes out.
        Load();

        EventManager.Instance.SendOnReborn();
    }

    void OnDead()
    {
        if (FPPlayer.Zoom.Active)
        {
            FPPlayer.Zoom.Stop();
        }

        EventManager.Instance.PlayerDie(this);
        DisableWeapon();

        // This also ends weapon change, hide and binocular coroutines started by this component,
        // so none of them finishes after death.
        StopAllCoroutines(); // Прекращаем все корутины
    }

    /// <summary>
    /// Puts the controller at the transfer point and the camera at its rotation, then reports that
    /// the player reached the start place.
    /// </summary>
    void UpdateTransform(Transfer point)
    {
        this.FPController.SetPosition(point.Position);
        this.FPCamera.SetRotation(point.Rotation.eulerAngles);

        EventManager.Instance.SendOnPlayerMovedToStartPlace();
    }

    void SetupMouseLook()
    {
        m_input.MouseLookSensitivity = m_sensivity;
    }

    /// <summary>
    /// The throwable worn in the fast-weapon slot is handed to the thrower: its model is thrown.
    /// </summary>
    void HandThrowable(IconItem icon)
    {
        // Only items with the FastWeapon bit go to the thrower; the prefab is looked up by the
        // item's ModelPath.
        if ((icon.Item.WearType & WearTypes.FastWeapon) != 0)
        {
            thrower.Item = icon;
            thrower.ObjectToThrow = ObjectManager.Instance.GetPrefab(((SpecialItem)icon.Item).ModelPath);
        }
    }

    /// <summary>
    /// A special item worn in a technical slot gets its model on the player; the model's features
    /// and the handlers waiting for it (the HUD's detector text) are handed the item and the model.
    /// </summary>
    void CreateSpecialItem(IconItem icon)
    {
        SpecialItem item = icon.Item as SpecialItem;
        // Items that are not special, or that have neither technical-slot bit, get no model.
        if (item == null || (item.WearType & (WearTypes.TechnicalSlotA | WearTypes.TechnicalSlotB)) == 0)
        {
            return;
        }

        GameObject model = ObjectManager.Instance.GetObject(item.ModelPath);
        model.transform.SetParent(transform, false);
        // The model is stored under its item, so Equpment_OnRemoveItem can find and destroy it.
        specialItems[item] = model;

        SpecialItemHolder holder = new SpecialItemHolder(icon, model);
        foreach (IInitializableSpecialItem feature in model.GetComponentsInChildren<IInitializableSpecialItem>())
        {
            feature.Init(holder);
        }
        // Every MonoBehaviour in the scene is scanned, and each one that handles special item
        // creation is told about the new holder.
        foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour is IOnSpecialItemCreateHandler)
            {
                ((IOnSpecialItemCreateHandler)behaviour).OnItemCreated(holder);
            }
        }
    }

    void Equpment_OnCreateItem(IconItem icon)
    {
        HandThrowable(icon);
        CreateSpecialItem(icon);

        // A custom wear sound on the item's pickup prefab replaces the generic sounds below.
        ItemSoundProvider soundProvider = ObjectManager.Instance.GetPrefab(icon.Item.PickUpPath)
            .GetComponent<ItemSoundProvider>();

        bool soundExists = soundProvider != null && soundProvider.WearSound != null;

        // Hand and additional weapons go to the weapon holder. Armor-type and slot items are added
        // to equipment and the armor total is recalculated. Any other item only plays the generic
        // sound.
        if ((icon.Item.WearType & (WearTypes.LeftHand | WearTypes.RightHand | WearTypes.AdditionalWeapon)) != 0)
        {
            weaponHolder.CreateWeapon(icon);
        }
        else if ((icon.Item.WearType & (WearTypes.Head | WearTypes.Body | WearTypes.Legs | WearTypes.FastWeapon | WearTypes.TechnicalSlotA | WearTypes.TechnicalSlotB)) != 0)
        {
            equipment.Add(icon.Item);
            UpdateEqupmentArmor();
            if (!soundExists)
            {
                PlayArmorSound(icon.Item.WearType, true);
            }
        }
        else if(!soundExists)
        {
            Singleton<AudioManager>.Instance.PlaySound("wearItem");
        }

        // For example, a helmet whose prefab has no sound provider plays onWearHelmet; with a
        // provider that has a WearSound, only that sound plays.
        if (soundExists)
        {
            Singleton<AudioManager>.Instance.PlaySound(soundProvider.WearSound);
        }
    }

    /// <summary>
    /// This is the same flow as Equpment_OnCreateItem, but the weapon is equipped rather than
    /// created and every sound depends on playSound.
    /// </summary>
    void Equpment_OnWearItem(IconItem icon, bool playSound)
    {
        HandThrowable(icon);
        CreateSpecialItem(icon);
        ItemSoundProvider soundProvider = ObjectManager.Instance.GetPrefab(icon.Item.PickUpPath)
            .GetComponent<ItemSoundProvider>();

        bool soundExists = soundProvider != null && soundProvider.WearSound != null;

        if ((icon.Item.WearType & (WearTypes.LeftHand | WearTypes.RightHand | WearTypes.AdditionalWeapon)) != 0)
        {
            weaponHolder.EquipWeapon(icon, playSound);
        }
        else if ((icon.Item.WearType & (WearTypes.Head | WearTypes.Body | WearTypes.Legs | WearTypes.FastWeapon | WearTypes.TechnicalSlotA | WearTypes.TechnicalSlotB)) != 0)
        {
            equipment.Add(icon.Item);
            UpdateEqupmentArmor();

            if (!soundExists && playSound)
            {
                PlayArmorSound(icon.Item.WearType, true);
            }
        }
        else if (!soundExists && playSound)
        {
            Singleton<AudioManager>.Instance.PlaySound("wearItem");
        }

        if (soundExists && playSound)
        {
            Singleton<AudioManager>.Instance.PlaySound(soundProvider.WearSound);
        }
    }

    /// <summary>
    /// Undoes wearing: the thrower loses its object, the special model is destroyed, and the item
    /// leaves the weapon holder or the equipment list.
    /// </summary>
    void Equpment_OnRemoveItem(IconItem icon, bool playSound)
    {
        // Taking the throwable off leaves the thrower empty-handed.
        if ((icon.Item.WearType & WearTypes.FastWeapon) != 0)
        {
            thrower.ObjectToThrow = null;
        }
        // A special item's model goes with the item, and its features with the model.
        GameObject model;
        if (specialItems.TryGetValue(icon.Item, out model))
        {
            specialItems.Remove(icon.Item);
            Destroy(model);
        }
        ItemSoundProvider soundProvider = ObjectManager.Instance.GetPrefab(icon.Item.PickUpPath)
            .GetComponent<ItemSoundProvider>();
        
        // For taking off, the custom sound is the provider's RemoveItem clip, not its WearSound.
        bool soundExists = soundProvider != null && soundProvider.RemoveItem != null;

        if ((icon.Item.WearType & (WearTypes.LeftHand | WearTypes.RightHand | WearTypes.AdditionalWeapon)) != 0)
        {
            weaponHolder.RemoveWeapon(icon, playSound);
        }
        else if ((icon.Item.WearType & (WearTypes.Head | WearTypes.Body | WearTypes.Legs | WearTypes.ArmorSlot | WearTypes.FastWeapon | WearTypes.TechnicalSlotA | WearTypes.TechnicalSlotB)) != 0)
        {
            equipment.Remove(icon.Item);
            UpdateEqupmentArmor();
            if (!soundExists)
            {
                PlayArmorSound(icon.Item.WearType, false);
            }
        }
        else if (!soundExists && playSound)
        {
            Singleton<AudioManager>.Instance.PlaySound("removeItem");
        }

        if (soundExists && playSound)
        {
            Singleton<AudioManager>.Instance.PlaySound(soundProvider.RemoveItem);
        }
    }

    /// <summary>
    /// Equpment.GetUnweared turns the wear type into the slot that is switched. The extra slots
    /// reuse the body-armor clips, and hands play nothing.
    /// </summary>
    void PlayArmorSound(WearTypes wearType, bool wear)
    {
        switch (Equpment.GetUnweared(wearType))
        {
            case WearTypes.Head: // helmet
                if (wear)
                {
                    Singleton<AudioManager>.Instance.PlaySound("onWearHelmet");
                }
                else
                {
                    Singleton<AudioManager>.Instance.PlaySound("onRemoveHelmet");
                }
                break;
            case WearTypes.Body: // body armor
                if (wear)
                {
                    Singleton<AudioManager>.Instance.PlaySound("onWearBodyArmor");
                }
                else
                {
                    Singleton<AudioManager>.Instance.PlaySound("onRemoveBodyArmor");
                }
                break;
            case WearTypes.Legs: // legs
                if (wear)
                {
                    Singleton<AudioManager>.Instance.PlaySound("onWearBoots");
                }
                else
                {
                    Singleton<AudioManager>.Instance.PlaySound("onRemoveBoots");
                }
                break;
            case WearTypes.ArmorSlot:
            case WearTypes.FastWeapon:
            case WearTypes.TechnicalSlotA:
            case WearTypes.TechnicalSlotB:
                if (wear)
                {
                    Singleton<AudioManager>.Instance.PlaySound("onWearBodyArmor");
                }
                else
                {
                    Singleton<AudioManager>.Instance.PlaySound("onRemoveBodyArmor");
                }
                break;
            case WearTypes.LeftHand:
            case WearTypes.RightHand:
                break;
            default:
                break;
        }
    }

    public void UpdateEqupmentArmor()
    {
        int overallStrength = 0;

        // Features from every worn armor item are gathered into one list for the armor view.
        List<ArmorFeature> features = new List<ArmorFeature>(equipment.Count * 2);
        ArmorItem armorItem = null;
        foreach (BaseItem item in equipment)
        {
            armorItem = item as ArmorItem;
            if (armorItem != null)
            {
                // Only ArmorItems add strength. For example, strengths 20 and 35 with
                // AdditionalArmor 4.7 give 20 + 35 + 4, which is 59.
                overallStrength += armorItem.Strength;
                if (armorItem.Features != null)
                {
                    features.AddRange(armorItem.Features);
                }
            }
        }

        // Nothing is sent when the damage handler or the Equpment instance is missing.
        if (DamageHandler && Equpment.Instance)
        {
            Equpment.Instance.UpdateArmor(overallStrength + (int)DamageHandler.AdditionalArmor);
            Equpment.Instance.UpdateArmorFeatureView(features);
        }
    }

    /// <summary>
    /// A weapon leaves zoom and the holder. Armor and special items are taken off with sound first.
    /// Every item is then placed in the world, and its icon is destroyed.
    /// </summary>
    void Equpment_OnDropItem(IconItem icon)
    {
        if (icon.Item is WeaponItem)
        {
            FPPlayer.Zoom.Stop();
            weaponHolder.DropWeapon(icon);
        }
        else if (icon.Item is ArmorItem || icon.Item is SpecialItem)
        {
            // Armor and special items are taken off with sound before they are dropped, so armor
            // values update and a special item's model goes.
            Equpment_OnRemoveItem(icon, true);
        }

        DropItem(icon.Item);
        Destroy(icon.gameObject);
    }

    /// <summary>
    /// Ammo arriving from the inventory, from loading or from the drop bag lets the current weapon
    /// recount its ammo.
    /// </summary>
    void Inventory_OnAddItem(BaseItem item)
    {
        if (item is AmmoItem)
        {
            UpdateAmmoCount(item as AmmoItem);
        }
    }

    void Inventory_OnDropItem(BaseItem item)
    {
        if (item is AmmoItem)
        {
            UpdateAmmoCount(item as AmmoItem);
        }

        // Items dropped from the inventory are also placed in the world.
        DropItem(item);
    }

    void DropBag_OnGetItem(BaseItem item)
    {
        if (item is AmmoItem)
        {
            UpdateAmmoCount(item as AmmoItem);
        }
    }

    void UseItem(IconItem icon)
    {
        DrugItem drug = icon.Item as DrugItem;
        if (drug != null)
        {
            // A drug runs the script named by its ScriptName through the scene executor.
            if (Executor)
            {
                Executor.ExecuteScript(drug.ScriptName);
            }
        }
        else
        {
            EnergyItem energyKit = icon.Item as EnergyItem;
            if (energyKit != null)
            {
                // An energy kit works only below 100 energy. It raises GrowthSpeed by
                // Config.energyKit, and the same amount is removed after energyKit.Energy seconds.
                if (energyHandler.Energy < 100f)
                {
                    energyHandler.GrowthSpeed += Config.energyKit;
                    // Each kit schedules its own removal, so two kits used together add the boost
                    // twice and take it away twice.
                    Invoke("DisableEnergyKit", energyKit.Energy);
                }
            }
            else if (icon.Item is BatteryItem)
            {
                flashLight.Recharge(Config.flashlightTime);
            }
        } 

        ItemSoundProvider soundProvider = null;

        // A custom use sound is played unless it is already playing. Otherwise the clip named
        // after the item's type is used, with the same check.
        soundProvider = ObjectManager.Instance.GetPrefab(icon.Item.PickUpPath).GetComponent<ItemSoundProvider>();
        if (soundProvider != null && soundProvider.UseItem != null)
        {
            if (!Singleton<AudioManager>.Instance.isPlaying(soundProvider.UseItem))
                Singleton<AudioManager>.Instance.PlaySound(transform, soundProvider.UseItem);
        }
        else
        {
            string dClipName = AudioManager.Instance.GetClipName(icon.Item.GetType().Name);
            if (!AudioManager.Instance.isPlaying(dClipName))
                AudioManager.Instance.PlaySound(transform, icon.Item.GetType().Name);
        }
    }

    void DisableEnergyKit()
    {
        energyHandler.GrowthSpeed -= Config.energyKit;
    }

    void UpdateAmmoCount(AmmoItem ammo)
    {
        if (weaponHolder.UsedWeapon != null)
        {
            weaponHolder.UsedWeapon.CheckAmmo(ammo);
        }
    }

    #region Conditions

    /// <summary>
    /// Проверка возможности прыгнуть.
    /// </summary>
    /// <returns></returns>
    bool CanJump()
    {
        // Jmp uncontrolled in this states
        if (FPController.StateEnabled("Freeze"))
            return false;
        // Jumping is refused while the controller is in the Freeze, Crouch or Stuck state.
        if (FPController.StateEnabled("Crouch"))
            return false;
        if (FPController.StateEnabled("Stuck"))
            return false;

        return true;
    }

    /// <summary>
    /// A run needs no active attack, at least Config.minRunEnergy energy and some movement.
    /// </summary>
    bool CanStartRun()
    {
        if (FPPlayer.Attack.Active)
        {
            return false;
        }
        if (energyHandler.Energy < Config.minRunEnergy)
        {
            return false;
        }
        // A player moving at 0.1 can't start a sprint; the controller speed must reach 0.2.
        if (FPController.Velocity.magnitude < 0.2f)
        {
            return false;
        }
        return true;
    }

    bool CanUseBinoculars()
    {
        if (ChangingWeapon)
            return false;

        if (thrower != null && thrower.IsThrowing)
            return false;

        if (FPPlayer.Zoom.Active)
        {
            Debug.Log("[Binoculars] Can't use Zoom Active");
            return false;
        }

        if (weaponHolder.HideWeaponNow) //  for reload attack sequence breaking
        {
            Debug.Log("[Binoculars] Can't use HideWeaponNow");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Three cases. A hidden weapon, or no weapon, switches the binoculars on at once with
    /// unhideWeapon false. A weapon that is showing is first hidden by EnableBinoculars and marked
    /// to come back.
    /// </summary>
    void OnBinocularsOn()
    {
        if (weaponHolder.UsedWeapon != null)
        {
            if (weaponHolder.UsedWeapon.InHideState)
            {
                unhideWeapon = false;
                Singleton<UIManager>.Instance.OnBinocularsOn();
                // When the camera is frozen, this locker unlocks input so that the player can look
                // through the binoculars.
                if (FPCamera.StateEnabled("Freeze"))
                    EventManager.Instance.UnlockInput(this);
                FPCamera.SetState("Binocular");
                FPController.SetState("Zoom");

                return;
            }
            else
            {
                unhideWeapon = true;

                StartCoroutine(EnableBinoculars());
            }
        }
        else
        {
            unhideWeapon = false;
            Singleton<UIManager>.Instance.OnBinocularsOn();
            if (FPCamera.StateEnabled("Freeze"))
                EventManager.Instance.UnlockInput(this);
            FPCamera.SetState("Binocular");
            FPController.SetState("Zoom");
        }
    }

    void OnBinocularsOff()
    {
        // The flag is copied first, because UnHideWeapon clears it and the UI still needs to know
        // whether the weapon returns.
        bool unhide = unhideWeapon;
        if (unhideWeapon)
        {
            UnHideWeapon();
        }

        FPCamera.SetState("Binocular", false);
        FPController.SetState("Zoom", false);

        Singleton<UIManager>.Instance.OnBinocularsOff(unhide, unhide);
    }

    IEnumerator EnableBinoculars()
    {
        // Waits for the hide coroutine to finish, so the binocular view never shows with the
        // weapon still on screen.
        yield return StartCoroutine(weaponHolder.Hide());
        Singleton<UIManager>.Instance.OnBinocularsOn();
        if (FPCamera.StateEnabled("Freeze"))
            EventManager.Instance.UnlockInput(this);
        FPCamera.SetState("Binocular");
        FPController.SetState("Zoom");
    }

    /// <summary>
    /// Only purchases are handled. The buyer is told whether the money covered the price.
    /// </summary>
    void Window_OnShopAction(object sender, ShopArgs shopAction)
    {
        if (shopAction.type == Window.Type.Buy)
        {
            if (Money >= shopAction.price)
            {
                // If the price has a fraction, it is compared in full but charged truncated: 100
                // money and a price of 40.5 leave 60.
                Money -= (int)shopAction.price;
                shopAction.success(true);
            }
            else
            {
                shopAction.success(false);
            }
        }
    }

    #endregion

    /// <summary>
    /// Freezing turns gameplay input off and stops the controller. Unfreezing puts back the zoomed
    /// or the normal sensitivity, depending on the input's Zoom state.
    /// </summary>
    void PlayerFreeze(bool enable)
    {
        m_input.AllowGameplayInput = !enable;
        FPController.Stop();

        if (!enable)
        {
            if (m_input.StateEnabled("Zoom"))
            {
                m_input.MouseLookSensitivity = zoomSensivity * 0.2f;
            }
            else
            {
                m_input.MouseLookSensitivity = m_sensivity;
            }
        }
    }

    void EnableDamage()
    {
        DamageHandler.enabled = true;
    }

    /// <summary>
    /// Dead or airborne players make no footsteps. The ground is found with a downward ray from the
    /// player's position.
    /// </summary>
    void PlayFootStepSound()
    {
        if (FPPlayer.Dead.Active)
            return;
        if (!FPController.Grounded)
            return;

        RaycastHit hit;

        if (Physics.Raycast(new Ray(transform.position, Vector3.down), out hit))
        {
            Texture texture = null;
            int i = -1;

            // Check surface id first
            SurfaceIdentifier identifier = hit.transform.gameObject.GetComponent<SurfaceIdentifier>();

            // A SurfaceIdentifier id is used first. Then a renderer texture, which comes from a
            // FootstepTextureProvider if there is one. Then the terrain splat texture at the
            // player's position.
            if (identifier != null)
            {
                i = identifier.Id;
            }
            else
            {
                // If it doesn't exist then check material
                Renderer objectRenderer = hit.transform.gameObject.GetComponent<Renderer>();
                if (objectRenderer != null)
                {
                    FootstepTextureProvider footstepTextureProvider = objectRenderer.GetComponent<FootstepTextureProvider>();

                    if (footstepTextureProvider)
                    {
                        texture = footstepTextureProvider.GetTextureAtPosition(hit);
                    }
                    else
                    {
                        texture = objectRenderer.material.mainTexture;
                    }
                }
                else if (FPController.Terrain != null)
                {
                    // The terrain index is used only when it lies inside the splat prototype
                    // array; an index outside it leaves the texture null.
                    i = FootStepManager.GetTerrainTextureId(transform.position, FPController.Terrain);
                    if (i >= 0 && i < FPController.Terrain.terrainData.splatPrototypes.Length)
                    {
                        texture = FPController.Terrain.terrainData.splatPrototypes[i].texture;
                    }
                }
            }
            float pitch = 0;
            float volume = 1;
            // Without a FootStepManager the source keeps its previous clip, and pitch stays at 0
            // and volume at 1.
            if (FootStepManager.Instance != null)
            {
                m_AudioSource.clip = FootStepManager.Instance.GetClip(i, texture, fpController.MoveDirection.magnitude, out pitch, out volume);
            }
            if (m_AudioSource.clip != null)
            {
                m_AudioSource.pitch = pitch;
                m_AudioSource.volume = volume;
                m_AudioSource.Play();
            }
        }
        else
        {
            Debug.Log("Err");
        }
    }

    /// <summary>
    /// The weapon sway gets the flat speed from Update only when a weapon is held.
    /// </summary>
    void MoveWeapon(float speed)
    {
        if (weaponHolder.UsedWeapon != null)
        {
            weaponHolder.Move(speed);
        }
    }

    void EnableWeapon()
    {
        if (weaponHolder.UsedWeapon != null)
        {
            weaponHolder.UsedWeapon.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The weapon's object is deactivated at death; EnableWeapon in Reborn turns it back on.
    /// </summary>
    void DisableWeapon()
    {
        if (weaponHolder.UsedWeapon != null)
        {
            weaponHolder.UsedWeapon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// For a sniper weapon the weapon camera stops drawing while scope zoom is on, and draws again
    /// when SniperZoom(false) arrives from ZoomOff.
    /// </summary>
    void HideSniper(bool enable)
    {
        if (IsSniper())
        {
            WeaponCamera.Instance.SetWeaponRenderingState(!enable);
        }
    }

    void Save()
    {
        PlayerSaveManager.AddSave("the game has been failed", isGameFailed);
        PlayerSaveManager.AddSave("hp", this.DamageHandler.CurrentHealth);
        PlayerSaveManager.AddSave("energy", energyHandler.Energy);
        PlayerSaveManager.AddSave("energyratio", energyHandler.ConsumingRatio);
        // Money is saved as a float, so Load casts it back to int.
        PlayerSaveManager.AddSave("playermoney", (float)Money);
        // On the global map the map character's transform is saved as the spawn point; elsewhere
        // the player position with the camera rotation is used.
        SceneLoadManager.Instance.SaveSpawnPoint(new Transfer(new SceneReference(SceneManager.GetActiveScene().path),
            GlobalMapController.IsGlobalMapLevel ? GlobalMapCharacter.Instance.transform.position : transform.position,
            GlobalMapController.IsGlobalMapLevel ? GlobalMapCharacter.Instance.transform.rotation : FPCamera.transform.rotation));
    }

    /// <summary>
    /// These setting callbacks write the stored settings into the fields; only mouse sensitivity is
    /// pushed to the input at once.
    /// </summary>
    void SetSensetivity(float value)
    {
        m_sensivity = new Vector2(value, value);
        m_input.MouseLookSensitivity = m_sensivity;
    }

    void SetGyroSensetivity(float value)
    {
        gyroscopeSensivity = value;
    }

    void SetZommSensetivity(float value)
    {
        ZoomSensivity = value;
    }

    void Load()
    {
        // Pending DisableEnergyKit calls are cancelled, so a kit timer from before a load or
        // rebirth doesn't change GrowthSpeed afterwards.
        CancelInvoke("DisableEnergyKit");

        // Each saved value is applied only when its key exists; otherwise the current value stays.
        if (PlayerSaveManager.HasKey("the game has been failed"))
        {
            isGameFailed = PlayerSaveManager.LoadSave<bool>("the game has been failed");
        }

        if (PlayerSaveManager.HasKey("hp") && DamageHandler != null)
        {
            DamageHandler.SetCurrentHealth(PlayerSaveManager.LoadSave<float>("hp"));
        }

        if (PlayerSaveManager.HasKey("energy") && energyHandler != null)
        {
            energyHandler.Energy = PlayerSaveManager.LoadSave<float>("energy");
        }

        if (PlayerSaveManager.HasKey("energyratio"))
        {
            energyHandler.ConsumingRatio = PlayerSaveManager.LoadSave<float>("energyratio");
        }


        // The current field values are passed as defaults, so a setting that was never stored
        // keeps what the inspector or input gave.
        SettingsController.Instance.GetSetting("sensetivity", m_sensivity.x).SubscribeAndUpdate(SetSensetivity);
        SettingsController.Instance.GetSetting("gyroscopesensivity", 1f).SubscribeAndUpdate(SetGyroSensetivity);
        SettingsController.Instance.GetSetting("zoomsensivity", ZoomSensivity).SubscribeAndUpdate(SetZommSensetivity);



        // A float holds integers exactly only up to 16,777,216, so larger saved amounts come back
        // rounded.
        if (PlayerSaveManager.HasKey("playermoney"))
        {
            Money = (int)PlayerSaveManager.LoadSave<float>("playermoney");
        }
        else
        {
            Money = (int)defaultMoneyAmount;
        }
    }

    #region Attack

    /// <summary>
    /// Attacking needs a weapon that may be shown, a held weapon that accepts conditional use if it
    /// has such a check, and a controller that is not frozen.
    /// </summary>
    bool CanAttack()
    {
        if (!weaponHolder.CanUnhideWeapon)
        {
            return false;
        }

        if (UsedWeapon == null)
        {
            return false;
        }

        IConditionalUsageWeapon conditionalUsageWeapon = UsedWeapon as IConditionalUsageWeapon;
        if (conditionalUsageWeapon != null)
        {
            if (!conditionalUsageWeapon.CanBeUsed())
            {
                return false;
            }
        }

        if (FPController.StateEnabled("Freeze"))
        {
            return false;
        }

        return true;
    }

    void FireOn()
    {
        // Firing ends a sprint and snaps the camera zoom when the trigger is pulled.
        FPPlayer.Run.TryStop(true);
        weaponHolder.FireWeapon(true);
        FPCamera.SnapZoom();
    }

    void FireOff()
    {
        weaponHolder.FireWeapon(false);
    }

    /// <summary>
    /// Only weapons that handle empty fire and whose object is active react to a refused attack or
    /// reload.
    /// </summary>
    void FireEmpty()
    {
        IFireEmptyHandler weapon = weaponHolder.UsedWeapon as IFireEmptyHandler;
        if (weapon != null)
        {
            if (weaponHolder.UsedWeapon.gameObject.activeSelf)
            {
                weapon.OnEmptyFire();
            }
        }
    }

    #endregion

    #region Reload

    /// <summary>
    /// The checks run in order: frozen input, death, a throw that blocks shooting, a non-reloadable
    /// or hidden weapon, and last the weapon's own reload test.
    /// </summary>
    bool CanReload()
    {
        if (EventManager.Instance.IsInputFreezed)
        {
            return false;
        }

        if (FPPlayer.Dead.Active)
        {
            return false;
        }

		// Блокируем перезарядку при метании гранат
        if (thrower != null && thrower.IsBlockingShoots)
        {
            return false;
        }
        
        IReloadableWeapon weapon = weaponHolder.UsedWeapon as IReloadableWeapon;
        if (weapon == null)
        {
            return false;
        }

        if (weaponHolder.UsedWeapon.InHideState)
        {
            return false;
        }

        if (!weapon.CanReload())
        {
            return false;
        }

        return true;
    }

    void ReloadWeapon()
    {
        // The conditions are checked again before the reload starts.
        if (!CanReload())
            return;

        FPPlayer.Zoom.Stop();

        weaponHolder.Reload();
    }

    #endregion

    #region Hide, Unhide

    /// <summary>
    /// Toggles the weapon by hand, and does nothing during binoculars, an ongoing hide, climbing or
    /// with no weapon. It doesn't touch unhideWeapon, so a weapon hidden this way isn't brought
    /// back by the climb or binocular paths.
    /// </summary>
    public void SwitchWeaponHideState()
    {
        if (FPPlayer.Binoculars.Active)
            return;

        if (weaponHolder.HideWeaponNow)
        {
            return;
        }

        if (weaponHolder.UsedWeapon == null)
        {
            return;
        }

        if (FPPlayer.Climb.Active)
        {
            return;
        }

        if (weaponHolder.UsedWeapon.InHideState)
        {
            weaponHolder.Unhide();
        }
        else
        {
            ResetZoom();
            StartCoroutine(weaponHolder.Hide());
        }
    }

    /// <summary>
    /// For example, when a climb starts with a rifle showing, the rifle is hidden and unhideWeapon
    /// becomes true. When the climb stops, UnHideWeapon shows it again and clears the flag.
    /// </summary>
    public void HideWeapon()
    {
        if (weaponHolder.IsHiding)
            return;

        if (weaponHolder.UsedWeapon == null)
        {
            return;
        }
        
        // An already hidden weapon clears the flag, so ending the climb or the binoculars leaves
        // it hidden.
        if (weaponHolder.UsedWeapon.InHideState)
        {
            unhideWeapon = false;
        }
        else
        {
            unhideWeapon = true;

            ResetZoom();
            StartCoroutine(weaponHolder.Hide());
        }
    }

    void UnHideWeapon()
    {
        if (!weaponHolder.CanUnhideWeapon)
        {
            return;
        }

        if (weaponHolder.UsedWeapon == null)
            return;

        if (FPPlayer.Climb.Active)
            return;
        
        // Nothing is shown while the holder forbids unhiding, with no weapon, or during a climb;
        // the flag stays set in those cases.
        if (unhideWeapon)
        {
            weaponHolder.Unhide();
            unhideWeapon = false;
        }
    }

    #endregion

    #region Next, Set, Previos Weapon

    /// <summary>
    /// Weapon cycling is skipped during a change, sniper zoom or binoculars. It stops reload and
    /// zoom, then steps the holder forward by 1; PreviosWeapon steps by -1.
    /// </summary>
    public void NextWeapon()
    {
        if (weaponHolder.ChangeWeaponNow)
        {
            return;
        }

        if (FPPlayer.Zoom.Active && IsSniper())
            return;
        if (FPPlayer.Binoculars.Active)
            return;

        if (FPPlayer.Reload.Active)
        {
            FPPlayer.Reload.Stop();
        }

        ResetZoom();

        StartCoroutine(weaponHolder.Change(PlayerWeapon.UpdateType.Next, 1));
    }

    public int WeaponStateID
    {
        get
        {
            return weaponHolder.StateID;
        }
    }

    public Weapon GetWeapon(int index)
    {
        return weaponHolder.GetWeapon(index);
    }

    public void SetWeapon(IconItem item)
    {
        if (weaponHolder.IsTheSameWeapon(item.Item))
        {
            return;
        }

        if (FPPlayer.Zoom.Active && IsSniper())
            return;

        // A negative index means the item is not among the held weapons, so nothing changes.
        int index = weaponHolder.GetWeaponIndex(item.Item);

        if (index < 0)
        {
            // What a creazy cow! It's negative!
            return;
        }

        if (weaponHolder.ChangeWeaponNow)
        {
            return;
        }

        if (FPPlayer.Binoculars.Active)
            return;

        if (FPPlayer.Reload.Active)
        {
            FPPlayer.Reload.Stop();
        }

        ResetZoom();
        StartCoroutine(weaponHolder.Change(PlayerWeapon.UpdateType.Set, index));
    }

    public void PreviosWeapon()
    {
        if (weaponHolder.ChangeWeaponNow)
        {
            return;
        }

        if (FPPlayer.Zoom.Active && IsSniper())
            return;
        if (FPPlayer.Binoculars.Active)
            return;

        if (FPPlayer.Reload.Active)
        {
            FPPlayer.Reload.Stop();
        }

        ResetZoom();
        StartCoroutine(weaponHolder.Change(PlayerWeapon.UpdateType.Next, -1));
    }																							
	#endregion

	/// <summary>
	/// All weapon-change paths stop zoom through this method before they start.
	/// </summary>
	void ResetZoom()
	{
		FPPlayer.Zoom.Stop();
	}

	#region Drop 

    void DropItem(BaseItem item)
    {
        PickUpItem pickUpItem = PickUpManager.Instance.GetPickUp(item);

        ItemSoundProvider soundProvider = ObjectManager.Instance.GetPrefab(pickUpItem.Item.PickUpPath)
            .GetComponent<ItemSoundProvider>();

        bool soundExist = soundProvider != null && soundProvider.DropSound != null;

        // On the global map no pickup is placed in the world, but the drop sound still plays.
        if (!GlobalMapController.IsGlobalMapLevel)
        {
            if (pickUpItem != null)
            {
                float distance = 2f;

                // Directions are tried in this order, each two units long: front, the two front
                // diagonals, back, the two back diagonals, then right and left.
                Vector3[] possibleDirection = new Vector3[] {
                    transform.forward,                          // perfect
                    transform.forward + transform.right,        // 45
                    transform.forward - transform.right,        // -45
                    -transform.forward,                         // 180
                    -transform.forward + transform.right,       // -180 + 45
                    -transform.forward - transform.right,       // -180 -45
                    transform.right,                            // 90
                    -transform.right                            // -90
                };

                bool success = false;
                for (int i = 0; i < possibleDirection.Length; i++)
                {
                    if (TryDropItem(pickUpItem, possibleDirection[i] * distance, item))
                    {
                        success = true;
                        break;
                    }
                }

                // When every direction is blocked, the item is dropped forward anyway.
                if (!success)
                {
                    TryDropItem(pickUpItem, transform.forward * distance, item, forcedToDrop: true);
                }
            }
        }

        // A custom drop sound goes through PlayMusic; otherwise the generic "dropItem" sound
        // plays.
        if (soundExist)
        {
            Singleton<AudioManager>.Instance.PlayMusic(soundProvider.DropSound);
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySound("dropItem");
        }
    }

    bool TryDropItem(PickUpItem pickUpItem, Vector3 direction, BaseItem item, bool forcedToDrop = false)
    {
        // Check, if there is not enough space to drop.
        RaycastHit hit;
        float downOffset = 1f;
        // The sphere starts itemRadius behind the camera and one unit lower, and is cast up to 2
        // units along the direction against dropItemLayerMask.
        if (Physics.SphereCast(
                new Ray(fpCamera.transform.position - direction.normalized * itemRadius + Vector3.down * downOffset, direction.normalized),
                itemRadius, out hit, 2f,
                dropItemLayerMask.value))
        {
            // if the hit is too close and not forced on drop - try again
            if (!forcedToDrop && hit.distance < itemRadius * 3)
            {
                // With the default itemRadius of 1 the limit is 3, more than the 2-unit cast, so
                // any hit rejects that direction unless the drop is forced.
                return false;
            }

            // On a forced drop that hits something, the throw is shortened to the hit distance.
            direction = direction.normalized * hit.distance;
        }

        // The pickup appears half a unit along the direction from a point one unit below the
        // camera.
        pickUpItem.transform.position = fpCamera.transform.position + Vector3.down * downOffset + direction.normalized * 0.5f;
        pickUpItem.Body.AddForce(direction * UnityEngine.Random.Range(1, 1), ForceMode.Impulse);

        int sign = UnityEngine.Random.value > 0.5f ? 1 : -1;
        // A spin of 10 to 99 around the up axis, with a random sign, is added so that dropped
        // items tumble.
        pickUpItem.Body.AddRelativeTorque(sign * Vector3.up * UnityEngine.Random.Range(10, 100), ForceMode.Impulse);

        // The drop is reported only after the item is placed.
        EventManager.Instance.DropItem(item);
        return true;
    }

    #endregion
	
    #region Zoom

	/// <summary>
	/// Zoom may end only on a zoomable weapon, not while a sniper rifle is firing and not while
	/// frozen.
	/// </summary>
	bool CanZoomOff()
	{	
	    if (!(weaponHolder.UsedWeapon is IZoomableWeapon))
	    {
	        return false;
	    }
	    
		if (weaponHolder.UsedWeapon != null)
		{
			SniperRifle sniper = weaponHolder.UsedWeapon as SniperRifle;
			if (sniper != null && sniper.FireNow)
			{
			    return false;
			}
		}
		
		if (FPController.StateEnabled("Freeze"))
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Zoom may start only when it is allowed, no hide is running, the weapon is zoomable and
	/// showing, no reload is active and the controller is not frozen.
	/// </summary>
	bool CanZoomOn()
    {
        if (!canZoom)
            return false;
        if (weaponHolder.IsHiding)
            return false;
        
        if (!(weaponHolder.UsedWeapon is IZoomableWeapon))
        {
            return false;
        }

        if (weaponHolder.UsedWeapon == null)
        {
            return false;
        }
        
        if (weaponHolder.UsedWeapon.InHideState)
        {
            return false;
        }

        if (FPPlayer.Reload.Active)
        {
            return false;
        }

        if (FPController.StateEnabled("Freeze"))
        {
            return false;
        }

        return true;
    }

    void ZoomOn()
    {
		if (weaponHolder.Zoom(true))
		{
			EventManager.Instance.WeaponZoom(true);
			// Sensitivity changes only when the holder really zoomed in.
			m_input.MouseLookSensitivity = zoomSensivity * 0.2f;
		}
    }

    void ZoomOff()
    {
		if (weaponHolder.Zoom(false))
		{
			EventManager.Instance.WeaponZoom(false);
			// For a sniper weapon the sniper zoom-off event also goes out, and HideSniper then
			// makes the weapon camera draw again.
			if(IsSniper())
				EventManager.Instance.SniperZoom(false);
		}
    }

    #endregion

    void OnJump()
    {
        AudioManager.Instance.PlaySound(transform, "jump");
    }

    #region Interact

    bool CanInteract()
    {
        return !FPPlayer.Zoom.Active && !FPPlayer.Binoculars.Active;
    }

    /// <summary>
    /// The activity is stopped after one use. When nothing is being looked at, it stays active.
    /// </summary>
    void OnInteract()
    {
        InteractionObject item = eyes.GetLookItem();
        if (item != null)
        {
            item.OnUse(this);
            FPPlayer.Interact.Stop();
        }
    }

    #endregion

    #region Flashlight

    /// <summary>
    /// A light that is On or Blinking turns off; any other state turns it on. The switch sound
    /// plays in both cases.
    /// </summary>
    public void FlashlightSwitch()
    {
        if (flashLight.State == FlashLight.STATE.On || flashLight.State == FlashLight.STATE.Blink)
        {
            flashLight.SetState(FlashLight.STATE.Off);
        }
        else
        {
            flashLight.SetState(FlashLight.STATE.On);
        }

        AudioManager.Instance.PlaySound(transform, "flashLightSwitch");
    }

    #endregion

    #region Cheats

    /// <summary>
    /// Asks the weapon holder to build its weapon index again.
    /// </summary>
    public void RebuildWeaponIndex()
    {
        weaponHolder.CreateWeaponIndex();
    }

    #endregion
}
