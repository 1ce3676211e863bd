/*
 * Keeps, per NPC tag, how often each dialogue was registered and the game times at which it
 * happened, and stores this in the player save as JSON. Start hooks Save to the save-game event
 * and a reload to the level-reload-end event, then waits for the item database to be Ready before
 * loading. A reload repeats that wait and load, dropping unsaved changes. Load replaces the Info
 * object, so callers should read Info again rather than keep an old reference.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

public class DialogueInfoHolder : MonoBehaviour
{
    /// <summary>
    /// Serializable root: a list of per-NPC records, each holding per-dialogue entries. JsonUtility
    /// serializes their private SerializeField fields.
    /// </summary>
    [Serializable] public class DialogueInfo
    {
        [Serializable] public class DialogueData 
        {
            [Serializable] public class DialogueInfo 
            {
                [SerializeField] private string dialogue;
                [SerializeField] private int count = 0;
                [SerializeField] private List<double> dialogueTimeStamps = new List<double>();

                public string Dialogue { get => dialogue; }
                public List<double> DialogueTimeStamps { get => dialogueTimeStamps; }
                public int Count { get => count; set => count = value; }

                /// <summary>
                /// The constructor records the creation time as the first timestamp, so an entry
                /// made through RegisterDialogue holds Count + 1 timestamps: one from creation and
                /// one per registration.
                /// </summary>
                public DialogueInfo(string dialogue, double timeStamp)
                {
                    this.dialogue = dialogue;
                    this.dialogueTimeStamps.Add(timeStamp);
                }
            }

            [SerializeField] private string npcTag = "";
            [SerializeField] private List<DialogueInfo> dialoguesTags = new List<DialogueInfo>();

            public string NpcTag { get => npcTag; }
            public List<DialogueInfo> DialoguesTags { get => dialoguesTags; }

            public DialogueData(string npcTag)
            {
                this.npcTag = npcTag;
            }

            /// <summary>
            /// Linear search by exact dialogue string. With createIfNotExist false, it returns null
            /// for an unknown dialogue instead of adding one.
            /// </summary>
            public DialogueInfo GetInfo(string dialogue, bool createIfNotExist = true)
            {
                DialogueInfo info = DialoguesTags.Find((x) => x.Dialogue == dialogue);
                if (info == null && createIfNotExist)
                {
                    info = new DialogueInfo(dialogue, TimeCounter.Instance.TimeSinceStart);
                    DialoguesTags.Add(info);
                }
                return info;
            }
        }

        [SerializeField] private List<DialogueData> dialogueData = new List<DialogueData>();

        /// <summary>
        /// Creates the NPC record and the dialogue entry on first use, then bumps Count and appends
        /// the current TimeSinceStart, re-sorting so the timestamps stay ascending.
        /// </summary>
        public void RegisterDialogue(string npc, string dialogue)
        {
            DialogueData currentNPCData = GetDialoguesInfoForNPC(npc);
            if(currentNPCData == null)
            {
                currentNPCData = new DialogueData(npc);
                dialogueData.Add(currentNPCData);
            }
            DialogueData.DialogueInfo dialogueInfo = currentNPCData.GetInfo(dialogue);
            dialogueInfo.Count += 1;
            dialogueInfo.DialogueTimeStamps.Add(TimeCounter.Instance.TimeSinceStart);
            dialogueInfo.DialogueTimeStamps.Sort();
        }

        public int GetDialoguesCount(string npc, string dialogue)
        {
            // A null or empty npc sums Count for this dialogue over every NPC record: for example,
            // 2 for one NPC and 3 for another gives 5.
            if (string.IsNullOrEmpty(npc))
            {
                // no filter by npc
                int count = 0;
                DialogueData.DialogueInfo info;
                for (int i = 0, j = dialogueData.Count; i < j; i++)
                {
                    info = dialogueData[i].GetInfo(dialogue, false);
                    if(info != null)
                    {
                        count += info.Count;
                    }
                }
                return count;
            }
            DialogueData data = GetDialoguesInfoForNPC(npc);
            if (data == null)
            {
                return 0;
            }
            // A null dialogue with a named NPC returns how many distinct dialogues that NPC has,
            // not the sum of their counts.
            if(dialogue == null)
            {
                return data.DialoguesTags.Count;
            }
            // Passing false here keeps a lookup from adding a zero-count entry, so an unknown
            // dialogue returns 0.
            DialogueData.DialogueInfo dialogueInfo = data.GetInfo(dialogue, false);
            if(dialogueInfo == null)
            {
                return 0;
            }
            return dialogueInfo.Count;
        }

        public DialogueData GetDialoguesInfoForNPC(string npc)
        {
            for(int i = 0; i < dialogueData.Count; i++)
            {
                if(dialogueData[i].NpcTag == npc)
                {
                    return dialogueData[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The caller's list is cleared and refilled with the same entry objects held here, at most
        /// one per NPC, so changes made through it change this holder's data.
        /// </summary>
        public void FillInfoForDialogue(string dialogueId, List<DialogueData.DialogueInfo> data)
        {
            if (data == null)
            {
                return;
            }
            data.Clear();
            for(int i = 0, j = dialogueData.Count; i < j; i++)
            {
                DialogueData.DialogueInfo dialogueInfo = dialogueData[i].DialoguesTags.Find((x) => x.Dialogue == dialogueId);
                if (dialogueInfo != null)
                {
                    data.Add(dialogueInfo);
                }
            }
        }
    }

    private DialogueInfo info = new DialogueInfo();

    public DialogueInfo Info { get => this.info; }

    /// <summary>
    /// Subscriptions happen before the wait, so a save during the wait writes the info created at
    /// field initialization.
    /// </summary>
    private IEnumerator Start()
    {
        EventManager.Instance.OnSaveGame += Save;
        EventManager.Instance.OnLevelReloadEnd += Reset;
        yield return StartCoroutine(WaitForDatabaseIsReady());
        Load();
    }

    private void OnDestroy()
    {
        EventManager.Instance.OnSaveGame -= Save;
        EventManager.Instance.OnLevelReloadEnd -= Reset;
    }

    private void Reset()
    {
        StartCoroutine(DoReset());
    }

    private IEnumerator DoReset()
    {
        yield return StartCoroutine(WaitForDatabaseIsReady());
        Load();
    }

    /// <summary>
    /// Polls once per end of frame until Singleton&lt;ItemDatabase&gt;.Instance.Ready is true.
    /// </summary>
    protected IEnumerator WaitForDatabaseIsReady()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        while (!Singleton<ItemDatabase>.Instance.Ready) { yield return wait; }
    }

    void Load()
    {
        // Load and Save must use the same key string.
        const string KEY = "Dialogue info";
        if (PlayerSaveManager.HasKey(KEY))
        {
            info = JsonUtility.FromJson<DialogueInfo>(PlayerSaveManager.LoadSave<string>(KEY));
        }
        else
        {
            info = new DialogueInfo();
        }
    }

    public void Save()
    {
        PlayerSaveManager.AddSave("Dialogue info", JsonUtility.ToJson(info, true));
    }
}
