/*
 * Stores and loads game items in SQLite using two databases: a default one
 * (DefaultConnectionString) with the shipped items, scene pickups and box contents, and a save one
 * (ConnectionString) that the save methods write to. Each item type has its own table named after
 * its class, so writes take the table from GetType().Name and reads pick a factory from
 * itemFactory by that same name to turn a reader row into a BaseItem. Scene pickups live in
 * PickUpData and box contents in SceneData, both as JSON Item records that point at an item row by
 * table and Id. GetPickUp and GetItems read the default database when the save has no row for the
 * scene or box. Weapons keep their ammo in a separate AmmoItem row linked by AmmoId, so inserts
 * write the ammo first, deletes remove it first, and weapon reads join the two tables.
 */
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using UnityEngine;

public class SQLite
{
    /// <summary>
    /// Returns the single object created by the static field below. The class has no instance
    /// fields, so every caller shares only the static itemFactory and the databases; GetAllItems is
    /// static and needs no instance at all.
    /// </summary>
    public static SQLite Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Reads every row of the eleven item tables into one list, in the table order below. fromTemp
    /// picks the save database (ConnectionString), otherwise the default one. Weapon rows come
    /// through the WeaponItem+AmmoItem join, so each weapon carries its ammo, and a weapon whose
    /// AmmoId matches no ammo row is dropped by that join.
    /// </summary>
    public static List<BaseItem> GetAllItems(bool fromTemp = false)
    {
        var list = new List<BaseItem>();
        using (var connection = new SqliteConnection(
            fromTemp ? ItemDatabase.ConnectionString : ItemDatabase.DefaultConnectionString))
        {
            connection.Open();
            // The method only reads; the transaction is disposed with its block and nothing is
            // written.
            using (var transaction = connection.BeginTransaction())
            {
                using (var dbCmd = connection.CreateCommand())
                {
                    foreach (var table in new[]
                    {
                        "WeaponItem",
                        "AmmoItem",
                        "AntiradinItem",
                        "AquaItem",
                        "ArmorItem",
                        "BatteryItem",
                        "DrugItem",
                        "EnergyItem",
                        "FoodItem",
                        "GarbageItem",
                        "SpecialItem"
                    })
                    {
                        // GetAllFromTable returns the join for WeaponItem and a plain SELECT * for
                        // the others, which gives the column layout each factory reads by index.
                        dbCmd.CommandText = Cmd.GetAllFromTable(table);
                        // Declared per table so the finally below sees the reader of the current
                        // table only.
                        SqliteDataReader reader = null;
                        try
                        {
                            reader = dbCmd.ExecuteReader();
                            if (reader.HasRows)
                            {
                                ItemFactory factory = null;
                                while (reader.Read())
                                {
                                    // The lookup uses the table name; a table missing from
                                    // itemFactory logs once per row rather than once per table and
                                    // adds nothing.
                                    if (itemFactory.TryGetValue(table, out factory))
                                    {
                                        list.Add(factory.MakeItem(reader, table));
                                    }
                                    else
                                        Debug.LogError("Unknown type: " + table);
                                }
                            }

                            // Closed before the next table because dbCmd is reused for the next
                            // query.
                            reader.Close();
                        }
                        catch (SqliteException e)
                        {
                            // A failing table is logged and skipped; rows already added from
                            // earlier tables stay in the list and the loop moves on.
                            Debug.LogError(e);
                        }
                        finally
                        {
                            // Closes the reader when an exception left it open after ExecuteReader
                            // succeeded.
                            if (reader != null && !reader.IsClosed)
                                reader.Close();
                        }
                    }
                }
            }

            connection.Close();
        }

        return list;
    }

    /// <summary>
    /// Deletes the item rows that a scene's PickUpData records point at, then the scene's
    /// PickUpData rows themselves, in one transaction on the save database. Records with Id 0 or
    /// less, such as the marker written by SaveEmptyPickUp, delete no item row, but their
    /// PickUpData row goes with the rest.
    /// </summary>
    public void RemovePickUp(string sceneName)
    {
        var itemsToRemove = new List<Item>();
        using (var connection = new SqliteConnection(ItemDatabase.ConnectionString))
        {
            connection.Open();
            using (var transaction = connection.BeginTransaction())
            {
                using (var dbCmd = connection.CreateCommand())
                {
                    // The @SceneName parameter bound below stays on dbCmd for the whole method:
                    // the delete commands inline their ids and add no parameters, and DeletePickUp
                    // at the end reads this same @SceneName.
                    dbCmd.CommandText = "SELECT Item FROM PickUpData WHERE SceneName = @SceneName";
                    dbCmd.Parameters.Add(new SqliteParameter("@SceneName", sceneName));
                    SqliteDataReader reader = null;
                    try
                    {
                        // All records are collected and the reader closed before any delete runs,
                        // so dbCmd is free to run the deletes.
                        reader = dbCmd.ExecuteReader();
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                // Each row holds one JSON Item with Id, Table and Data; a JSON
                                // null gives null and is skipped.
                                var item = JsonConvert.DeserializeObject<Item>(reader.GetString(0));
                                if (item != null)
                                {
                                    itemsToRemove.Add(item);
                                }
                            }
                        }

                        reader.Close();

                        // With no records the final DeletePickUp is skipped too, so nothing in the
                        // database changes.
                        if (itemsToRemove.Count > 0)
                        {
                            foreach (var item in itemsToRemove)
                            {
                                // Skips the empty-scene marker (Id -1) and any other non-positive
                                // id.
                                if (item.Id > 0)
                                {
                                    // The weapon's ammo row is found through the weapon's AmmoId,
                                    // so the weapon row must still exist for that lookup; deleting
                                    // the weapon first would lose the link.
                                    if (item.Table.Equals("WeaponItem"))
                                    {
                                        dbCmd.CommandText = Cmd.GetWeaponAmmoId(item.Id);
                                        // If the weapon row is already gone, ExecuteScalar returns
                                        // null, Convert.ToInt32 turns that into 0, and the ammo
                                        // delete then targets Id 0.
                                        var ammoCacheId = Convert.ToInt32(dbCmd.ExecuteScalar());

                                        dbCmd.CommandText = Cmd.DeleteItem("AmmoItem", ammoCacheId);
                                        dbCmd.ExecuteNonQuery();
                                    }

                                    // The table name comes from the stored record and the id is
                                    // written into the SQL text.
                                    dbCmd.CommandText = Cmd.DeleteItem(item.Table, item.Id);
                                    dbCmd.ExecuteNonQuery();
                                }
                            }

                            // Removes every PickUpData row of the scene in one statement, using
                            // the @SceneName still bound from the first query.
                            dbCmd.CommandText = Cmd.DeletePickUp();
                            dbCmd.ExecuteNonQuery();
                        }
                    }
                    catch (SqliteException e)
                    {
                        // A SqliteException stops the remaining deletes and is logged, yet the
                        // transaction below still commits, so deletes run before the failing
                        // statement are kept.
                        Debug.LogError(e);
                    }
                    finally
                    {
                        if (reader != null && !reader.IsClosed)
                            reader.Close();
                    }
                }

                transaction.Commit();
            }

