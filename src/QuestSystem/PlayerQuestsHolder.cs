/*
 * Keeps the player's quest progress. Each started quest is stored as a pair of its asset and a
 * runtime clone parented to this object, alongside completed quests, each quest's last reported
 * state name and the tick layers switched off. Start waits for the item database, then Load
 * rebuilds everything from saved keys and a coroutine keeps updating tick layers and the clones
 * relevant to the active scene. Save writes the same keys back. Runtime copies of GalteVel
 * databases are also created, merged with saved data and served here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using GalteVel;

namespace QuestSystem
{
    /// <summary>
    /// Класс содержащий ссылки на активные квесты
    /// </summary>
    public class PlayerQuestsHolder : Singleton<PlayerQuestsHolder>, IStateMachineOwner, IStateChangeListener
    {
        /// <summary>
        /// Seconds waited between update passes and between batches of quest updates. The value is
        /// read into delay only when DoReload runs, so a change takes effect on the next reload.
        /// </summary>
        [SerializeField]
        private float questUpdateDelay = 0.5f;

        /// <summary>
        /// Used only in the editor: these quests are started on every Load, after the save has been
        /// restored.
        /// </summary>
        [SerializeField]
        private List<QuestStateMachine> questToStart = new List<QuestStateMachine>();

        /// <summary>
        /// Used only in the editor: these quests are completed on every Load, one frame later,
        /// through DoCompleteQuest.
        /// </summary>
        [SerializeField]
        private List<QuestStateMachine> questToComplete = new List<QuestStateMachine>();

        /// <summary>
        /// Maps a quest id to the last state name reported through OnStateUpdated or read from the
        /// save. It is written by Save and used by Restore to put each clone back on its SaveState
        /// node.
        /// </summary>
        private Dictionary<string, string> questStates = new Dictionary<string, string>();

        /// <summary>
        /// Holds quest assets, not runtime clones, of finished quests. DoCompleteQuest and Restore
        /// fill it, and Clear empties it.
        /// </summary>
        private List<QuestStateMachine> completedQuests = new List<QuestStateMachine>();

        /// <summary>
        /// Tick layers switched off through DisableTickLayer, identified by quest id and layer name
        /// so an entry still applies to fresh clones after a reload. Load replaces the list from
        /// the save.
        /// </summary>
        private List<LayerReference> deactivatedLayers = new List<LayerReference>();

        /// <summary>
        /// Текущие состояния квестов (ключом является оригинал, значением копия для конкретной сцены)
        /// </summary>
        private List<KeyValuePair<QuestStateMachine, QuestStateMachine>> activeQuests = new List<KeyValuePair<QuestStateMachine, QuestStateMachine>>();

        /// <summary>
        /// Текущие квесты, которые актуальны для текущей загруженной игровой сцены
        /// </summary>
        private List<KeyValuePair<QuestStateMachine, QuestStateMachine>> questsToUpdate = new List<KeyValuePair<QuestStateMachine, QuestStateMachine>>();

        private List<QuestStateMachine> tickLayerStateMachines = new List<QuestStateMachine>();

        private static PlayerQuestsHolder instance;

        /// <summary>
        /// Runtime copies of the GalteVel databases, keyed by Id. The field is null until
        /// LoadDatabases runs and again after Clear, which is what IsRuntimeDatabasesReady reports.
        /// </summary>
        Dictionary<string, GalteVelDatabase> databases;

        bool isInitializedAndLoaded;

        /// <summary>
        /// Clones of the quests that own tick layers, built together with tickLayers. It stays null
        /// while that list is unbuilt.
        /// </summary>
        private HashSet<QuestStateMachine> tickStateMachines;

        /// <summary>
        /// Created in DoReload before UpdateQuests starts, because that loop yields on it.
        /// </summary>
        private WaitForSeconds delay;

        /// <summary>
        /// Returns the cached instance, or searches the scene when nothing is cached or the cached
        /// object was destroyed. The result is null when no holder exists, which the quest actions
        /// check for.
        /// </summary>
        public static PlayerQuestsHolder Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }
                else
                {
                    instance = FindObjectOfType<PlayerQuestsHolder>();
                    return instance;

                }
            }
        }

        /// <summary>
        /// Callbacks run at the end of every LoadDatabases. They are held weakly, so one whose
        /// delegate was garbage collected is dropped on the next load instead of being called.
        /// </summary>
        private List<System.WeakReference> onDatabaseLoaded = new List<System.WeakReference>();

        /// <summary>
        /// Loads the databases on first use. Returns null for an id with no loaded database,
        /// including one skipped as a duplicate.
        /// </summary>
        public GalteVelDatabase GetDatabase(string id)
        {
            if (databases == null)
                LoadDatabases();
            GalteVelDatabase result = null;
            databases.TryGetValue(id, out result);
            return result;
        }

        private List<TickLayer> tickLayers;

        /// <summary>
        /// Built on first access and cached until ClearTickLayers nulls it. Quests in
        /// QuestHolderSerializedData.AvailableQuests are scanned for unlocked TickLayers, and the
        /// quests owning them are collected once each. Each owner is cloned onto this object, and
        /// the clone's unlocked tick layers are the ones updated. For example, two unlocked tick
        /// layers in one quest give one clone and two list entries.
        /// </summary>
        private List<TickLayer> TickLayers
        {
            get
            {
                if (tickLayers == null)
                {
                    var tickLayersToCheck = new List<TickLayer>();
                    for (int i = 0; i < QuestHolderSerializedData.AvailableQuests.Length; i++)
                    {
                        var layers = new List<TickLayer>(QuestHolderSerializedData.AvailableQuests[i].FindAll<TickLayer>());

                        for (int ii = 0; ii < layers.Count; ii++)
                        {
                            TickLayer layer = layers[ii];
                            if (!IsLayerLocked(layer))
                            {
                                tickLayersToCheck.Add(layer);
                            }
                        }
                    }

                    tickStateMachines = new HashSet<QuestStateMachine>();

                    foreach (var layer in tickLayersToCheck)
                    {
                        // The owner is cast with as, so an owner that is not a QuestStateMachine
                        // adds null, which the loop below skips.
                        tickStateMachines.Add(layer.Owner as QuestStateMachine);
                    }
                    HashSet<QuestStateMachine> tickStateMachinesClones = new HashSet<QuestStateMachine>();
                    tickLayers = new List<TickLayer>();

                    foreach (var stateMachine in tickStateMachines)
                    {
                        if (stateMachine == null)
                        {
                            continue;
                        }
                        QuestStateMachine stateMachineClone = (stateMachine.Clone(gameObject) as QuestStateMachine);

                        // Layers are taken from the clone and filtered against the deactivated
                        // list, so a disabled layer is not added again.
                        tickLayers.AddRange(new List<TickLayer>(stateMachineClone.FindAll<TickLayer>()).FindAll(x => !IsLayerLocked(x)));
                        tickStateMachinesClones.Add(stateMachineClone);
                    }
                    // From here on IsTickQuestStateMachine answers for these clones, and
                    // ClearTickLayers deletes them.
                    tickStateMachines = tickStateMachinesClones;
                }

                return tickLayers;
            }
        }

        /// <summary>
        /// A layer is locked when deactivatedLayers holds an entry with its layer name and its
        /// owner's quest id. Clones keep the quest id, so an asset's layer and its clone's layer
        /// match the same entry.
        /// </summary>
        private bool IsLayerLocked(TickLayer layer)
        {
            return deactivatedLayers.Find(x => x.LayerName == layer.LayerName && x.QuestId == (layer.Owner as QuestStateMachine).QuestId) != null;
        }

        /// <summary>
        /// Drops newly locked layers from an already built list. If the list is not built yet, the
        /// filter in TickLayers applies on first access.
        /// </summary>
        private void RemoveLockedTickLayers()
        {
            if (tickLayers == null)
            {
                return;
            }
            tickLayers.RemoveAll(x => IsLayerLocked(x));
        }

        public int ActiveQuestsCount { get { return activeQuests.Count; } }

        public int CompletedQuestsCount { get { return completedQuests.Count; } }

        /// <summary>
        /// Returns false until TickLayers has been built. After that it is true only for the clones
        /// created there, since the set is replaced by them.
        /// </summary>
        public bool IsTickQuestStateMachine(QuestStateMachine questStateMachine)
        {
            if (tickStateMachines == null)
            {
                return false;
            }

            return tickStateMachines.Contains(questStateMachine);
        }

        /// <summary>
        /// Records the lock by quest id and layer name and applies it to the running list at once.
        /// Save writes it, so it persists into later loads.
        /// </summary>
        public void DisableTickLayer(TickLayer layer)
        {
            LayerReference layerReference = new LayerReference((layer.Owner as QuestStateMachine).QuestId, layer.LayerName);
            deactivatedLayers.Add(layerReference);
            RemoveLockedTickLayers();
        }

        #region MonoBehaviourHandlers
        /// <summary>
        /// A finished level reload reruns Load without restarting the update loop. A change of
        /// active scene refilters questsToUpdate.
        /// </summary>
        private void OnEnable()
        {
            EventManager.Instance.OnLevelReloadEnd += Reset;
            SceneManager.activeSceneChanged += ActiveSceneChanged;
        }

        private void OnDisable()
        {
            EventManager.Instance.OnLevelReloadEnd -= Reset;
            SceneManager.activeSceneChanged -= ActiveSceneChanged;
        }

        private void ActiveSceneChanged(Scene first, Scene second)
        {
            UpdateScenesToUpdate();
        }

        /// <summary>
        /// Rebuilds questsToUpdate from activeQuests. A pair is kept when both its asset and clone
        /// are present and the asset lists the active scene or lists no scenes. It is called after
        /// every change to activeQuests so the update loop sees the change.
        /// </summary>
        private void UpdateScenesToUpdate()
        {
            questsToUpdate.Clear();
            var currentScene = SceneManager.GetActiveScene();
            foreach (var quest in activeQuests)
            {
                if (quest.Value != null && quest.Key != null && quest.Key.ShouldUpdateOnTheScene(currentScene))
                {
                    questsToUpdate.Add(quest);
                }
            }
        }

        /// <summary>
        /// Must be called Instead of Awake, since DontDestroyOnLoadHolder's singleton instance is initialized in it's Awake()
        /// </summary>
        void Start()
        {
            EventManager.Instance.OnSaveGame += Save;
            Reload();
        }

        /// <summary>
        /// Stopping all coroutines first keeps a single UpdateQuests loop running. It also cancels
        /// a pending DoReset and any DoCompleteQuest still waiting for its frame.
        /// </summary>
        void Reload()
        {
            StopAllCoroutines();
            StartCoroutine(DoReload());
        }

        /// <summary>
        /// Deletes the tick-layer clones and nulls both caches, so the next TickLayers access
        /// rebuilds them against the current deactivatedLayers.
        /// </summary>
        void ClearTickLayers()
        {
            if (tickStateMachines != null)
            {
                foreach (var stateMachine in tickStateMachines)
                {
                    if (stateMachine)
                    {
                        stateMachine.Delete();
                    }
                }
            }
            tickStateMachines = null;
            tickLayers = null;
        }

        /// <summary>
        /// Unlike Reload, this leaves the running update loop and delay in place and only reloads
        /// the data.
        /// </summary>
        void Reset()
        {
            StartCoroutine(DoReset());
        }

        IEnumerator DoReload()
        {
            // Load must not run before the item database reports Ready. delay is set before the
            // loop starts because the loop yields on it.
            yield return StartCoroutine(WaitForDatabaseIsReady());

            Load();
            delay = new WaitForSeconds(questUpdateDelay);
            StartCoroutine(UpdateQuests());
        }

        IEnumerator DoReset()
        {
            yield return StartCoroutine(WaitForDatabaseIsReady());

            Load();
        }

        /// <summary>
        /// Only the save hook is removed here. The reload and scene hooks are removed in OnDisable.
        /// </summary>
        protected void OnDestroy()
        {
            EventManager.Instance.OnSaveGame -= Save;
        }
        #endregion

        /// <summary>
        /// The index runs from 0 to CompletedQuestsCount - 1, and the entries are quest assets.
        /// </summary>
        public QuestStateMachine GetCompletedQuest(int index)
        {
            return completedQuests[index];
        }

        /// <summary>
        /// Returns at once; the quest is removed a frame later by DoCompleteQuest.
        /// </summary>
        public void CompleteQuest(QuestStateMachine quest)
        {
            StartCoroutine(DoCompleteQuest(quest));
        }

        /// <summary>
        /// Matches by QuestId, so either the asset or its runtime clone may be passed. Every active
        /// pair with that id has its clone deleted and is removed, and the quest's state name is
        /// dropped. One entry is then added to completedQuests and the scene filter is rebuilt.
        /// </summary>
        IEnumerator DoCompleteQuest(QuestStateMachine quest)
        {
            yield return null;

            var activeQuestsToDestroy = activeQuests.FindAll(x => x.Key.QuestId == quest.QuestId);

            for (int i = 0; i < activeQuestsToDestroy.Count; i++)
            {
                activeQuestsToDestroy[i].Value.Delete();
            }

            activeQuests.RemoveAll(x => x.Key.QuestId == quest.QuestId);
            questStates.Remove(quest.QuestId);
            // The original is kept, not the runtime copy that a quest completing itself hands in
            // and that was just deleted.
            completedQuests.Add(activeQuestsToDestroy.Count > 0 ? activeQuestsToDestroy[0].Key : quest);
            UpdateScenesToUpdate();
        }

        /// <summary>
        /// Matches by QuestId, so the asset and any of its clones count as the same quest.
        /// </summary>
        public bool HasActiveQuest(QuestStateMachine quest)
        {
            for (int i = 0; i < activeQuests.Count; i++)
            {
                if (activeQuests[i].Key.QuestId == quest.QuestId)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasCompletedQuest(QuestStateMachine quest)
        {
            return HasCompletedQuest(quest.QuestId);
        }

        public bool HasCompletedQuest(string id)
        {
            for (int i = 0; i < completedQuests.Count; i++)
            {
                if (completedQuests[i].QuestId == id)
                    return completedQuests[i];
            }
            return false;
        }

        /// <summary>
        /// Key is the quest asset and Value its runtime clone. The index runs up to
        /// ActiveQuestsCount - 1.
        /// </summary>
        public KeyValuePair<QuestStateMachine, QuestStateMachine> GetActiveQuest(int index)
        {
            return activeQuests[index];
        }

        /// <summary>
        /// Gives the first active quest's asset, or null when no quest is active.
        /// RuntimeStateMachine gives the clone from the same pair.
        /// </summary>
        public StateMachine StateMachine
        {
            get
            {
                if (activeQuests.Count == 0)
                {
                    return null;
                }

                return activeQuests[0].Key;
            }
        }

        public StateMachine RuntimeStateMachine
        {
            get
            {
                if (activeQuests.Count == 0)
                {
                    return null;
                }

                return activeQuests[0].Value;
            }
        }

        /// <summary>
        /// Checks once per end of frame and does not finish while ItemDatabase.Instance.Ready stays
        /// false.
        /// </summary>
        protected IEnumerator WaitForDatabaseIsReady()
        {
            var wait = new WaitForEndOfFrame();

            while (!ItemDatabase.Instance.Ready)
            {
                yield return wait;
            }
        }

        public void SubscribeOnDatabaseLoaded(System.Action action)
        {
            onDatabaseLoaded.Add(new System.WeakReference(action));
        }

        /// <summary>
        /// Each database asset in the Resources folder is instantiated, so runtime changes and
        /// merged save data land on the copy and not the asset. Each copy is stored under its Id
        /// and merged with the string saved under its prefixed key. An asset whose Id is already
        /// present makes Dictionary.Add throw; it is logged and skipped, so the first one loaded
        /// keeps that Id. Live subscribers are called last.
        /// </summary>
        void LoadDatabases()
        {
            //Fill databases
            var databasesToAdd = Resources.LoadAll<GalteVelDatabase>("Galtevel databases");

            databases = new Dictionary<string, GalteVelDatabase>();
            // This is the same prefix Save uses; the full key is the prefix followed by the
            // database Id.
            string saveKeyBase = "Database save data: ";

            for (int i = 0; i < databasesToAdd.Length; i++)
            {
                var originalDatabase = databasesToAdd[i];
                string savKey = saveKeyBase + originalDatabase.Id;

                try
                {
                    databases.Add(originalDatabase.Id, Object.Instantiate(originalDatabase));
                }
                catch (System.Exception)
                {
                    Debug.LogError("Error adding database " + originalDatabase.Id, originalDatabase);
                    continue;
                }
                //Also set original database runtime cache
                //Done here because we are almost sure at this point that all databases are unique
                originalDatabase.RuntimeDatabase = databases[originalDatabase.Id];

                if (PlayerSaveManager.HasKey(savKey))
                {
                    var savedata = PlayerSaveManager.LoadSave<string>(savKey);
                    databases[originalDatabase.Id].MergeWithSavedData(savedata);
                }
            }

            // Pruning leaves only delegates still alive. Target is still checked because a
            // collection can happen between pruning and the call.
            onDatabaseLoaded.RemoveAll(x => !x.IsAlive);

            foreach (var item in onDatabaseLoaded)
            {
                if (item.Target != null)
                {
                    (item.Target as System.Action).Invoke();
                }
            }
        }

        /// <summary>
        /// The order matters. Clear deletes the old clones and database copies, LoadDatabases makes
        /// fresh ones, Restore clones the saved quests and ClearTickLayers drops the old tick
        /// clones. deactivatedLayers is replaced before the tick list is rebuilt on its next
        /// access, and the scene filter is rebuilt once the quests are in place.
        /// </summary>
        void Load()
        {
            Clear();

            LoadDatabases();

            string questSaveKey = "Quests";
            if (PlayerSaveManager.HasKey(questSaveKey))
            {
                Debug.Log("Quests key found");
                var data = QuestHolderSerializedData.Deserialize(PlayerSaveManager.LoadSave<string>(questSaveKey));
                Restore(data);
            }
            else
            {
                Debug.Log("No quests key found");
            }

            var lockedLayersKey = "Deactivated layers";

            ClearTickLayers();

            if (PlayerSaveManager.HasKey(lockedLayersKey))
            {
                var lockedLayersJson = PlayerSaveManager.LoadSave<string>(lockedLayersKey);
                // Replaces the list object rather than refilling it, so the deserialized
                // references become the live list.
                deactivatedLayers = JsonUtility.FromJson<DeactivatedLayersData>(lockedLayersJson).References;
            }
            else
            {
                deactivatedLayers.Clear();
            }

            UpdateScenesToUpdate();

            // Outside the editor, the debug lists below are ignored.
            if (!Application.isEditor)
                return;

            for (int i = 0; i < questToStart.Count; i++)
            {
                var quest = questToStart[i];

                if (quest == null)
                    continue;

                StartQuest(quest);

            }

            for (int i = 0; i < questToComplete.Count; i++)
            {
                var quest = questToComplete[i];

                if (quest == null)
                    continue;

                // This runs a frame later, so the UpdateScenesToUpdate below still sees the quest
                // as active. DoCompleteQuest refreshes the filter itself.
                CompleteQuest(quest);
            }
            UpdateScenesToUpdate();
        }

        /// <summary>
        /// Leaves deactivatedLayers and the tick clones alone, since Load handles both afterwards.
        /// databases is set to null so GetDatabase and GetRuntimeDatabase would load again if
        /// called before LoadDatabases.
        /// </summary>
        void Clear()
        {
            for (int i = 0; i < activeQuests.Count; i++)
            {
                var quest = activeQuests[i];

                if (quest.Value)
                {
                    quest.Value.Delete();
                }
            }

            if (databases != null)
            {
                foreach (var item in databases)
                {
                    Destroy(item.Value);
                }
                databases.Clear();
                databases = null;
            }

            questStates.Clear();
            activeQuests.Clear();
            completedQuests.Clear();
        }

        /// <summary>
        /// Clones each saved quest asset onto this object. When the save holds a state name for the
        /// quest's id, the clone's ActionNode holding a SaveState with exactly that name (ordinal
        /// comparison) in an ActionsLayer becomes that layer's current node. Null entries are
        /// skipped, and a repeated id is logged and left out of activeQuests. Completed quests are
        /// appended as stored.
        /// </summary>
        void Restore(QuestHolderSerializedData data)
        {
            questStates.Clear();

            for (int i = 0; i < data.Quests.Count; i++)
            {
                var originalQuest = data.Quests[i];

                if (originalQuest == null)
                {
                    continue;
                }

                QuestStateMachine questCopy = (originalQuest.Clone(gameObject) as QuestStateMachine);
                string stateName = data.GetQuestState(questCopy.QuestId);

                if (stateName != null)
                {
                    var node = questCopy.Find<ActionNode>(x => x.GetAction(y =>
                    {
                        var saveAction = y as SaveState;
                        if (saveAction == null)
                            return false;

                        if (!(saveAction.ParentNode.ParentLayer is ActionsLayer))
                            return false;

                        return saveAction.StateName.Equals(stateName, System.StringComparison.Ordinal);
                    }));

                    if (node != null)
                    {
                        (node.ParentLayer as ActionsLayer).CurrentNode = node;
                    }

                    if (questStates.ContainsKey(questCopy.QuestId))
                    {
                        Debug.LogError("There already exists quest " + questCopy.QuestId);
                        continue;
                    }
                    questStates.Add(questCopy.QuestId, stateName);
                }

                activeQuests.Add(new KeyValuePair<QuestStateMachine, QuestStateMachine>(originalQuest, questCopy));
            }

            completedQuests.AddRange(data.CompletedQuests);
        }

        /// <summary>
        /// Loops forever. While a level loads it only waits; otherwise it updates every tick layer,
        /// then each clone in questsToUpdate, pausing after every tenth index. With 25 quests,
        /// indices 0 to 10 run, then a pause, 11 to 20, a pause, 21 to 24, and the closing pause.
        /// Because index 0 never triggers a pause, the first batch holds eleven.
        /// </summary>
        IEnumerator UpdateQuests()
        {
            while (true)
            {
                if (SceneLoadManager.Instance.LevelLoading)
                {
                    yield return delay;
                    continue;
                }

                // Reading TickLayers builds the list on the first pass after a reload.
                for (int i = 0; i < TickLayers.Count; i++)
                {
                    if (TickLayers[i])
                    {
                        TickLayers[i].UpdateLayer();
                    }
                }

                int maxCountPerTick = 10;
                // The count is reread on every iteration, so changes to questsToUpdate made during
                // a pause are picked up.
                for (int i = 0; i < questsToUpdate.Count; i++)
                {
                    var quest = questsToUpdate[i];

                    if (quest.Value == null)
                    {
                        continue;
                    }

                    quest.Value.Update();

                    if (i != 0 && i % maxCountPerTick == 0)
                    {
                        yield return delay;
                    }
                }

                yield return delay;
            }
        }

        /// <summary>
        /// Starting a quest whose id is already active adds a second pair with its own clone.
        /// </summary>
        public void StartQuest(QuestStateMachine quest)
        {
            activeQuests.Add(new KeyValuePair<QuestStateMachine, QuestStateMachine>(quest, (quest.Clone(gameObject) as QuestStateMachine)));
            UpdateScenesToUpdate();
        }

        /// <summary>
        /// Removes only the first pair whose asset has the quest's id and drops its state name.
        /// When nothing matches, an error is logged and nothing changes.
        /// </summary>
        public void CancelQuest(QuestStateMachine quest)
        {
            int index = activeQuests.FindIndex(x => x.Key.QuestId == quest.QuestId);

            if (index == -1)
            {
                Debug.LogError("There are no quest to stop");
                return;
            }

            activeQuests.RemoveAt(index);
            questStates.Remove(quest.QuestId);
            UpdateScenesToUpdate();
        }

        /// <summary>
        /// Records the latest state name under the quest's id, adding or overwriting the entry.
        /// Save writes these names and Restore uses them.
        /// </summary>
        public void OnStateUpdated(StateMachine stateMachine, string stateName)
        {
            if (!questStates.ContainsKey((stateMachine as QuestStateMachine).QuestId))
            {
                questStates.Add((stateMachine as QuestStateMachine).QuestId, stateName);
            }
            else
            {
                questStates[(stateMachine as QuestStateMachine).QuestId] = stateName;
            }
        }

        /// <summary>
        /// Writes under the keys Load reads back: one entry per runtime database, the active pairs
        /// with completed quests and state names under Quests, and the deactivated layers as JSON.
        /// </summary>
        public void Save()
        {
            string saveKeyBase = "Database save data: ";

            foreach (var database in databases)
            {
                PlayerSaveManager.AddSave(saveKeyBase + database.Key, database.Value.Serialize());
            }

            PlayerSaveManager.AddSave("Quests", new QuestHolderSerializedData().Serialize(activeQuests, completedQuests, questStates));

            var lockedLayersJson = JsonUtility.ToJson(DeactivatedLayersData.Serialize(deactivatedLayers));
            PlayerSaveManager.AddSave("Deactivated layers", lockedLayersJson);
        }

        /// <summary>
        /// Returns null outside play mode. Otherwise it loads the databases on demand and returns
        /// the copy stored under the given asset's Id, or null when that Id was not loaded.
        /// </summary>
        public GalteVelDatabase GetRuntimeDatabase(GalteVelDatabase database)
        {
            if (!Application.isPlaying)
            {
                return null;
            }

            if (databases == null)
            {
                LoadDatabases();
            }
            GalteVelDatabase result = null;
            databases.TryGetValue(database.Id, out result);
            return result;
        }

        /// <summary>
        /// True from LoadDatabases until the next Clear.
        /// </summary>
        public bool IsRuntimeDatabasesReady
        {
            get
            {
                return databases != null;
            }
        }
    }
}
