/*
 * Base component for a container's item list. The list is loaded from the item save file when it
 * has an entry for the holder's key, otherwise from the SQLite item database, and otherwise from a
 * random group of the loot set. Items and QuestItemsCount load it on first use, and LoadItems does
 * the same from a coroutine once ItemDatabase is ready. While enabled, the holder answers
 * EventManager's GetBox request with itself, but only after it has loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public abstract class ItemHolder : MonoBehaviour
{
    [SerializeField]
    protected ItemsGroupSet loot;
    /// <summary>
    /// Set at the end of each loading path; Unload and ClearSave reset it.
    /// </summary>
    protected bool isLoaded;

    protected List<BaseItem> m_holder;

    [SerializeField, HideInInspector]
    protected IDKeyPair id;

    public virtual bool IsOwnerOf(IDKeyPair key)
    {
        return key == id;
    }

    /// <summary>
    /// Leaves an empty list rather than null, so Items returns it without reloading, while
    /// QuestItemsCount, AddItem and RemoveItem reload first because isLoaded is false.
    /// </summary>
    public void Unload()
    {
        isLoaded = false;
        m_holder = new List<BaseItem>();
    }

    public int QuestItemsCount
    {
        get
        {
            if (!isLoaded)
                LoadItemsImmediately();

            int result = 0;
            for (int i = 0; i < Items.Count; i++)
            {
                var item = Items[i];
                if (item != null && item.IsQuestItem)
                    result++;
            }
            return result;
        }
    }

    public List<BaseItem> Items
    {
        get
        {
            if (m_holder == null)
                LoadItemsImmediately();

            return m_holder;
        }

        set
        {
            m_holder = value;
        }
    }

    /// <summary>
    /// Key and Id joined by one space; null when no id is assigned.
    /// </summary>
    protected string SaveKey
    {
        get
        {
            if (id == null)
                return null;

            return id.Key + " " + id.Id;
        }
    }

    public IDKeyPair Id
    {
        get
        {
            return id;
        }
    }

    /// <summary>
    /// Polls once per end of frame until the database reports ready.
    /// </summary>
    protected IEnumerator WaitForDatabaseIsReady()
    {
        var wait = new WaitForEndOfFrame();

        while (!ItemDatabase.Instance.Ready)
        {
            yield return wait;
        }
    }

    protected IEnumerator LoadItems(bool useDefault = false, IDKeyPair exactKey = null)
    {
        yield return WaitForDatabaseIsReady();

        // With no explicit key, no own id and no loot set there is nothing to load, and isLoaded
        // stays false.
        if (exactKey == null && id == null && loot == null)
            yield break;

        LoadItemsImmediately(useDefault, exactKey);
    }

    /// <summary>
    /// Drops this holder's entry from the save data and clears the cached list, so the next access
    /// loads it again.
    /// </summary>
    public void ClearSave()
    {
        if (id == null)
            return;

        var saveFile = PlayerSaveManager.LoadSave<ItemSaveInfo>(ItemSaveInfo.SavePath);
        if (saveFile != null)
            saveFile.RemoveHolder(id.Id);

        m_holder = null;
        isLoaded = false;
    }

    public void LoadItemsImmediately(bool useDefault = false, IDKeyPair exactKey = null)
    {
        if (exactKey == null && id == null && loot == null)
            return;

        // An explicit key overrides the holder's own id for both save and database lookups.
        var keyToUse = exactKey == null ? id : exactKey;

        Func<List<BaseItem>> getItemsFromDatabase = () => 
        {
            if (keyToUse != null)
                return SQLite.Instance.GetItems(keyToUse.Id, true);

            return null;
        };

        List<BaseItem> items = null;

        // useDefault, or the absence of any save, reads the database directly; otherwise a save
        // entry for the key wins, with the database as fallback.
        if (useDefault || !PlayerSaveManager.HasKey(ItemSaveInfo.SavePath))
        {
            items = getItemsFromDatabase();
        }
        else
        {
            var saveFile = PlayerSaveManager.LoadSave<ItemSaveInfo>(ItemSaveInfo.SavePath);

            if (keyToUse != null && saveFile.HasHolder(keyToUse.Id))
                items = saveFile.GetHolderForId(keyToUse.Id).Items;
            else
                items = getItemsFromDatabase();

        }

        // If both sources give null, the holder rolls from its loot set, or gets an empty list
        // when it has none.
        if (items != null)
        {
            m_holder = items;
        }
        else if (loot == null)
            m_holder = new List<BaseItem>();
        else
            TrySetFromLootGroup();

        isLoaded = true;
    }

    public void TrySetFromLootGroup()
    {
        if (loot == null)
            return;

        // A null group from the loot set yields an empty list.
        var group = loot.GetRandomGroup();
        m_holder = group == null ? new List<BaseItem>() : group.GetItems();

        isLoaded = true;
    }

    protected virtual void OnEnable()
    {
        EventManager.Instance.GetBox += Get;
    }

    protected virtual void OnDisable()
    {
        EventManager.Instance.GetBox -= Get;
    }

    /// <summary>
    /// Answers GetBox requests; an unloaded holder answers null.
    /// </summary>
    protected ItemHolder Get()
    {
        if (!isLoaded)
            return null;

        return this;
    }

    public void AddItem(BaseItem item)
    {
        // Loading first means a later load cannot replace the list and lose this item.
        if (!isLoaded || m_holder == null)
            LoadItemsImmediately();

        // Still null only when LoadItemsImmediately returned early for lack of any key, id or
        // loot.
        if (m_holder == null)
        {
            Debug.LogError("Key has not been assigned to " + gameObject.name, gameObject);
            return;
        }

        if (item.IsStackable)
        {
            // An equal held entry absorbs the count, e.g. 3 held plus 2 added gives one entry of
            // 5, and the passed object is not stored.
            var itemToUpDate = m_holder.Find(i => i != null && i.Equals(item));

            if (itemToUpDate != null)
                itemToUpDate.Count += item.Count;
            else
                m_holder.Add(item);

            return;
        }

        m_holder.Add(item);
    }

    public void RemoveItem(BaseItem item)
    {
        if (!isLoaded)
            LoadItemsImmediately();

        if (item.IsStackable)
        {
            var itemToRemove = m_holder.Find((x) => x.Equals(item));

            if (itemToRemove != null)
            {
                // A matching count removes the entry; otherwise the count shrinks, e.g. 5 held
                // minus 2 leaves 3.
                if (itemToRemove.Count == item.Count)
                {
                    m_holder.Remove(itemToRemove);
                }
                else
                {
                    itemToRemove.Count -= item.Count;
                }
            }
            else
            {
                UnityEngine.Debug.LogError("Item dosn't exsist");
            }
        }
        else
        {
            // Non-stackable items are removed by the list's Equals-based search, first match only.
            m_holder.Remove(item);
        }
    }
}