            connection.Close();
        }
    }

    /// <summary>
    /// Writes each pickup as an item row in the table of its runtime type plus a PickUpData row
    /// holding the object's position, rotation and a JSON Item pointing at the new row, all in one
    /// transaction on the save database. It only inserts, so a scene saved twice without
    /// RemovePickUp in between holds both sets of rows.
    /// </summary>
    public void SavePickUp(IList<PickUpItem> pickUp, string sceneName)
    {
        using (var connection = new SqliteConnection(ItemDatabase.ConnectionString))
        {
            connection.Open();
            using (var transaction = connection.BeginTransaction())
            {
                using (var dbCmd = connection.CreateCommand())
                {
                    for (var i = 0; i < pickUp.Count; i++)
                    {
                        // -1 means no row id captured yet; the non-weapon branch writes the
                        // PickUpData row only when the captured id is above zero.
                        var lastInsertRowId = -1;
                        // The class name doubles as the table name; it is the key itemFactory and
                        // UpdateItem use too, so InsertItem writes to the table that reads will
                        // look in.
                        var pickUpItemTableName = pickUp[i].Item.GetType().Name;

                        if (pickUp[i].Item is WeaponItem weaponItem)
                        {
                            try
                            {
                                #region Weapon

                                // The ammo row goes in first so its rowid can be bound as the
                                // weapon's AmmoId.
                                dbCmd.CommandText = Cmd.InsertItem(nameof(AmmoItem), weaponItem.Ammo);
                                dbCmd.Parameters.AddRange(weaponItem.Ammo.GetParameters());
                                dbCmd.ExecuteNonQuery();

                                // last_insert_rowid reports the latest insert on this connection,
                                // so it is read right after each insert, before the next one
                                // replaces it. Example: the ammo row gets 41, the weapon is
                                // inserted with AmmoId 41 and gets 17, and 17 is the Id the
                                // PickUpData record stores.
                                dbCmd.CommandText = Cmd.LastInsertRowId;
                                lastInsertRowId = Convert.ToInt32(dbCmd.ExecuteScalar());
                                // Drops the ammo parameters so the weapon insert binds only its
                                // own ones plus AmmoId.
                                dbCmd.Parameters.Clear();

                                dbCmd.CommandText = Cmd.InsertItem(pickUpItemTableName, weaponItem);
                                dbCmd.Parameters.AddRange(weaponItem.GetParameters());
                                // Links the weapon to the ammo row inserted above, 41 in the
                                // example.
                                dbCmd.Parameters.Add(new SqliteParameter("AmmoId", lastInsertRowId));
                                dbCmd.ExecuteNonQuery();

                                dbCmd.CommandText = Cmd.LastInsertRowId;
                                lastInsertRowId = Convert.ToInt32(dbCmd.ExecuteScalar());
                                dbCmd.Parameters.Clear();

                                // The values are given in PickUpData column order: Id, position x,
                                // y, z, rotation x, y, z, w, Item, SceneName; GetPickUp reads them
                                // back by index 0 to 9 in that order.
                                dbCmd.CommandText = Cmd.SavePickUp;
                                // NULL is passed for the Id column instead of an id from the
                                // caller.
                                dbCmd.Parameters.Add(new SqliteParameter("@Id", null));
                                dbCmd.Parameters.Add(new SqliteParameter("@PositionX",
                                    pickUp[i].transform.position.x));
                                dbCmd.Parameters.Add(new SqliteParameter("@PositionY",
                                    pickUp[i].transform.position.y));
                                dbCmd.Parameters.Add(new SqliteParameter("@PositionZ",
                                    pickUp[i].transform.position.z));
                                // Rotation is stored as the four quaternion components of
                                // transform.rotation, not as Euler angles.
                                dbCmd.Parameters.Add(new SqliteParameter("@RotationX",
                                    pickUp[i].transform.rotation.x));
                                dbCmd.Parameters.Add(new SqliteParameter("@RotationY",
                                    pickUp[i].transform.rotation.y));
                                dbCmd.Parameters.Add(new SqliteParameter("@RotationZ",
                                    pickUp[i].transform.rotation.z));
                                dbCmd.Parameters.Add(new SqliteParameter("@RotationW",
                                    pickUp[i].transform.rotation.w));
                                // The record holds the weapon's row id and table plus the item's
                                // Properties serialized with TypeNameHandling.All, so GetPickUp
                                // can restore each value's .NET type; the result is JSON nested as
                                // a string inside JSON.
                                var itemString = JsonConvert.SerializeObject(new Item(lastInsertRowId,
                                    pickUpItemTableName, JsonConvert.SerializeObject(pickUp[i].Item.Properties,
                                        new JsonSerializerSettings
                                            { TypeNameHandling = TypeNameHandling.All })));
                                dbCmd.Parameters.Add(new SqliteParameter("@Item", itemString));
                                dbCmd.Parameters.Add(new SqliteParameter("@SceneName", sceneName));
                                dbCmd.ExecuteNonQuery();

                                #endregion
                            }
                            catch (SqliteException e)
                            {
                                // A failure is logged and the loop moves to the next pickup; rows
                                // already written for this pickup, such as its ammo row, stay
                                // because the transaction still commits.
                                Debug.LogError(e);
                            }
                        }
                        else
                        {
                            // Non-weapon items need one insert only, with no linked row.
                            dbCmd.CommandText = Cmd.InsertItem(pickUpItemTableName, (pickUp[i].Item));
                            dbCmd.Parameters.AddRange(pickUp[i].Item.GetParameters());

                            try
                            {
                                dbCmd.ExecuteNonQuery();
                                dbCmd.CommandText = Cmd.LastInsertRowId;
                                lastInsertRowId = Convert.ToInt32(dbCmd.ExecuteScalar());
                                // Guards the PickUpData write on a positive row id from the insert
                                // just made.
                                if (lastInsertRowId > 0)
                                {
                                    dbCmd.CommandText = Cmd.SavePickUp;
                                    // Clears the item's insert parameters before binding the
                                    // PickUpData ones.
                                    dbCmd.Parameters.Clear();
                                    dbCmd.Parameters.Add(new SqliteParameter("@Id", null));
                                    dbCmd.Parameters.Add(new SqliteParameter("@PositionX",
                                        pickUp[i].transform.position.x));
                                    dbCmd.Parameters.Add(new SqliteParameter("@PositionY",
                                        pickUp[i].transform.position.y));
                                    dbCmd.Parameters.Add(new SqliteParameter("@PositionZ",
                                        pickUp[i].transform.position.z));
                                    dbCmd.Parameters.Add(new SqliteParameter("@RotationX",
                                        pickUp[i].transform.rotation.x));
                                    dbCmd.Parameters.Add(new SqliteParameter("@RotationY",
                                        pickUp[i].transform.rotation.y));
                                    dbCmd.Parameters.Add(new SqliteParameter("@RotationZ",
                                        pickUp[i].transform.rotation.z));
                                    dbCmd.Parameters.Add(new SqliteParameter("@RotationW",
                                        pickUp[i].transform.rotation.w));
                                    // Same record format as the weapon branch, with the new item's
                                    // row id.
                                    var itemString = JsonConvert.SerializeObject(new Item(lastInsertRowId,
                                        pickUpItemTableName, JsonConvert.SerializeObject(pickUp[i].Item.Properties,
                                            new JsonSerializerSettings
                                                { TypeNameHandling = TypeNameHandling.All })));
                                    dbCmd.Parameters.Add(new SqliteParameter("@Item", itemString));
                                    dbCmd.Parameters.Add(new SqliteParameter("@SceneName", sceneName));
                                    dbCmd.ExecuteNonQuery();
                                }
                            }
                            catch (SqliteException e)
                            {
                                // Logged per pickup; the loop continues and the commit below keeps
                                // earlier pickups.
                                Debug.LogError(e);
                            }
                        }
                    }
                }

                transaction.Commit();
            }

            connection.Close();
        }
    }


    /// <summary>
    /// Writes one PickUpData row for the scene with zero position and rotation and an Item whose Id
    /// is -1. That row makes GetPickUp's EXISTS check find the scene in the save database, so a
    /// scene with no pickups left loads empty instead of falling back to the default pickups, while
    /// readers skip the row because they keep only Ids above 0.
    /// </summary>
    public void SaveEmptyPickUp(string sceneName)
    {
        using (var connection = new SqliteConnection(ItemDatabase.ConnectionString))
        {
            try
            {
                connection.Open();

                // Same statement text as Cmd.SavePickUp, run on its own without a transaction.
                var dbCmdItem = new SqliteCommand("INSERT INTO PickUpData VALUES " +
                                                  "(@Id, @PositionX, @PositionY, @PositionZ, " +
                                                  "@RotationX, @RotationY, @RotationZ, @RotationW, " +
                                                  "@Item, @SceneName)",
                    connection);
                // An int zero is bound to each position and rotation column.
                var zero = 0;
                dbCmdItem.Parameters.Add(new SqliteParameter("@Id", null));
                dbCmdItem.Parameters.Add(new SqliteParameter("@PositionX", zero));
                dbCmdItem.Parameters.Add(new SqliteParameter("@PositionY", zero));
                dbCmdItem.Parameters.Add(new SqliteParameter("@PositionZ", zero));
                dbCmdItem.Parameters.Add(new SqliteParameter("@RotationX", zero));
                dbCmdItem.Parameters.Add(new SqliteParameter("@RotationY", zero));
                dbCmdItem.Parameters.Add(new SqliteParameter("@RotationZ", zero));
                dbCmdItem.Parameters.Add(new SqliteParameter("@RotationW", zero));
                // The second argument fills the Table field and Data stays null; readers test only
                // the -1 Id.
                var itemString = JsonConvert.SerializeObject(new Item(-1, "{}"));
                dbCmdItem.Parameters.Add(new SqliteParameter("@Item", itemString));
                dbCmdItem.Parameters.Add(new SqliteParameter("@SceneName", sceneName));
                try
                {
                    // A failed insert is logged here and the command disposed in the finally.
                    dbCmdItem.ExecuteNonQuery();
                }
                catch (SqliteException e)
                {
                    Debug.LogError(e);
                }
                finally
                {
                    if (dbCmdItem != null)
                        dbCmdItem.Dispose();
                }
            }
            finally
            {
                // The outer finally closes the connection even when Open or the command setup
                // throws.
                connection.Close();
            }
        }
    }

    /// <summary>
    /// Loads the pickups placed in a scene as PickUpItemData, each with its transform and the
    /// BaseItem built from the row its Item record points at. The save database is read when it has
    /// any PickUpData row for the scene, the default one otherwise; useDefault forces the default.
    /// Example: after SaveEmptyPickUp for a scene the save has a row, so the save is read and its
    /// only record, with Id -1, yields an empty list.
    /// </summary>
    public List<PickUpItemData> GetPickUp(string sceneName, bool useDefault = false)
    {
        var result = new List<PickUpItemData>();
        bool containsKey = false;
        // Skipping the check leaves containsKey false, which selects the default database below.
        if (!useDefault)
        {
            using (var connection = new SqliteConnection(ItemDatabase.ConnectionString))
            {
                connection.Open();
                using (var dbCmd = connection.CreateCommand())
                {
                    dbCmd.CommandText =
                        "SELECT EXISTS(SELECT * FROM PickUpData WHERE PickUpData.SceneName = @SceneName)";
                    dbCmd.Parameters.Add(new SqliteParameter("@SceneName", sceneName));
                    // EXISTS returns 0 or 1, which Convert.ToBoolean turns into false or true.
                    containsKey = Convert.ToBoolean(dbCmd.ExecuteScalar());
                }

                connection.Close();
            }
        }

        // Item rows are read through this same connection, so each record's Id is resolved in the
        // database its PickUpData row came from.
        using (var connection = new SqliteConnection(
            (containsKey) ? ItemDatabase.ConnectionString : ItemDatabase.DefaultConnectionString))
        {
            connection.Open();
            using (var dbCmd = connection.CreateCommand())
            {
                dbCmd.CommandText = "SELECT * FROM PickUpData WHERE SceneName = @SceneName";
                dbCmd.Parameters.Add(new SqliteParameter("@SceneName", sceneName));
                SqliteDataReader reader = null;
                try
                {
                    reader = dbCmd.ExecuteReader();
                    while (reader.Read())
                    {
                        // Column 8 holds the JSON Item; records with Id 0 or less, such as the
                        // empty-scene marker, and JSON nulls are skipped.
                        var item = JsonConvert.DeserializeObject<Item>(reader.GetString(8));
                        if (item != null && item.Id > 0)
                        {
                            // Runs a second command on this connection while the reader is open; a
                            // null result means no matching row or no factory, and the pickup is
                            // left out.
                            var baseItem = GetItem(connection, item);
                            if (baseItem != null)
                            {
                                // Columns 0 to 7 are the PickUpData Id, position and rotation, and
                                // column 9 the scene name, in the order SavePickUp wrote them.
                                result.Add(
                                    new PickUpItemData(
                                        reader.GetInt32(0),
                                        reader.GetFloat(1),
                                        reader.GetFloat(2),
                                        reader.GetFloat(3),
                                        reader.GetFloat(4),
                                        reader.GetFloat(5),
                                        reader.GetFloat(6),
                                        reader.GetFloat(7),
                                        reader.GetString(9),
                                        baseItem));
                                // Properties are set after the entry is added and replace the
                                // dictionary GetItem assigned: this one is read with
                                // TypeNameHandling.All, matching how SavePickUp wrote it, so
                                // values regain their types. A null Data gives an empty
                                // dictionary.
                                baseItem.Properties = item.Data == null
                                    ? new Dictionary<string, object>()
                                    : JsonConvert.DeserializeObject<Dictionary<string, object>>(
                                        item.Data, new JsonSerializerSettings
                                            { TypeNameHandling = TypeNameHandling.All });
                            }
                        }
                    }

                    reader.Close();
                }
                catch (SqliteException e)
                {
                    // A failure ends the read and logs; pickups loaded before it are still
                    // returned.
                    Debug.LogError(e);
                }
                finally
                {
                    if (reader != null && !reader.IsClosed)
                        reader.Close();
                }
            }

            connection.Close();
        }

        return result;
    }

    /// <summary>
    /// Builds one BaseItem from the row an Item record names, on the caller's open connection. A
    /// weapon is read through the WeaponItem+AmmoItem join; if several rows match, each is built
    /// and the last one kept. It returns null when no row matches or the table has no factory.
    /// </summary>
    private BaseItem GetItem(SqliteConnection connection, Item item)
    {
        BaseItem result = null;

        // Not in a using block; the finally below disposes it.
        var dbCmd = connection.CreateCommand();

        SqliteDataReader reader = null;
        if (item.Table.Equals("WeaponItem"))
        {
            // The Id and the table name from the record are written into the SQL text.
            dbCmd.CommandText =
                $"SELECT * FROM WeaponItem, AmmoItem WHERE WeaponItem.Id = {item.Id} AND AmmoItem.Id = WeaponItem.AmmoId";
        }
        else
        {
            dbCmd.CommandText = $"SELECT * FROM {item.Table} WHERE Id = {item.Id}";
        }

        try
        {
            reader = dbCmd.ExecuteReader();
            while (reader.Read())
            {
                ItemFactory factory = null;
                if (itemFactory.TryGetValue(item.Table, out factory))
                {
                    // Each matching row overwrites result, so only the last row read is returned.
                    result = factory.MakeItem(reader, item.Table);
                }
                else
                    Debug.LogError("Unknown table: " + item.Table);
            }

            reader.Close();
        }
        catch (SqliteException e)
        {
            Debug.LogError(e);
        }
        finally
        {
            if (dbCmd != null)
                dbCmd.Dispose();
            if (reader != null && !reader.IsClosed)
                reader.Close();
        }

        // Properties are read here without type information, so values come back as Json.NET's own
        // types, such as long, double or JObject; GetPickUp overwrites them with its typed read.
        if (!string.IsNullOrEmpty(item.Data))
        {
            try
            {
                var data = JsonConvert.DeserializeObject<Dictionary<string, object>>(item.Data);
                if (data != null)
                {
                    // When no row was found result is null and this line throws; the catch below
                    // logs it and null is returned.
                    result.Properties = data;
                }
            }
            catch (Exception)
            {
                Debug.LogError("Error getting item properties");
            }
        }

        return result;
    }

    /// <summary>
    /// Replaces the stored contents of each box: for each (BoxId, items) pair it deletes the item
    /// rows the box's SceneData record points at, inserts the new items and writes the new list of
    /// Item records back, in one transaction on the save database. Example: box 7 stored [Id 3
    /// WeaponItem] and now gets one FoodItem, so weapon 3's ammo and weapon 3 are deleted, the food
    /// row is inserted as, say, rowid 12, and box 7's record becomes [Id 12 FoodItem].
    /// </summary>
    public void UpdateBoxItems(IList<KeyValuePair<int, List<BaseItem>>> box)
    {
        using (var connection = new SqliteConnection(ItemDatabase.ConnectionString))
        {
            connection.Open();
            using (var transaction = connection.BeginTransaction())
            {
                using (var dbCmd = connection.CreateCommand())
                {
                    try
                    {
                        for (var i = 0; i < box.Count; i++)
                        {
                            var id = box[i].Key;

                            // ExecuteScalar returns null when the box has no SceneData row, and
                            // Convert.ToString turns that into an empty string, so a new box skips
                            // the delete step below.
                            dbCmd.CommandText = $"SELECT Item FROM SceneData WHERE SceneData.BoxId = {id}";
                            var boxString = Convert.ToString(dbCmd.ExecuteScalar());
                            if (!string.IsNullOrEmpty(boxString))
                            {
                                // A box stored as emptied holds an empty string, which also skips
                                // this step.
                                var rowIds = JsonConvert.DeserializeObject<List<Item>>(boxString);
                                if (rowIds != null)
                                {
                                    foreach (var rowId in rowIds)
                                    {
                                        #region RemoveItemsFromBox

                                        // Ammo is deleted first because its id is looked up
                                        // through the weapon row, as in RemovePickUp.
                                        if (rowId.Table.Equals("WeaponItem"))
                                        {
                                            dbCmd.CommandText = Cmd.GetWeaponAmmoId(rowId.Id);
                                            var ammoCacheId = Convert.ToInt32(dbCmd.ExecuteScalar());

                                            dbCmd.CommandText = Cmd.DeleteItem("AmmoItem", ammoCacheId);
                                            dbCmd.ExecuteNonQuery();
                                        }

                                        // Unlike RemovePickUp there is no Id check, so every
                                        // stored record triggers a delete.
                                        dbCmd.CommandText = Cmd.DeleteItem(rowId.Table, rowId.Id);
                                        dbCmd.ExecuteNonQuery();

                                        #endregion
                                    }
                                }
                            }

                            // An empty list stores an empty string for the box instead of an empty
                            // JSON list.
                            if (box[i].Value.Count > 0)
                            {
                                var rowIds = new List<Item>();
                                var itemTable = string.Empty;
                                WeaponItem weaponItem = null;
                                foreach (var itemToSave in box[i].Value)
                                {
                                    #region SaveItemsToBox

                                    // The runtime class name picks the table, as in SavePickUp.
                                    itemTable = itemToSave.GetType().Name;
                                    weaponItem = itemToSave as WeaponItem;
                                    if (weaponItem != null)
                                    {
                                        // The ammo insert comes first so its rowid can be bound as
                                        // AmmoId.
                                        dbCmd.CommandText = Cmd.InsertItem(nameof(AmmoItem), weaponItem.Ammo);
                                        dbCmd.Parameters.AddRange(weaponItem.Ammo.GetParameters());
                                        dbCmd.ExecuteNonQuery();

                                        dbCmd.CommandText = Cmd.LastInsertRowId;
                                        // last_insert_rowid is read right after each insert,
                                        // before the next insert replaces it.
                                        var rowId = Convert.ToInt32(dbCmd.ExecuteScalar());
                                        dbCmd.Parameters.Clear();

                                        dbCmd.CommandText = ($"{Cmd.InsertItem(itemTable, weaponItem)}");
                                        dbCmd.Parameters.AddRange(weaponItem.GetParameters());
                                        dbCmd.Parameters.Add(new SqliteParameter("AmmoId", rowId));
                                        dbCmd.ExecuteNonQuery();

                                        dbCmd.CommandText = Cmd.LastInsertRowId;
                                        rowId = Convert.ToInt32(dbCmd.ExecuteScalar());
                                        // The record keeps the weapon's row id, not the ammo's;
                                        // Properties are serialized here without type names,
                                        // unlike SavePickUp.
                                        rowIds.Add(new Item(rowId, itemTable,
                                            JsonConvert.SerializeObject(itemToSave.Properties)));
                                    }
                                    else
                                    {
                                        dbCmd.CommandText = Cmd.InsertItem(itemTable, (itemToSave));
                                        dbCmd.Parameters.AddRange(itemToSave.GetParameters());
                                        dbCmd.ExecuteNonQuery();

                                        dbCmd.CommandText = Cmd.LastInsertRowId;
                                        var rowId = Convert.ToInt32(dbCmd.ExecuteScalar());
                                        rowIds.Add(new Item(rowId, itemTable,
                                            JsonConvert.SerializeObject(itemToSave.Properties)));
                                    }

                                    // Clearing after each item keeps one insert's parameters from
                                    // reaching the next.
                                    dbCmd.Parameters.Clear();

                                    #endregion
                                }

                                dbCmd.Parameters.Clear();
                                // COUNT chooses between UPDATE and INSERT, so saving a box again
                                // changes its existing row rather than adding another.
                                dbCmd.CommandText = $"SELECT COUNT(*) FROM SceneData WHERE SceneData.BoxId = {id}";
                                if (Convert.ToInt32(dbCmd.ExecuteScalar()) > 0)
                                {
                                    dbCmd.CommandText =
                                        $"UPDATE SceneData SET Item = @Item WHERE SceneData.BoxId = {id}";
                                    dbCmd.Parameters.Add(
                                        new SqliteParameter("@Item", JsonConvert.SerializeObject(rowIds)));
                                    dbCmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    dbCmd.CommandText = "INSERT INTO SceneData VALUES (@Id, @BoxId, @Item)";
                                    // NULL is passed for the Id column; BoxId and the list fill
                                    // the rest.
                                    dbCmd.Parameters.Add(new SqliteParameter("@Id", null));
                                    dbCmd.Parameters.Add(new SqliteParameter("@BoxId", id));
                                    var rowIdsString = JsonConvert.SerializeObject(rowIds);
                                    dbCmd.Parameters.Add(new SqliteParameter("@Item", rowIdsString));
                                    dbCmd.ExecuteNonQuery();
                                }
                            }
                            else
                            {
                                // Clears parameters left from the delete step before the upsert
                                // binds @Item.
                                dbCmd.Parameters.Clear();

                                dbCmd.CommandText = $"SELECT COUNT(*) FROM SceneData WHERE SceneData.BoxId = {id}";
                                if (Convert.ToInt32(dbCmd.ExecuteScalar()) > 0)
                                {
                                    dbCmd.CommandText =
                                        $"UPDATE SceneData SET Item = @Item WHERE SceneData.BoxId = {id}";
                                    // An empty string marks a box as emptied; GetItems then finds
                                    // the row in the save and returns an empty list instead of the
                                    // default contents.
                                    dbCmd.Parameters.Add(new SqliteParameter("@Item", string.Empty));
                                    dbCmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    dbCmd.CommandText = "INSERT INTO SceneData VALUES (@Id, @BoxId, @Item)";
                                    dbCmd.Parameters.Add(new SqliteParameter("@Id", null));
                                    dbCmd.Parameters.Add(new SqliteParameter("@BoxId", id));
                                    dbCmd.Parameters.Add(new SqliteParameter("@Item", string.Empty));
                                    dbCmd.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                    catch (SqliteException e)
                    {
                        // A failure at any box stops the loop here and rolls the whole transaction
                        // back, so every box keeps its old stored contents.
                        Debug.LogError(e);
                        transaction.Rollback();
                        return;
                    }
                    finally
                    {
                        if (dbCmd != null)
                            dbCmd.Dispose();
                    }
                }

                // Reached only when every box succeeded; the catch above returns after its
                // rollback.
                transaction.Commit();
            }

            connection.Close();
        }
    }


    /// <summary>
    /// Loads the items stored in box id as BaseItems, from the save database when it has a
    /// SceneData row for the box and from the default database otherwise; useDefault forces the
    /// default. Each record in the box's JSON list is resolved to its row and built by the factory
    /// of its table.
    /// </summary>
    public List<BaseItem> GetItems(int id, bool useDefault = false)
    {
        List<BaseItem> result = new List<BaseItem>();
        List<Item> items = null;
        bool containsKey = false;
        if (!useDefault)
        {
            using (var connection = new SqliteConnection(ItemDatabase.ConnectionString))
            {
                connection.Open();
                using (var dbCmd = connection.CreateCommand())
                {
                    dbCmd.CommandText =
                        $"SELECT EXISTS(SELECT SceneData.Item FROM SceneData WHERE SceneData.BoxId = {id})";
                    // EXISTS returns 0 or 1; the id is an int written into the SQL text.
                    containsKey = Convert.ToBoolean(dbCmd.ExecuteScalar());
                }

                connection.Close();
            }
        }

        using (var connection = new SqliteConnection(
            (containsKey) ? ItemDatabase.ConnectionString : ItemDatabase.DefaultConnectionString))
        {
            connection.Open();
            using (var dbCmd = connection.CreateCommand())
            {
                SqliteDataReader reader = null;
                try
                {
                    // Reads the box's JSON list of Item records; ExecuteScalar gives null when the
                    // box has no row.
                    dbCmd.CommandText = Cmd.GetBoxItems(id);
                    var boxString = Convert.ToString(dbCmd.ExecuteScalar());
                    // No row or an empty string (an emptied box) leaves items null, so the result
                    // is empty.
                    if (!string.IsNullOrEmpty(boxString))
                    {
                        items = JsonConvert.DeserializeObject<List<Item>>(boxString);
                    }

                    if (items != null)
                    {
                        for (var i = 0; i < items.Count; i++)
                        {
                            // Weapons use the join so the built weapon carries its ammo.
                            if (items[i].Table.Equals("WeaponItem"))
                            {
                                dbCmd.CommandText = Cmd.GetWeapon(items[i].Id);
                            }
                            else
                            {
                                dbCmd.CommandText = Cmd.GetItem(items[i].Table, items[i].Id);
                            }

                            reader = dbCmd.ExecuteReader();
                            // A record whose row is missing logs its Id and Table through
                            // Item.ToString and adds nothing.
                            if (reader.HasRows)
                            {
                                ItemFactory factory = null;
                                while (reader.Read())
                                {
                                    if (itemFactory.TryGetValue(items[i].Table, out factory))
                                    {
                                        result.Add(factory.MakeItem(reader, items[i].Table));
                                    }
                                    else
                                        Debug.LogError("Unknown type: " + items[i].Table);
                                }
                            }
                            else
                                Debug.LogError("Can't find: " + items[i].ToString());

                            // Closed before the next record because dbCmd is reused for its query.
                            reader.Close();
                        }
                    }
                }
                catch (SqliteException e)
                {
                    // A failure ends the loop and logs; items built before it are still returned.
                    Debug.LogError(e);
                }
                finally
                {
                    if (reader != null && !reader.IsClosed)
                        reader.Close();
                }
            }

            connection.Close();
        }

        return result;
    }


    /// <summary>
    /// Empties SceneData and PickUpData in the database named by connectionString, inside one
    /// transaction. Only these two record tables are cleared; the item tables are not touched.
    /// </summary>
    public void ClearSavedData(string connectionString)
    {
        using (var connection = new SqliteConnection(connectionString))
        {
            connection.Open();
            using (var transaction = connection.BeginTransaction())
            {
                using (var dbCmd = connection.CreateCommand())
                {
                    try
                    {
                        // Box contents go first, then the scene pickups.
                        dbCmd.CommandText = "DELETE FROM SceneData";
                        dbCmd.ExecuteNonQuery();

                        dbCmd.CommandText = "DELETE FROM PickUpData";
                        dbCmd.ExecuteNonQuery();
                    }
                    catch (SqliteException e)
                    {
                        // A failed delete is logged and the transaction still commits, so a
                        // SceneData delete that ran before the failure is kept.
                        Debug.LogError(e);
                    }
                }

                transaction.Commit();
            }

            connection.Close();
        }
    }


    /// <summary>
    /// UpdateSave for one scene: copies the default database's description, price, icon and stat
    /// columns onto the save rows of the items lying in the scene (its PickUpData), before they
    /// are placed.
    /// </summary>
    public void UpdateSaveData(string sceneName)
    {
        // Records of the scene's pickups, kept only with a positive Id and a table that has a
        // factory.
        var rows = new List<Item>();
        using (var connection = new SqliteConnection(ItemDatabase.ConnectionString))
        {
            connection.Open();
            using (var dbCmd = connection.CreateCommand())
            {
                dbCmd.CommandText = "SELECT Item FROM PickUpData WHERE SceneName = @SceneName";
                dbCmd.Parameters.Add(new SqliteParameter("@SceneName", sceneName));
                // The reader is closed before the name lookups reuse dbCmd.
                using (var reader = dbCmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var item = JsonConvert.DeserializeObject<Item>(reader.GetString(0));
                        if (item != null && item.Id > 0 && itemFactory.ContainsKey(item.Table))
                            rows.Add(item);
                    }
                }

                // Names are read from the save, since the rows were written by this save. The table
                // is one of the item tables (checked against itemFactory above).
                var names = new List<KeyValuePair<string, string>>();
                foreach (var row in rows)
                {
                    // Parameters are cleared each pass because @SceneName from the first query is
                    // still bound to dbCmd.
                    dbCmd.CommandText = $"SELECT Name FROM {row.Table} WHERE Id = @Id";
                    dbCmd.Parameters.Clear();
                    dbCmd.Parameters.Add(new SqliteParameter("@Id", row.Id));
                    // A missing row gives null and that pickup gets no update.
                    var name = dbCmd.ExecuteScalar() as string;
                    if (name != null)
                        names.Add(new KeyValuePair<string, string>(row.Table, name));
                }

                // Pairs of item name and the default item built for it, in pickup order.
                var defaults = new List<KeyValuePair<string, BaseItem>>();
                using (var defaultConnection = new SqliteConnection(ItemDatabase.DefaultConnectionString))
                {
                    defaultConnection.Open();
                    using (var defaultCmd = defaultConnection.CreateCommand())
                    {
                        foreach (var name in names)
                        {
                            // GetAllFromTable's weapon join already has a WHERE, so the name test
                            // is appended with AND; other tables get a fresh WHERE. Only the first
                            // matching default row is used.
                            defaultCmd.CommandText = name.Key == "WeaponItem"
                                ? Cmd.GetAllFromTable(name.Key) + " AND WeaponItem.Name = @Name"
                                : Cmd.GetAllFromTable(name.Key) + " WHERE Name = @Name";
                            defaultCmd.Parameters.Clear();
                            defaultCmd.Parameters.Add(new SqliteParameter("@Name", name.Value));
                            using (var reader = defaultCmd.ExecuteReader())
                            {
                                if (reader.Read())
                                    defaults.Add(new KeyValuePair<string, BaseItem>(name.Value,
                                        itemFactory[name.Key].MakeItem(reader, name.Key)));
                            }
                        }
                    }
                    defaultConnection.Close();
                }

                foreach (var item in defaults)
                {
                    // UpdateItem matches on Name alone, so each UPDATE changes every row of that
                    // table with the name, including copies in boxes or other scenes. SpecialItem
                    // has no case there and stays unchanged. The statements run without a
                    // transaction, so each one commits on its own.
                    if (UpdateItem(item.Key, item.Value, out var cmd, out var parameters))
                    {
                        dbCmd.CommandText = cmd;
                        dbCmd.Parameters.Clear();
                        dbCmd.Parameters.AddRange(parameters);
                        dbCmd.ExecuteNonQuery();
                    }
                }
            }
            connection.Close();
        }
    }

    /// <summary>
    /// Refreshes item rows in the save database from the default one, matching by Name: it reads
    /// all default items of the ten non-weapon tables, then WeaponItem, into a name-keyed
    /// dictionary, and runs UpdateItem for each inside one transaction on the save database. A name
    /// already taken by an earlier table is skipped, so a name shared by two tables updates only
    /// the table that comes first in the read order.
    /// </summary>
    public void UpdateSave()
    {
        var items = new Dictionary<string, BaseItem>();
        // WeaponItem is left out here because it is read on its own below without the ammo join.
        string[] tables =
        {
            "AmmoItem",
            "AntiradinItem",
            "AquaItem",
            "ArmorItem",
            "BatteryItem",
            "DrugItem",
            "EnergyItem",
            "FoodItem",
            "GarbageItem",
            "SpecialItem"
        };

        using (var connection = new SqliteConnection(ItemDatabase.DefaultConnectionString))
        {
            connection.Open();
            using (var dbCmd = connection.CreateCommand())
            {
                for (var i = 0; i < tables.Length; i++)
                {
                    // A plain SELECT with no join, as none of these tables links to another.
                    dbCmd.CommandText = $"SELECT * FROM {tables[i]}";
                    SqliteDataReader reader = null;
                    try
                    {
                        reader = dbCmd.ExecuteReader();
                        while (reader.Read())
                        {
                            // Column 1 is Name in every item table, the index each factory reads
                            // as the name.
                            var name = reader.GetString(1);
                            if (!items.ContainsKey(name))
                            {
                                ItemFactory factory = null;
                                if (itemFactory.TryGetValue(tables[i], out factory))
                                {
                                    // Built with the same factory the read paths use, so
                                    // UpdateItem sees the class it switches on.
                                    var item = factory.MakeItem(reader, tables[i]);
                                    items.Add(name, item);
                                }
                                else
                                {
                                    // Logged per row; the name stays free for a later table.
                                    Debug.LogError("Can't find factory for: " + tables[i]);
                                }
                            }
                        }

                        reader.Close();
                    }
                    catch (SqliteException e)
                    {
                        Debug.LogError(e);
                    }
                    finally
                    {
                        if (reader != null && !reader.IsClosed)
                            reader.Close();
                    }
                }
            }

            connection.Close();
        }

        using (var connection = new SqliteConnection(ItemDatabase.DefaultConnectionString))
        {
            connection.Open();
            using (var dbCmd = connection.CreateCommand())
            {
                // The plain WeaponItem select gives the same indices 0 to 18 that MakeWeapon reads
                // from the join, but no ammo columns, so the weapon is built by hand with null
                // ammo; UpdateItem's weapon case never reads the ammo.
                dbCmd.CommandText = $"SELECT * FROM WeaponItem";
                SqliteDataReader reader = null;
                try
                {
                    reader = dbCmd.ExecuteReader();
                    while (reader.Read())
                    {
                        var name = reader.GetString(1);
                        if (!items.ContainsKey(name))
                        {
                            var weaponItem = new WeaponItem("WeaponItem",
                                reader.GetInt32(0), // Weapon Id
                                reader.GetString(1), //Name
                                reader.GetString(2), // Description
                                reader.GetFloat(3), // Weight
                                reader.GetFloat(4), // Price

                                new ItemSize(reader.GetInt32(6), reader.GetInt32(5)), // Icon column, row
                                reader.GetString(7), // Icon Path
                                reader.GetString(8), // PickUp Path
                                reader.GetString(9), // Model Path

                                (CALIBER)reader.GetInt32(11), // Caliber
                                reader.GetInt32(12), // Amount
                                reader.GetFloat(13), // Accuracy
                                reader.GetFloat(14), // Comfort
                                reader.GetFloat(15), // Damage
                                reader.GetFloat(16), // Fire Rate
                                (WearTypes)reader.GetInt32(17), // Wear type
                                (WearState)reader.GetInt32(18),
                                null);

                            // Added only when no earlier table used the name.
                            items.Add(name, weaponItem);
                        }
                    }
                }
                catch (SqliteException e)
                {
                    Debug.LogError(e);
                }
                finally
                {
                    if (reader != null && !reader.IsClosed)
                        reader.Close();
                }
            }

            connection.Close();
        }

        // The update phase writes to the save database only.
        using (var connection = new SqliteConnection(ItemDatabase.ConnectionString))
        {
            connection.Open();
            using (var transaction = connection.BeginTransaction())
            {
                using (var dbCmd = connection.CreateCommand())
                {
                    foreach (var j in items)
                    {
                        // UpdateItem returns false for SpecialItem, which is read above but never
                        // updated.
                        if (UpdateItem(j.Key, j.Value, out var cmd, out var parameter))
                        {
                            dbCmd.CommandText = cmd;
                            dbCmd.Parameters.AddRange(parameter);
                            try
                            {
                                dbCmd.ExecuteNonQuery();
                                dbCmd.Parameters.Clear();
                            }
                            catch (SqliteException e)
                            {
                                // A failing update is logged, the other names still run, and the
                                // commit below keeps the ones that succeeded.
                                Debug.LogError(e);
                            }
                        }
                    }
                }

                transaction.Commit();
            }

            connection.Close();
        }
    }

    /// <summary>
    /// Builds the UPDATE text and parameters that copy one default item's columns onto every row of
    /// its table with the given Name; the table is the item's runtime class name. It returns true
    /// for the ten handled types and false, with empty text and null parameters, for anything else,
    /// such as SpecialItem. No case writes Id, Name or WearState.
    /// </summary>
    private bool UpdateItem(string name, BaseItem item, out string cmdText, out SqliteParameter[] parameters)
    {
        var result = true;
        // The class name is the table name, so one switch picks both the cast and the table.
        var itemTable = item.GetType().Name;
        switch (itemTable)
        {
            // Ammo's columns 9 and 10, which MakeAmmo reads, are not in this update.
            case nameof(AmmoItem):
                var ammoItem = ((AmmoItem)item);
                cmdText =
                    "UPDATE AmmoItem SET Description = @Description,Weight = @Weight,Price = @Price,IconColumn = @IconColumn,IconRow = @IconRow,IconPath = @IconPath,PickUpPath = @PickUpPath,WearType = @WearType WHERE AmmoItem.Name = @Name";
                parameters = new SqliteParameter[]
                {
                    new SqliteParameter("@Description", ammoItem.Description),
                    new SqliteParameter("@Weight", ammoItem.Weight),
                    new SqliteParameter("@Price", ammoItem.Price),
                    new SqliteParameter("@IconColumn", ammoItem.IconSize.column),
                    new SqliteParameter("@IconRow", ammoItem.IconSize.row),
                    new SqliteParameter("@IconPath", ammoItem.IconPath),
                    new SqliteParameter("@PickUpPath", ammoItem.PickUpPath),
                    new SqliteParameter("@WearType", (int)ammoItem.WearType),
                    new SqliteParameter("@Name", name),
                };
                break;
            case nameof(AntiradinItem):
                var antiradinItem = ((AntiradinItem)item);
                cmdText =
                    "UPDATE AntiradinItem SET Description = @Description,Weight = @Weight,Price = @Price,IconColumn = @IconColumn,IconRow = @IconRow,IconPath = @IconPath,PickUpPath = @PickUpPath,Antiradin = @Antiradin,WearType = @WearType WHERE AntiradinItem.Name = @Name";
                parameters = new SqliteParameter[]
                {
                    new SqliteParameter("@Description", antiradinItem.Description),
                    new SqliteParameter("@Weight", antiradinItem.Weight),
                    new SqliteParameter("@Price", antiradinItem.Price),
                    new SqliteParameter("@IconColumn", antiradinItem.IconSize.column),
                    new SqliteParameter("@IconRow", antiradinItem.IconSize.row),
                    new SqliteParameter("@IconPath", antiradinItem.IconPath),
                    new SqliteParameter("@PickUpPath", antiradinItem.PickUpPath),
                    new SqliteParameter("@Antiradin", antiradinItem.AntiRadiation),
                    new SqliteParameter("@WearType", (int)antiradinItem.WearType),
                    new SqliteParameter("@Name", name),
                };
                break;
            case nameof(AquaItem):
                var aquaItem = ((AquaItem)item);
                cmdText =
                    "UPDATE AquaItem SET Description = @Description,Weight = @Weight,Price = @Price,IconColumn = @IconColumn,IconRow = @IconRow,IconPath = @IconPath,PickUpPath = @PickUpPath,HealPower = @HealPower,Calories = @Calories,WearType = @WearType WHERE AquaItem.Name = @Name";
                parameters = new SqliteParameter[]
                {
                    new SqliteParameter("@Description", aquaItem.Description),
                    new SqliteParameter("@Weight", aquaItem.Weight),
                    new SqliteParameter("@Price", aquaItem.Price),
                    new SqliteParameter("@IconColumn", aquaItem.IconSize.column),
                    new SqliteParameter("@IconRow", aquaItem.IconSize.row),
                    new SqliteParameter("@IconPath", aquaItem.IconPath),
                    new SqliteParameter("@PickUpPath", aquaItem.PickUpPath),
                    new SqliteParameter("@HealPower", aquaItem.HealPower),
                    new SqliteParameter("@Calories", aquaItem.Calories),
                    new SqliteParameter("@WearType", (int)aquaItem.WearType),
                    new SqliteParameter("@Name", name),
                };
                break;
            case nameof(ArmorItem):
                var armorItem = ((ArmorItem)item);
                cmdText =
                    "UPDATE ArmorItem SET Description = @Description,Weight = @Weight,Price = @Price,IconColumn = @IconColumn,IconRow = @IconRow,IconPath = @IconPath,PickUpPath = @PickUpPath,Strength = @Strength,Features = @Features,WearType = @WearType WHERE ArmorItem.Name = @Name";
                parameters = new SqliteParameter[]
                {
                    new SqliteParameter("@Description", armorItem.Description),
                    new SqliteParameter("@Weight", armorItem.Weight),
                    new SqliteParameter("@Price", armorItem.Price),
                    new SqliteParameter("@IconColumn", armorItem.IconSize.column),
                    new SqliteParameter("@IconRow", armorItem.IconSize.row),
                    new SqliteParameter("@IconPath", armorItem.IconPath),
                    new SqliteParameter("@PickUpPath", armorItem.PickUpPath),
                    new SqliteParameter("@Strength", armorItem.Strength),
                    new SqliteParameter("@Features", JsonConvert.SerializeObject(armorItem.Features)),
                    new SqliteParameter("@WearType", (int)armorItem.WearType),
                    new SqliteParameter("@Name", name),
                };
                break;

            case nameof(BatteryItem):
                var batteryItem = ((BatteryItem)item);
                cmdText =
                    "UPDATE BatteryItem SET Description = @Description,Weight = @Weight,Price = @Price,IconColumn = @IconColumn,IconRow = @IconRow,IconPath = @IconPath,PickUpPath = @PickUpPath,Capacity = @Capacity,WearType = @WearType WHERE BatteryItem.Name = @Name";
                parameters = new SqliteParameter[]
                {
                    new SqliteParameter("@Description", batteryItem.Description),
                    new SqliteParameter("@Weight", batteryItem.Weight),
                    new SqliteParameter("@Price", batteryItem.Price),
                    new SqliteParameter("@IconColumn", batteryItem.IconSize.column),
                    new SqliteParameter("@IconRow", batteryItem.IconSize.row),
                    new SqliteParameter("@IconPath", batteryItem.IconPath),
                    new SqliteParameter("@PickUpPath", batteryItem.PickUpPath),
                    new SqliteParameter("@Capacity", batteryItem.Capacity),
                    new SqliteParameter("@WearType", (int)batteryItem.WearType),
                    new SqliteParameter("@Name", name),
                };
                break;

            case nameof(DrugItem):
                var drugItem = ((DrugItem)item);
                cmdText =
                    "UPDATE DrugItem SET Description = @Description,Weight = @Weight,Price = @Price,IconColumn = @IconColumn,IconRow = @IconRow,IconPath = @IconPath,PickUpPath = @PickUpPath,HealPower = @HealPower,WearType = @WearType WHERE DrugItem.Name = @Name";
                parameters = new SqliteParameter[]
                {
                    new SqliteParameter("@Description", drugItem.Description),
                    new SqliteParameter("@Weight", drugItem.Weight),
                    new SqliteParameter("@Price", drugItem.Price),
                    new SqliteParameter("@IconColumn", drugItem.IconSize.column),
                    new SqliteParameter("@IconRow", drugItem.IconSize.row),
                    new SqliteParameter("@IconPath", drugItem.IconPath),
                    new SqliteParameter("@PickUpPath", drugItem.PickUpPath),
                    new SqliteParameter("@HealPower", drugItem.HealPower),
                    new SqliteParameter("@WearType", (int)drugItem.WearType),
                    new SqliteParameter("@Name", name),
                };
                break;

            case nameof(EnergyItem):
                var energyItem = ((EnergyItem)item);
                cmdText =
                    "UPDATE EnergyItem SET Description = @Description,Weight = @Weight,Price = @Price,IconColumn = @IconColumn,IconRow = @IconRow,IconPath = @IconPath,PickUpPath = @PickUpPath,Energy = @Energy,WearType = @WearType WHERE EnergyItem.Name = @Name";
                parameters = new SqliteParameter[]
                {
                    new SqliteParameter("@Description", energyItem.Description),
                    new SqliteParameter("@Weight", energyItem.Weight),
                    new SqliteParameter("@Price", energyItem.Price),
                    new SqliteParameter("@IconColumn", energyItem.IconSize.column),
                    new SqliteParameter("@IconRow", energyItem.IconSize.row),
                    new SqliteParameter("@IconPath", energyItem.IconPath),
                    new SqliteParameter("@PickUpPath", energyItem.PickUpPath),
                    new SqliteParameter("@Energy", energyItem.Energy),
                    new SqliteParameter("@WearType", (int)energyItem.WearType),
                    new SqliteParameter("@Name", name),
                };
                break;

            case nameof(FoodItem):
                var foodItem = ((FoodItem)item);
                cmdText =
                    "UPDATE FoodItem SET Description = @Description,Weight = @Weight,Price = @Price,IconColumn = @IconColumn,IconRow = @IconRow,IconPath = @IconPath,PickUpPath = @PickUpPath,HealPower = @HealPower,Calories = @Calories,WearType = @WearType WHERE FoodItem.Name = @Name";
                parameters = new SqliteParameter[]
                {
                    new SqliteParameter("@Description", foodItem.Description),
                    new SqliteParameter("@Weight", foodItem.Weight),
                    new SqliteParameter("@Price", foodItem.Price),
                    new SqliteParameter("@IconColumn", foodItem.IconSize.column),
                    new SqliteParameter("@IconRow", foodItem.IconSize.row),
                    new SqliteParameter("@IconPath", foodItem.IconPath),
                    new SqliteParameter("@PickUpPath", foodItem.PickUpPath),
                    new SqliteParameter("@HealPower", foodItem.HealPower),
                    new SqliteParameter("@Calories", foodItem.Calories),
                    new SqliteParameter("@WearType", (int)foodItem.WearType),
                    new SqliteParameter("@Name", name),
                };
                break;
            
            // GarbageItem adds no stats of its own, so the BaseItem members are used without a
            // cast.
            case nameof(GarbageItem):
                cmdText =
                    "UPDATE GarbageItem SET Description = @Description,Weight = @Weight,Price = @Price,IconColumn = @IconColumn,IconRow = @IconRow,IconPath = @IconPath,PickUpPath = @PickUpPath,WearType = @WearType WHERE GarbageItem.Name = @Name";
                parameters = new SqliteParameter[]
                {
                    new SqliteParameter("@Description", item.Description),
                    new SqliteParameter("@Weight", item.Weight),
                    new SqliteParameter("@Price", item.Price),
                    new SqliteParameter("@IconColumn", item.IconSize.column),
                    new SqliteParameter("@IconRow", item.IconSize.row),
                    new SqliteParameter("@IconPath", item.IconPath),
                    new SqliteParameter("@PickUpPath", item.PickUpPath),
                    new SqliteParameter("@WearType", (int)item.WearType),
                    new SqliteParameter("@Name", name),
                };
                break;

            case nameof(WeaponItem):
                var weaponItem = ((WeaponItem)item);
                // Caliber and AmmoId are not updated, so the linked ammo row and the link itself
                // stay as they are.
                cmdText =
                    "UPDATE WeaponItem SET Description = @Description,Weight = @Weight,Price = @Price,IconColumn = @IconColumn,IconRow = @IconRow,IconPath = @IconPath,PickUpPath = @PickUpPath,ModelPath = @ModelPath,AmmoCount = @AmmoCount,Accuracy = @Accuracy,Comfort = @Comfort,Damage = @Damage,FireRate = @FireRate,WearType = @WearType WHERE WeaponItem.Name = @Name";
                parameters = new SqliteParameter[]
                {
                    new SqliteParameter("@Description", weaponItem.Description),
                    new SqliteParameter("@Weight", weaponItem.Weight),
                    new SqliteParameter("@Price", weaponItem.Price),
                    new SqliteParameter("@IconColumn", weaponItem.IconSize.column),
                    new SqliteParameter("@IconRow", weaponItem.IconSize.row),
                    new SqliteParameter("@IconPath", weaponItem.IconPath),
                    new SqliteParameter("@PickUpPath", weaponItem.PickUpPath),
                    new SqliteParameter("@ModelPath", weaponItem.ModelPath),
                    new SqliteParameter("@AmmoCount", weaponItem.AmmoCount),
                    new SqliteParameter("@Accuracy", weaponItem.Accuracy),
                    new SqliteParameter("@Comfort", weaponItem.Comfort),
                    new SqliteParameter("@Damage", weaponItem.Damage),
                    new SqliteParameter("@FireRate", weaponItem.FireRate),
                    new SqliteParameter("@WearType", (int)weaponItem.WearType),
                    new SqliteParameter("@Name", name),
                };
                break;
            default:
                // The out values must be assigned on every path; callers check the false result
                // before using them.
                cmdText = string.Empty;
                parameters = null;
                result = false;
                break;
        }

        return result;
    }

    /// <summary>
    /// Created once when the class is first used and returned by Instance.
    /// </summary>
    private static readonly SQLite instance = new SQLite();

    /// <summary>
    /// Maps each table name, which equals the item's class name, to the factory that builds that
    /// class from a reader row; every read path takes its factory from here and UpdateSaveData uses
    /// it to drop unknown tables. It is public and static, so one dictionary is shared by all
    /// callers.
    /// </summary>
    public static Dictionary<string, ItemFactory> itemFactory = new Dictionary<string, ItemFactory>()
    {
        { nameof(AmmoItem), new MakeAmmo() },
        { nameof(AntiradinItem), new MakeAntiradin() },
        { nameof(ArmorItem), new MakeArmor() },
        { nameof(EnergyItem), new MakeEnergy() },
        { nameof(FoodItem), new MakeFood() },
        { nameof(GarbageItem), new MakeGarbage() },
        { nameof(AquaItem), new MakeAqua() },
        { nameof(WeaponItem), new MakeWeapon() },
        { nameof(DrugItem), new MakeDrug() },
        { nameof(BatteryItem), new MakeBattery() },
        { nameof(SpecialItem), new SpecialItemFactory() }
    };

    private static class Cmd
    {
        /// <summary>
        /// Read right after an insert on the same connection to get the new row's id.
        /// </summary>
        public const string LastInsertRowId = "SELECT last_insert_rowid()";
        /// <summary>
        /// No column list, so the values must follow PickUpData's column order: Id, position x, y,
        /// z, rotation x, y, z, w, Item, SceneName.
        /// </summary>
        public const string SavePickUp =
            "INSERT INTO PickUpData VALUES " +
            "(@Id, @PositionX, @PositionY, @PositionZ, " +
            "@RotationX, @RotationY, @RotationZ, @RotationW, " +
            "@Item, @SceneName)";

        /// <summary>
        /// Example: DeleteItem("AmmoItem", 41) gives "DELETE FROM AmmoItem WHERE Id = 41".
        /// </summary>
        public static string DeleteItem(string table, int rowId)
        {
            return $"DELETE FROM {table} WHERE Id = {rowId.ToString()}";
        }

        public static string GetItem(string table, int rowId)
        {
            return $"SELECT * FROM {table} WHERE Id = {rowId.ToString()}";
        }

        /// <summary>
        /// The weapon query joins each weapon to its ammo row and already contains a WHERE, which
        /// is why UpdateSaveData adds its name test with AND.
        /// </summary>
        public static string GetAllFromTable(string table)
        {
            if (table == "WeaponItem")
            {
                return $"SELECT * FROM WeaponItem, AmmoItem WHERE AmmoItem.Id = WeaponItem.AmmoId";
            }

            return $"SELECT * FROM {table}";
        }

        /// <summary>
        /// Same join as GetAllFromTable, narrowed to one weapon id, giving the row layout
        /// MakeWeapon reads.
        /// </summary>
        public static string GetWeapon(int rowId)
        {
            return
                $"SELECT * FROM WeaponItem, AmmoItem WHERE WeaponItem.Id = {rowId.ToString()} AND AmmoItem.Id = WeaponItem.AmmoId";
        }

        /// <summary>
        /// Returns the ammo row id a weapon links to, read before the weapon row is deleted.
        /// </summary>
        public static string GetWeaponAmmoId(int rowId)
        {
            return $"SELECT WeaponItem.AmmoId FROM WeaponItem WHERE WeaponItem.Id = {rowId}";
        }

        public static string GetUniqueId()
        {
            return "SELECT Id FROM Mapping WHERE Key = @Key";
        }

        /// <summary>
        /// Selects the JSON list of Item records stored for one box.
        /// </summary>
        public static string GetBoxItems(int uniqueId)
        {
            return $"SELECT Item FROM SceneData WHERE BoxId = {uniqueId.ToString()}";
        }

        /// <summary>
        /// Clears all of one scene's PickUpData rows at once.
        /// </summary>
        public static string DeletePickUp()
        {
            return "DELETE FROM PickUpData WHERE SceneName = @SceneName";
        }

        /// <summary>
        /// With no column list, item.Values must supply a value for every column in table order;
        /// the caller binds the parameters it refers to from GetParameters.
        /// </summary>
        public static string InsertItem(string table, BaseItem item)
        {
            return $"INSERT INTO {table} VALUES {item.Values}";
        }
    }

    /// <summary>
    /// Points at one item row and is stored as JSON in PickUpData and SceneData: Id is the row id,
    /// Table the table name, and Data the item's Properties as a JSON string. Two Items are equal
    /// when Id and Table match; Data is ignored.
    /// </summary>
    public class Item: IEquatable<Item>
    {
        public int Id { get; private set; }
        public string Table { get; private set; }
        /// <summary>
        /// Json.NET builds Item through the constructor, matching the JSON names Id and Table to
        /// the parameters id and table; Data has no matching parameter, so it is set afterwards
        /// through its private setter, which Json.NET only does because of this attribute.
        /// </summary>
        [JsonProperty] public string Data { get; private set; }

        /// <summary>
        /// additionalData defaults to null, so records made without Properties have a null Data.
        /// </summary>
        public Item(int id, string table, string additionalData = null)
        {
            Id = id;
            Table = table;
            Data = additionalData;
        }
        
        public bool Equals(Item other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Identity is the pair of row id and table, as the same Id can exist in several
            // tables.
            if (Id == other.Id && Table.Equals(other.Table))
                return true;
            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj is Item)
            {
                return Equals((Item)obj);
            }

            return false;
        }
        /// <summary>
        /// Combines Id and Table with a multiply-add over 17 and 23, skipping Table when null, so
        /// equal Items give equal hashes. Example: Id 5 gives 17*23+5 = 396, then 396*23 = 9108
        /// plus the Table hash; overflow wraps, as C# arithmetic is unchecked by default.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash * 23 + Id.GetHashCode();
            if (Table != null)
                hash = hash * 23 + Table.GetHashCode();
            return hash;
        }

        /// <summary>
        /// Used in GetItems' log when a record's row cannot be found.
        /// </summary>
        public override string ToString()
        {
            return $"Id: {Id} Table: {Table}";
        }
    }

    /// <summary>
    /// Builds one BaseItem from the reader's current row; table is passed through as the item's
    /// table name. Each subclass reads columns by fixed index, so a column added or moved in a
    /// table must be matched in its factory.
    /// </summary>
    public abstract class ItemFactory
    {
        public abstract BaseItem MakeItem(SqliteDataReader sqReader, string table);
    }

    /// <summary>
    /// Past the shared columns, ammo reads 9 as an int, 10 as the CALIBER and 11 and 12 as wear
    /// type and state; MakeWeapon reads the same layout shifted by 21. The enum casts accept any
    /// stored int without checking it.
    /// </summary>
    private class MakeAmmo : ItemFactory
    {
        public override BaseItem MakeItem(SqliteDataReader sqReader, string table)
        {
            // Column order per table: 0 Id, 1 Name, 2 Description, 3 Weight, 4 Price, 5 IconColumn, 6
            // IconRow, 7 IconPath, 8 PickUpPath. ItemSize takes row before column.
            return new AmmoItem(table,
                sqReader.GetInt32(0), sqReader.GetString(1), sqReader.GetString(2), sqReader.GetFloat(3),
                sqReader.GetFloat(4), new ItemSize(sqReader.GetInt32(6), sqReader.GetInt32(5)),
                sqReader.GetString(7), sqReader.GetString(8),
                sqReader.GetInt32(9), (CALIBER)sqReader.GetInt32(10), (WearTypes)sqReader.GetInt32(11),
                (WearState)sqReader.GetInt32(12));
        }
    }

    /// <summary>
    /// Reads columns 10 and 11 as strings and 12 and 13 as wear type and state, and passes column 9
    /// as the last constructor argument.
    /// </summary>
    private class SpecialItemFactory : ItemFactory
    {
        public override BaseItem MakeItem(SqliteDataReader sqReader, string table)
        {
            return new SpecialItem(table,
                sqReader.GetInt32(0), sqReader.GetString(1), sqReader.GetString(2), sqReader.GetFloat(3),
                sqReader.GetFloat(4), new ItemSize(sqReader.GetInt32(6), sqReader.GetInt32(5)),
                sqReader.GetString(7), sqReader.GetString(8),
                sqReader.GetString(10), sqReader.GetString(11),
                (WearTypes)sqReader.GetInt32(12), (WearState)sqReader.GetInt32(13), sqReader.GetInt32(9));
        }
    }

    /// <summary>
    /// Past the shared columns: 9 is an int, 10 a float, 11 and 12 wear type and state, 13 an int.
    /// </summary>
    private class MakeAntiradin : ItemFactory
    {
        public override BaseItem MakeItem(SqliteDataReader sqReader, string table)
        {
            return new AntiradinItem(table, sqReader.GetInt32(0), sqReader.GetString(1), sqReader.GetString(2),
                sqReader.GetFloat(3), sqReader.GetFloat(4), new ItemSize(sqReader.GetInt32(6), sqReader.GetInt32(5)),
                sqReader.GetString(7), sqReader.GetString(8),
                sqReader.GetInt32(9), sqReader.GetFloat(10), (WearTypes)sqReader.GetInt32(11),
                (WearState)sqReader.GetInt32(12), sqReader.GetInt32(13));
        }
    }

    /// <summary>
    /// Column 9 is not read; 10 is an int, 11 the ArmorFeature array as JSON, which UpdateItem
    /// writes in the same form, and 12 and 13 wear type and state.
    /// </summary>
    private class MakeArmor : ItemFactory
    {
        public override BaseItem MakeItem(SqliteDataReader sqReader, string table)
        {
            return new ArmorItem(table, sqReader.GetInt32(0), sqReader.GetString(1), sqReader.GetString(2),
                sqReader.GetFloat(3), sqReader.GetFloat(4), new ItemSize(sqReader.GetInt32(6), sqReader.GetInt32(5)),
                sqReader.GetString(7), sqReader.GetString(8),
                sqReader.GetInt32(10), (WearTypes)sqReader.GetInt32(12),
                (WearState)sqReader.GetInt32(13),
                JsonConvert.DeserializeObject<ArmorFeature[]>(sqReader.GetString(11)));
        }
    }

    /// <summary>
    /// Same layout as MakeAntiradin: 9 an int, 10 a float, 11 and 12 wear type and state, 13 an
    /// int.
    /// </summary>
    private class MakeEnergy : ItemFactory
    {
        public override BaseItem MakeItem(SqliteDataReader sqReader, string table)
        {
            return new EnergyItem(table, sqReader.GetInt32(0), sqReader.GetString(1), sqReader.GetString(2),
                sqReader.GetFloat(3), sqReader.GetFloat(4), new ItemSize(sqReader.GetInt32(6), sqReader.GetInt32(5)),
                sqReader.GetString(7), sqReader.GetString(8),
                sqReader.GetInt32(9), sqReader.GetFloat(10), (WearTypes)sqReader.GetInt32(11),
                (WearState)sqReader.GetInt32(12), sqReader.GetInt32(13));
        }
    }

    /// <summary>
    /// Past the shared columns: 9 is an int, 10 a string, 11 a float, 12 and 13 wear type and
    /// state, 14 an int; MakeAqua reads the same layout.
    /// </summary>
    private class MakeFood : ItemFactory
    {
        public override BaseItem MakeItem(SqliteDataReader sqReader, string table)
        {
            return new FoodItem(table, sqReader.GetInt32(0), sqReader.GetString(1), sqReader.GetString(2),
                sqReader.GetFloat(3), sqReader.GetFloat(4), new ItemSize(sqReader.GetInt32(6), sqReader.GetInt32(5)),
                sqReader.GetString(7), sqReader.GetString(8),
                sqReader.GetInt32(9), sqReader.GetString(10), sqReader.GetFloat(11),
                (WearTypes)sqReader.GetInt32(12), (WearState)sqReader.GetInt32(13), sqReader.GetInt32(14));
        }
    }

    /// <summary>
    /// Past the shared columns: 9 is an int and 10 and 11 are wear type and state.
    /// </summary>
    private class MakeGarbage : ItemFactory
    {
        public override BaseItem MakeItem(SqliteDataReader sqReader, string table)
        {
            return new GarbageItem(table, sqReader.GetInt32(0), sqReader.GetString(1), sqReader.GetString(2),
                sqReader.GetFloat(3), sqReader.GetFloat(4), new ItemSize(sqReader.GetInt32(6), sqReader.GetInt32(5)),
                sqReader.GetString(7), sqReader.GetString(8), sqReader.GetInt32(9),
                (WearTypes)sqReader.GetInt32(10), (WearState)sqReader.GetInt32(11));
        }
    }

    /// <summary>
    /// Same layout as MakeFood: 9 an int, 10 a string, 11 a float, 12 and 13 wear type and state,
    /// 14 an int.
    /// </summary>
    private class MakeAqua : ItemFactory
    {
        public override BaseItem MakeItem(SqliteDataReader sqReader, string table)
        {
            return new AquaItem(table, sqReader.GetInt32(0), sqReader.GetString(1), sqReader.GetString(2),
                sqReader.GetFloat(3),
                sqReader.GetFloat(4), new ItemSize(sqReader.GetInt32(6), sqReader.GetInt32(5)), sqReader.GetString(7),
                sqReader.GetString(8), sqReader.GetInt32(9), sqReader.GetString(10), sqReader.GetFloat(11),
                (WearTypes)sqReader.GetInt32(12), (WearState)sqReader.GetInt32(13), sqReader.GetInt32(14));
        }
    }

    /// <summary>
    /// Used for rows from Cmd.GetAllFromTable and Cmd.GetWeapon and from GetItem's own join, all of
    /// which put the weapon columns before the ammo columns. Columns 10 and 19 of the weapon part
    /// are not read.
    /// </summary>
    private class MakeWeapon : ItemFactory
    {
        public override BaseItem MakeItem(SqliteDataReader sqReader, string table)
        {
            // Column layout assumes the joined WeaponItem+AmmoItem row: WeaponItem fills 0..20 and
            // AmmoItem starts at 21. Adding a column to WeaponItem shifts every AmmoItem index
            // here. Both ItemSizes take the row column first (6 then 5, 27 then 26).
            return new WeaponItem(table, sqReader.GetInt32(0), sqReader.GetString(1), sqReader.GetString(2),
                sqReader.GetFloat(3), sqReader.GetFloat(4),
                new ItemSize(sqReader.GetInt32(6), sqReader.GetInt32(5)), sqReader.GetString(7),
                sqReader.GetString(8), sqReader.GetString(9), (CALIBER)sqReader.GetInt32(11),
                sqReader.GetInt32(12), sqReader.GetFloat(13), sqReader.GetFloat(14), sqReader.GetFloat(15),
                sqReader.GetFloat(16), (WearTypes)sqReader.GetInt32(17), (WearState)sqReader.GetInt32(18),
                sqReader.GetInt32(20),
                new AmmoItem("AmmoItem", sqReader.GetInt32(21), sqReader.GetString(22), sqReader.GetString(23),
                    sqReader.GetFloat(24), sqReader.GetFloat(25),
                    new ItemSize(sqReader.GetInt32(27), sqReader.GetInt32(26)), sqReader.GetString(28),
                    sqReader.GetString(29), sqReader.GetInt32(30), (CALIBER)sqReader.GetInt32(31),
                    (WearTypes)sqReader.GetInt32(32), (WearState)sqReader.GetInt32(33)));
        }
    }

    /// <summary>
    /// Past the shared columns: 9 is an int, 10 a string, 11 and 12 wear type and state, 13 an int.
    /// </summary>
    private class MakeDrug : ItemFactory
    {
        public override BaseItem MakeItem(SqliteDataReader sqReader, string table)
        {
            return new DrugItem(table, sqReader.GetInt32(0), sqReader.GetString(1), sqReader.GetString(2),
                sqReader.GetFloat(3), sqReader.GetFloat(4),
                new ItemSize(sqReader.GetInt32(6), sqReader.GetInt32(5)),
                sqReader.GetString(7), sqReader.GetString(8),
                sqReader.GetInt32(9), sqReader.GetString(10), (WearTypes)sqReader.GetInt32(11),
                (WearState)sqReader.GetInt32(12), sqReader.GetInt32(13));
        }
    }

    /// <summary>
    /// Past the shared columns: 9 is an int, 10 a float, 11 and 12 wear type and state, 13 an int.
    /// </summary>
    private class MakeBattery : ItemFactory
    {
        public override BaseItem MakeItem(SqliteDataReader sqReader, string table)
        {
            return new BatteryItem(table, sqReader.GetInt32(0), sqReader.GetString(1), sqReader.GetString(2),
                sqReader.GetFloat(3),
                sqReader.GetFloat(4), new ItemSize(sqReader.GetInt32(6), sqReader.GetInt32(5)),
                sqReader.GetString(7), sqReader.GetString(8),
                sqReader.GetInt32(9), sqReader.GetFloat(10), (WearTypes)sqReader.GetInt32(11),
                (WearState)sqReader.GetInt32(12), sqReader.GetInt32(13));
        }
    }
}
