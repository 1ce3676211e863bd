/*
 * Runs an NPC the player can talk to and trade with. Awake registers it in static lookups under
 * its saver key, restores its stock id, money, markup and dialogue, and starts a coroutine that
 * flags a stock refresh whenever the game clock passes the next update time. OnUse checks
 * hostility, alert state and the player's weapon, locks input, and then either starts a cloned
 * dialogue, which Update drives each frame, or opens the shop. The shop path loads or refreshes
 * stock through UpdateItems and pays for player sales out of money. MakeSave is hooked to the save
 * event and writes back what Load reads, under matching key strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using TacticalAI;
using GalteVel;
using GalteVelDialogueSystem;

public class NPC : ItemHolder, InteractionObject, IStateMachineOwner, IAdditionalTextProvider, INpcIDProvider {
    [SerializeField]
    private bool canTrade = true;

    [SerializeField]
    private List<string> allowedTypes;

    /// <summary>
    /// Stock id picked in Load or UpdateItems; -1 when neither an alternative nor the default id is
    /// available. It is saved and restored under SaveKey.
    /// </summary>
    private int currentID = -1;

    private NPCStateSaver saver;
    private Transform parent;
    private TargetScript target;

    [SerializeField]
    private bool canTalkWithEnemy;

    [SerializeField]
    private bool setRandomByDefault = true;

    /// <summary>
    /// Candidate stock ids; null entries are skipped whenever one is picked at random.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private List<IDKeyPair> alternatives;

    /// <summary>
    /// Interval between stock refreshes, in the same units as TimeCounter.HoursSinceStart.
    /// </summary>
    [SerializeField]
    private float itemsUpdateTime = 10f;

    [SerializeField]
    private float markup = 1.1f;

    [SerializeField]
    private DialogueStateMachine dialogue;

    /// <summary>
    /// Used instead of dialogue when the player's game is failed and this field is assigned.
    /// </summary>
    [SerializeField]
	private DialogueStateMachine failedGameDialogue;

    [SerializeField]
    protected UnityEngine.Events.UnityEvent onInteractionStart;

    [SerializeField]
    protected UnityEngine.Events.UnityEvent onInteractionFinish;

    [SerializeField]
    protected UnityEngine.Events.UnityEvent onSeenByPlayer;

    /// <summary>
    /// Per-conversation clone of the chosen dialogue; while it is non-null, OnUse does nothing.
    /// </summary>
    private DialogueStateMachine runtimeDialogue;

    /// <summary>
    /// Range for the money rerolled on each stock refresh.
    /// </summary>
    [Header("Money:")]
    [SerializeField]
    private float minMoney = 3000;

    [SerializeField]
    private float maxMoney = 8000;

    #region Messages
    [Header("Messages:")]
    [SerializeField]
    private Localization.LocalizedStringBundle cantTalkInAlertedState;

    [SerializeField]
    private Localization.LocalizedStringBundle cantTalkWithWeapon;
    #endregion

    #region Fields
    [Header("Character:")]

    [SerializeField]
    private Localization.LocalizedStringBundle m_name;

    [SerializeField]
    private UnityEngine.Color additionalTextColor = UnityEngine.Color.yellow;

    [SerializeField]
    private Sprite m_icon;

    [SerializeField]
    private Sprite m_photo;

    /// <summary>
    /// Current funds; shop sales and refreshes write this field directly, so only changes made
    /// through the Money setter are clamped at zero.
    /// </summary>
    [SerializeField]
    private float money;
    #endregion

    #region Sounds
    [Header("Sounds:")]
    [SerializeField]
    private AudioClip m_openSound;

    [SerializeField]
    private AudioClip m_closeSound;
    #endregion

    /// <summary>
    /// Set only for a Player actor in OnConversationStart; while non-null, the trade event
    /// subscription is live.
    /// </summary>
    private Player m_player;

    /// <summary>
    /// Quest items are always refused. Because &amp;&amp; binds tighter than ||, an empty
    /// allowedTypes accepts any other item. A non-empty list needs the item's runtime type name
    /// listed and a price above zero; e.g. with ["Weapon"], a Weapon priced 0 is refused.
    /// </summary>
    public bool WouldBuyItem(BaseItem item)
    {
        if (item.IsQuestItem)
        {
            return false;
        }

        return allowedTypes.Count == 0
            || allowedTypes.Find(x =>
            x == item.GetType().Name) != null
            && item.Price > 0;
    }

    #region Properties

    public TargetScript Target
    {
        get
        {
            return target;
        }
    }

    /// <summary>
    /// Game-clock time of the next stock refresh; the coroutine overwrites this default once the
    /// clock is ready.
    /// </summary>
    private double nextTimeToUpdate = 10;
    /// <summary>
    /// Raised by the coroutine when the refresh time passes and consumed by UpdateItems, so stock
    /// only changes when trading starts.
    /// </summary>
    private bool shouldUpdateItems;

    /// <summary>
    /// Key of the parent NPCStateSaver, or empty when there is none; used as the registry key and
    /// as the key prefix for dialogue and markup saves.
    /// </summary>
    public string CharacterId
    {
        get
        {
            if (!saver)
            {
                return string.Empty;
            }
            return saver.Key;
        }
    }

    private int? characterIdHash;
    /// <summary>
    /// Hash of CharacterId, computed on first access and then cached, so a later change of the
    /// saver's key is not reflected.
    /// </summary>
    public int CharacterIdHash
    {
        get
        {
            if (!characterIdHash.HasValue) {
                characterIdHash = CharacterId.GetHashCode();
            }
            return characterIdHash.Value;
        }
    }

    public DialogueStateMachine Dialogue
    {
        get
        {
            return dialogue;
        }
        set
        {
            dialogue = value;
        }
    }

    public float Markup
    {
        get
        {
            return markup;
        }
        set
        {
            markup = value;
        }
    }

    /// <summary>
    /// The setter clamps negative values to zero, e.g. -50 is stored as 0.
    /// </summary>
    public float Money
    {
        get
        {
            return money;
        }
        set
        {
            money = value;

            if (money < 0)
            {
                money = 0;
            }
        }
    }

    public Sprite GetPhoto
    {
        get
        {
            return m_photo;
        }
    }
    #endregion

    #region Interaction

    public Sprite GetSprite
    {
        get
        {
            return m_icon;
        }
    }

    public Localization.LocalizedStringBundle LocalizedNameBundle
    {
        get
        {
            return m_name;
        }
    }

    /// <summary>
    /// Relies on the bundle's conversion to string.
    /// </summary>
    public string GetName
    {
        get
        {
            return m_name;
        }
    }

    public StateMachine StateMachine
    {
        get
        {
            return Dialogue;
        }
    }

    public StateMachine RuntimeStateMachine
    {
        get
        {
            return runtimeDialogue;
        }
    }

    public UnityEngine.Events.UnityEvent OnStartInteraction
    {
        get
        {
            return onInteractionStart;
        }
    }

    public UnityEngine.Events.UnityEvent OnStopInteraction
    {
        get
        {
            return onInteractionFinish;
        }
    }

    Color IAdditionalTextProvider.AdditionalTextColor => additionalTextColor;
    /// <summary>
    /// Team name of the parent TargetScript, or empty when there is none or reading it throws.
    /// </summary>
    string IAdditionalTextProvider.AdditionalText
    {
        get
        {
            try
            {
                if (Target)
                {
                    return Target.Team.Name;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }

            return string.Empty;
        }
    }

    string INpcIDProvider.Id => CharacterId;
    #endregion

    #region Statics
    /// <summary>
    /// Registry by CharacterId; when two NPCs share an id, only the first one is kept.
    /// </summary>
    private static Dictionary<string, NPC> npcsById = new Dictionary<string, NPC>();
    /// <summary>
    /// Every NPC that has run Awake, in registration order, including those without an id.
    /// </summary>
    private static List<NPC> npcs = new List<NPC>();

    /// <summary>
    /// Returns null when no NPC is registered under id.
    /// </summary>
    public static NPC GetNPC(string id)
    {
        NPC npc = null;
        npcsById.TryGetValue(id, out npc);
        return npc;
    }

    /// <summary>
    /// Returns the first NPC, in the order Awake ran, that satisfies check, or null.
    /// </summary>
    public static NPC GetNPC(Func<NPC, bool> check)
    {
        for (int npcsCount = npcs.Count, i = 0; i < npcsCount; i++)
        {
            NPC npc = npcs[i];
            if (check(npc))
            {
                return npc;
            }
        }

        return null;
    }
    #endregion

    /// <summary>
    /// Runs once before the first scene loads. After each scene unload it drops registry entries
    /// whose NPC was destroyed, since those compare equal to null under Unity's object equality.
    /// Entries are collected first because removing from a Dictionary while enumerating it throws.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Init()
    {
        UnityEngine.SceneManagement.SceneManager.sceneUnloaded += (scene) =>
        {
            List<KeyValuePair<string, NPC>> toRemove = new List<KeyValuePair<string, NPC>>();
            foreach (var keyValuePair in npcsById)
            {
                if (keyValuePair.Value == null)
                {
                    toRemove.Add(keyValuePair);
                }
            }
            foreach (var rem in toRemove)
            {
                npcsById.Remove(rem.Key);
            }
        };
    }

    /// <summary>
    /// Both components are searched on this object and its parents; CharacterId depends on the
    /// saver, so the saver lookup must come before registration.
    /// </summary>
    private void Awake()
    {
        target = GetComponentInParent<TargetScript>();
        saver = GetComponentInParent<NPCStateSaver>();

        if (!string.IsNullOrEmpty(CharacterId))
        {
            if (!npcsById.ContainsKey(CharacterId))
            {
                npcsById.Add(CharacterId, this);
            }
            else
            {
                Debug.LogError("The character with id " + CharacterId + " already exists");
            }
        }
        npcs.Add(this);

        if (target)
        {
            parent = target.transform;
        }

        // Load reads CharacterId and starts the stock coroutine, so it follows the lookups and
        // registration.
        Load();
        EventManager.Instance.OnSaveGame += MakeSave;
    }

    /// <summary>
    /// Undoes the save subscription and both registrations made in Awake.
    /// </summary>
    private void OnDestroy()
    {
        EventManager.Instance.OnSaveGame -= MakeSave;
        npcsById.Remove(CharacterId);
        npcs.Remove(this);
    }

    #region Conversation
    /// <summary>
    /// Only a Player actor subscribes the trade event; OnConversationEnd and
    /// OnConversationCancelled remove it and clear m_player.
    /// </summary>
    public void OnConversationStart(Transform actor)
    {
        m_player = actor.GetComponent<Player>();

        if (m_player != null)
        {
            EventManager.Instance.OnConversationTrade += OnConversationAction;
        }
    }

    public void OnConversationEnd(Transform actor)
    {
        if (m_player != null)
        {
            EventManager.Instance.OnConversationTrade -= OnConversationAction;
            m_player = null;
        }
    }

    public void OnConversationCancelled(Transform actor)
    {
        if (m_player != null)
        {
            EventManager.Instance.OnConversationTrade -= OnConversationAction;
            m_player = null;
        }
    }

    /// <summary>
    /// Opens the shop from a conversation's trade action; UnsubscribeFromShop removes the handlers
    /// added here when the shop closes.
    /// </summary>
    public void OnConversationAction()
    {
        if (m_player != null)
        {
            EventManager.Instance.OnCloseShop += UnsubscribeFromShop;
            Window.OnShopAction += Window_OnShopAction;
            UIManager.Instance.ShowShop(this);
            AudioManager.Instance.PlaySound(m_openSound);
        }
    }

    /// <summary>
    /// Hands the stock over: it loads the stock first if needed, returns a copy and empties the
    /// holder, so an immediate second call returns an empty list.
    /// </summary>
    public List<BaseItem> GetItems()
    {
        if (!isLoaded)
        {
            LoadItemsImmediately(false, null);
        }
        
        List<BaseItem> copied = m_holder != null ? new List<BaseItem>(m_holder) : new List<BaseItem>();

        if (m_holder != null)
        {
            m_holder.Clear();
        }

        return copied;
    }

    #endregion
    #region Trading
    /// <summary>
    /// Removes the shop subscriptions and plays the close sound. While a dialogue is running, input
    /// stays locked here because OnDialogueFinished unlocks it.
    /// </summary>
    private void UnsubscribeFromShop()
    {
        EventManager.Instance.OnCloseShop -= UnsubscribeFromShop;
        Window.OnShopAction -= Window_OnShopAction;
        AudioManager.Instance.PlaySound(m_closeSound);

        if (runtimeDialogue == null)
        {
            EventManager.Instance.UnlockInput(this);
        }
    }

    private void Window_OnShopAction(object sender, ShopArgs shopAction)
    {
        if (shopAction.type == Window.Type.Sell)
        {
            // Only the player's sales are handled here: the NPC buys, pays the price and the
            // result goes back through the callback. The player's buys are not charged to it.
            if (money >= shopAction.price)
            {
                money -= shopAction.price;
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
    /// Dialogue and markup are keyed by CharacterId and skipped when it is empty; current id,
    /// update time and money are keyed by SaveKey. These key strings must match those in Load and
    /// LoadAndStartUpdatingItems exactly, including "items update time" having no leading space.
    /// </summary>
    protected virtual void MakeSave() {
	    if (!string.IsNullOrEmpty(CharacterId))
	    {
	        DialogueSaveData data = new DialogueSaveData();
	        data.CurrentDialogue = dialogue;
	        PlayerSaveManager.AddSave(CharacterId, data.Serialize());
	        PlayerSaveManager.AddSave(CharacterId + " markup", markup);
	    }

	    if (SaveKey == null)
	    {
	        return;
	    }

		PlayerSaveManager.AddSave(SaveKey + " current id", currentID);
		PlayerSaveManager.AddSave(SaveKey + "items update time", nextTimeToUpdate);
        PlayerSaveManager.AddSave(SaveKey + " money", money);
    }

    /// <summary>
    /// With no saved stock id, it picks a random non-null alternative when setRandomByDefault is on
    /// and one exists. Otherwise it takes the default id, giving -1 when that is null.
    /// </summary>
    protected virtual void Load()
    {
	    string currentIDKey = SaveKey + " current id";

        if (PlayerSaveManager.HasKey(currentIDKey))
        {
            currentID = PlayerSaveManager.LoadSave<int>(currentIDKey);
        }
        else
        {
            List<IDKeyPair> avaliableAlternatives = alternatives.FindAll(x => x != null);

            IDKeyPair desiredID = id;

            if (setRandomByDefault && avaliableAlternatives.Count > 0)
            {
                desiredID = avaliableAlternatives[UnityEngine.Random.Range(0, avaliableAlternatives.Count)];
            }

            currentID = desiredID != null ? desiredID.Id : -1;
        }

        // The refresh schedule is restored inside the coroutine, once the game clock is ready.
        StartCoroutine(LoadAndStartUpdatingItems());

        string moneyKey = SaveKey + " money";

        if (PlayerSaveManager.HasKey(moneyKey))
        {
	        // Goes through the setter, so a negative saved value loads as 0.
	        Money = PlayerSaveManager.LoadSave<float>(moneyKey);
        }

        string markupKey = CharacterId + " markup";
        if (PlayerSaveManager.HasKey(markupKey))
        {
            Markup = PlayerSaveManager.LoadSave<float>(markupKey);
        }

        string dialogueKey = CharacterId;
        if (PlayerSaveManager.HasKey(dialogueKey))
        {
	        DialogueStateMachine loaded = DialogueSaveData.Deserialize(PlayerSaveManager.LoadSave<string>(dialogueKey));
            // A saved dialogue that deserializes to null leaves the assigned one in place.
            if (loaded)
            {
                dialogue = loaded;
            }
        }
    }

    /// <summary>
    /// Waits for TimeCounter to exist and be ready, then for a random real-time delay of up to one
    /// second. It then restores or schedules the next refresh and keeps polling the clock.
    /// </summary>
    private IEnumerator LoadAndStartUpdatingItems()
    {
        while (!TimeCounter.Instance)
        {
            yield return null;
        }

        while (!TimeCounter.Instance.IsReady)
        {
            yield return null;
        }

        yield return new WaitForSecondsRealtime(UnityEngine.Random.value);

        string updateKey = SaveKey + "items update time";
        if (PlayerSaveManager.HasKey(updateKey))
        {
            nextTimeToUpdate = PlayerSaveManager.LoadSave<double>(updateKey);
        }
        else
        {
            // E.g. HoursSinceStart 5 with itemsUpdateTime 10 schedules the first refresh at 15.
            nextTimeToUpdate = TimeCounter.Instance.HoursSinceStart + itemsUpdateTime;
        }

        // Polling uses scaled time, so it stalls while Time.timeScale is 0.
        WaitForSeconds coroutineDelay = new WaitForSeconds(10f);

        yield return null;
        while (true)
        {
            while (TimeCounter.Instance.HoursSinceStart < nextTimeToUpdate)
            {
                yield return coroutineDelay;
            }

            // The next refresh counts from when this one was detected, not from the old target:
            // detected at 15.3, the next is due at 25.3. Only the flag is set here; UpdateItems
            // changes the stock.
            nextTimeToUpdate = TimeCounter.Instance.HoursSinceStart + itemsUpdateTime;
            shouldUpdateItems = true;

            yield return null;
        }
    }

    private void UpdateItems()
    {
        // First open without a pending refresh loads the stock id chosen in Load, unless the save
        // already holds the stock, which is kept under the default id.
        if (!isLoaded && !shouldUpdateItems)
        {
            bool stockSaved = id != null && PlayerSaveManager.HasKey(ItemSaveInfo.SavePath)
                && PlayerSaveManager.LoadSave<ItemSaveInfo>(ItemSaveInfo.SavePath).HasHolder(id.Id);
            IDKeyPair restoredId = stockSaved ? null : alternatives.Find(x => x != null && x.Id == currentID);
            LoadItemsImmediately(false, restoredId != null ? restoredId : id);
        }

        // Without a pending refresh, the stock is left as it is.
        if (!shouldUpdateItems)
        {
            return;
        }

        shouldUpdateItems = false;

        // A refresh always picks at random among non-null alternatives, regardless of
        // setRandomByDefault, and falls back to the default id.
        List<IDKeyPair> avaliableAlternatives = alternatives.FindAll(x => x != null);

        IDKeyPair chosenId = avaliableAlternatives.Count > 0 ? avaliableAlternatives[UnityEngine.Random.Range(0, avaliableAlternatives.Count)] : id;
        currentID = chosenId != null ? chosenId.Id : -1;

        // Random.Range on floats includes both ends, and the cast truncates, e.g. 4521.7 becomes
        // 4521.
        money = (int)UnityEngine.Random.Range(minMoney, maxMoney);

        LoadItemsImmediately(true, chosenId);
    }


    #region Use
    /// <summary>
    /// Ignored while a conversation is open. force skips the enemy, weapon and CanInteract checks,
    /// but not the alert check, which only shows a message.
    /// </summary>
    public void OnUse(Player player, bool force)
    {
        if (runtimeDialogue != null)
        {
            return;
        }

        if (target != null
            && !force
            && !canTalkWithEnemy)
        {
            if (TargetScript.IsEnemies(target, player.TargetScript))
            {
                return;
            }
        }

        // The AI comes from the parent TargetScript's object, so an NPC without one is never
        // treated as alerted.
        BaseScript ai = parent ? parent.GetComponent<BaseScript>() : null;

        if (ai && ai.IsAlerted)
        {
            UIManager.Instance.ShowText(cantTalkInAlertedState);
        }
        else if (!force && player.UsedWeapon != null && !player.UsedWeapon.InHideState)
        {
            UIManager.Instance.ShowText(cantTalkWithWeapon);
        }
        else if (!force && !CanInteract(player))
        {
            return;
        }
        else
        {
            // Input stays locked until OnDialogueFinished or the shop's close releases it; with
            // neither a dialogue nor trading, it is released at once.
            EventManager.Instance.LockInput(this);
            if (Dialogue)
            {
                StartDialogue(player);
            }
            else if (canTrade)
            {
                StartTrading();
            }
            else
            {
                EventManager.Instance.UnlockInput(this);
            }
        }
    }

    public void OnUse(Player player)
    {
        OnUse(player, false);
    }

    /// <summary>
    /// The player object must carry a DialogueInfoHolder, since its Info is used without a null
    /// check.
    /// </summary>
    private void StartDialogue(Player player)
    {
        DialogueStateMachine toStart = dialogue;
		if (Player.Instance.IsGameFailed && failedGameDialogue)
		{
			toStart = failedGameDialogue;
		} 

        player.GetComponent<DialogueInfoHolder>().Info.RegisterDialogue(CharacterId, toStart.DialogueID);

        // Deletes a clone left from an earlier conversation before making a new one.
        if (runtimeDialogue)
        {
            runtimeDialogue.Delete();
            runtimeDialogue = null;
        }

        UIManager.Instance.IsVisible = false;

        // Update drives this clone, not the assigned dialogue, and OnDialogueFinished deletes it.
        runtimeDialogue = toStart.Clone(gameObject) as DialogueStateMachine;
        runtimeDialogue.SelectedWindow = DialogueWindowsManager.Instance.GetDialogueWindow(typeof(MainDialogueWindow));
        runtimeDialogue.SelectedWindow.IsVisible = true;
        MainDialogueWindow mainWindow = runtimeDialogue.SelectedWindow as MainDialogueWindow;
        mainWindow.OnDialogueFinished.AddListener(OnDialogueFinished);
        // The buttons are switched on while the trading button is found and wired to StartTrading,
        // and are then left on only if canTrade.
        mainWindow.SetBottomButtonsState(true);
        mainWindow.GetComponentInChildren<StartTradingButton>().AddListener(StartTrading);
        mainWindow.SetBottomButtonsState(canTrade);

        // Copies every language of the NPC's name onto the dialogue's statement author, then every
        // language of the player's name onto its variant author.
        for (int i = 0; i < m_name.StringsCount; i++)
        {
            var name = m_name.GetString(i);
            runtimeDialogue.DefaultStatementAuthor.SetLocalization(name.Value, name.Language);
        }

        for (int i = 0; i < player.PlayerName.StringsCount; i++)
        {
            var name = player.PlayerName.GetString(i);
            runtimeDialogue.DefaultVariantAuthor.SetLocalization(name.Value, name.Language);
        }
        onInteractionStart.Invoke();
    }

    /// <summary>
    /// Reads the window before deleting the clone, then restores the HUD, unlocks input, clears the
    /// trading button and raises onInteractionFinish. It does nothing when no dialogue is running.
    /// </summary>
    private void OnDialogueFinished()
    {
        if (runtimeDialogue == null)
        {
            return;
        }

        MainDialogueWindow mainWindow = runtimeDialogue.SelectedWindow as MainDialogueWindow;
        mainWindow.OnDialogueFinished.RemoveListener(OnDialogueFinished);
        UIManager.Instance.IsVisible = true;
        EventManager.Instance.UnlockInput(this);
        mainWindow.SetBottomButtonsState(true);
        runtimeDialogue.SelectedWindow.GetComponentInChildren<StartTradingButton>().Clear();
        runtimeDialogue.Delete();
        runtimeDialogue = null;
        onInteractionFinish.Invoke();
    }

    /// <summary>
    /// Runs a full garbage collection and starts unloading unused assets before UpdateItems loads
    /// or refreshes the stock.
    /// </summary>
    public void StartTrading()
    {
        if (!canTrade)
        {
            return;
        }

        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        UpdateItems();

        isTrading = true;
        UIManager.Instance.IsVisible = true;
        // When trading from inside a dialogue, the dialogue window is hidden, and OnShopClosed
        // shows it again when the shop closes.
        if (runtimeDialogue)
        {
            runtimeDialogue.SelectedWindow.IsVisible = false;
            EventManager.Instance.OnCloseShop += OnShopClosed;
        }
        EventManager.Instance.OnCloseShop += UnsubscribeFromShop;
        Window.OnShopAction += Window_OnShopAction;
        UIManager.Instance.ShowShop(this);
        AudioManager.Instance.PlaySound(m_openSound);
    }

    /// <summary>
    /// It removes its own subscription only while a dialogue is running, which is the only case in
    /// which StartTrading added it.
    /// </summary>
    public void OnShopClosed()
    {
        isTrading = false;
        if (!runtimeDialogue)
        {
            return;
        }
        runtimeDialogue.SelectedWindow.IsVisible = true;
        UIManager.Instance.IsVisible = false;
        EventManager.Instance.OnCloseShop -= OnShopClosed;
    }

    private bool isTrading;

    /// <summary>
    /// Advances the running dialogue clone once per frame.
    /// </summary>
    private void Update()
    {
        if (runtimeDialogue != null)
        {
            runtimeDialogue.Update();
        }
    }
    #endregion

    /// <summary>
    /// Allows interaction when there is no parent, no TargetScript on it, or no AI. Otherwise it
    /// refuses enemies unless canTalkWithEnemy is set, and refuses while the AI is in battle or
    /// alerted.
    /// </summary>
    public bool CanInteract(Player player)
    {
        if (parent)
        {
            TargetScript my = parent.GetComponent<TargetScript>();
            if (my == null)
            {
                return true;
            }

            if (!canTalkWithEnemy && TargetScript.IsEnemies(my, player.TargetScript))
            {
                return false;
            }

            BaseScript ai = parent.GetComponent<BaseScript>();

            if (ai == null)
            {
                return true;
            }

            return !ai.IsInBattle && !ai.IsAlerted;
        }

        return true;
    }

    /// <summary>
    /// Claims the default id and every alternative.
    /// </summary>
    public override bool IsOwnerOf(IDKeyPair key)
    {
        return key == id || alternatives.Contains(key);
    }

    void InteractionObject.OnSeenByPlayer()
    {
        onSeenByPlayer.Invoke();
    }
}
