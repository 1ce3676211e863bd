/*
 * Builds the item details window. Show stores the item and an optional close callback, then
 * Resetup writes the name, price, weight and description and asks AddPropertys to add one row per
 * stat by cloning a template row. Each row's label and icon come from the Description table, which
 * is indexed by the Id constants, or from customDescriptions, which is matched by type name.
 * Attached items raise a stat by the sum of their matching feature values. Every clone is kept in
 * lineHolder so that Clear can destroy it before the next rebuild or on Close. A use-item event
 * for an item with the same prefab name as the shown one rebuilds the window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Localization;

public class ItemProperties : BaseUIWindow
{
    [SerializeField]
    private LocalizedStringBundle moneyString = new LocalizedStringBundle();
    /// <summary>
    /// Shown in place of a formatted price when the item is a quest item.
    /// </summary>
    [SerializeField]
    private LocalizedStringBundle questItemString = new LocalizedStringBundle();
    [SerializeField]
    private LocalizedStringBundle weightString = new LocalizedStringBundle();

    [SerializeField] private Button inspect;
    [SerializeField] private Button close;
    /// <summary>
    /// Template row. It is never added to lineHolder, so Clear leaves it in place. MakeLine clones
    /// it under the same parent, and Resetup fills the template itself with the weight row.
    /// </summary>
    [SerializeField] private ItemPropertiesLine line;
    [SerializeField] private Text itemName;
    [SerializeField] private Text description;
    [SerializeField] private Text weight;
    [SerializeField] private Text price;
    /// <summary>
    /// Set by Show and called by Close before the window hides; null means there is nothing to
    /// call.
    /// </summary>
    private Action OnClickCallback;

    private BaseItem item;

    /// <summary>
    /// Clones created by MakeLine since the last Clear.
    /// </summary>
    private List<ItemPropertiesLine> lineHolder = new List<ItemPropertiesLine>();

    /// <summary>
    /// Entries are indexed by the Description.Id constants, so GetByName only returns the right
    /// entry if the array order matches Id.Names.
    /// </summary>
    [SerializeField] private Description lineDescription;
    /// <summary>
    /// Fallback rows, looked up by typeName when a property name is not in Id.Names.
    /// </summary>
    [SerializeField] private List<CustomLineDescription> customDescriptions;

    [Serializable]
    public class LineDescription
    {
        public LocalizedStringBundle text;
        public Sprite sprite;
    }

    [Serializable]
    public class CustomLineDescription : LineDescription
    {
        public string typeName;
    }

    [Serializable]
    public class Description
    {
        [SerializeField]
        private LineDescription[] description;
        /// <summary>
        /// Plain array access, so an index past the end of the serialized array throws.
        /// </summary>
        public LineDescription Get(int index)
        {
            return description[index];
        }

        /// <summary>
        /// Finds name's position in Id.Names and returns the entry at that position, or null if the
        /// name is not listed. For example, "fire rate" is at position 13, so description[13] is
        /// returned. If the serialized array is shorter than the found position, the access throws.
        /// </summary>
        public LineDescription GetByName(string name)
        {
            LineDescription des = null;
            var index = Array.FindIndex(Id.Names, x => x == name);

            if (index != -1)
            {
                des = description[index];
            }
            return des;
        }

        public static class Id
        {
            public const int antiradin = 0;
            public const int energy = 1;
            public const int battery = 2;
            public const int heal = 3;
            public const int weight = 4;
            public const int armor = 5;
            public const int protectionChemical = 6;
            public const int protectionHeat = 7;
            public const int protectionPsycho = 8;
            public const int protectionRadiation = 9;
            public const int accuracy = 10;
            public const int comfort = 11;
            public const int damage = 12;
            public const int fireRate = 13;
            public const int ammoCapacity = 14;
            public const int caliber = 15;
            public const int food = 16;
            public const int water = 17;
            public const int slowdown = 18;
            public const int time = 19;
            public const int bleeding = 20;
            public const int fireRange = 21;

            /// <summary>
            /// GetByID rejects these names when onlyVisible is set. Both names also sit at the end
            /// of Names, at positions 22 and 23, and have no constant.
            /// </summary>
            private static List<string> hiddenProperties = new List<string>() { "stackable", "attachment slot" }; 
            /// <summary>
            /// Each position matches the constant of the same value; for example, "heat" is at 7,
            /// which is protectionHeat. Lookups compare exact, case-sensitive strings.
            /// </summary>
            public static string[] Names = new string[]
            {
                "antiradin",
                "energy",
                "battery",
                "heal",
                "weight",
                "armor",
                "chemical",
                "heat",
                "psycho",
                "radiation",
                "accuracy",
                "comfort",
                "damage",
                "fire rate",
                "ammo capacity",
                "caliber",
                "food",
                "water",
                "slowdown",
                "time",
                "bleeding",
                "fire_range",
                "stackable",
                "attachment slot"
            };

            /// <summary>
            /// Returns the position of name in Names, or -1 if it is absent or is hidden while
            /// onlyVisible is set. For example, ("stackable", true) gives -1 and ("stackable",
            /// false) gives 22.
            /// </summary>
            public static int GetByID(string name, bool onlyVisible)
            {
                if (onlyVisible && hiddenProperties.Find(x => x == name) != null)
                {
                    return -1;
                }

                return Array.FindIndex(Names, x => x == name);
            }
        }
    }

    /// <summary>
    /// Subscribes to the global use-item event; OnDestroy removes the same handler.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        close.onClick.AddListener(Close);
        inspect.onClick.AddListener(Inspect);
        EventManager.Instance.OnUseItem += OnUseItem;
    }

    void OnDestroy()
    {
        EventManager.Instance.OnUseItem -= OnUseItem;
    }

    void OnUseItem(IconItem item)
    {
        // Rebuilds only while an item is shown and the used item shares its prefab name.
        if (this.item == null || item.Item.PrefabName != this.item.PrefabName)
        {
            return;
        }
        Resetup();
    }

    void Inspect()
    {
        // Looks up the inspector in the scene on every click and passes it the currently shown
        // item.
        FindObjectOfType<ItemInspector>().SetVisible(item);    
    }

    public void Show(BaseItem item, Action callback = null)
    {
        this.item = item;
        OnClickCallback = callback;
        Resetup();
        SetActive(true);
    }

    public void Refresh()
    {
        Resetup();
    }

    /// <summary>
    /// Requires item to be set, which Show does. Clear runs first so that rows from the previous
    /// item are destroyed. AddPropertys then appends new clones after the template, and the
    /// template is moved last so the weight row always ends the list.
    /// </summary>
    private void Resetup()
    {
        Clear();
        itemName.text = Localization.LocalizationManager.GetLocalized(item.Name);
        weight.text = String.Format(weightString, item.TotalWeight);

        price.text = item.IsQuestItem ? questItemString : String.Format(moneyString, item.ScaledPrice);

        string locDesc = Localization.LocalizationManager.GetLocalized(item.ItemDescription);
        // A missing or empty localized description leaves the text blank.
        if (!String.IsNullOrEmpty(locDesc))
        {
            description.text = locDesc;
        }
        else
        {
            description.text = String.Empty;
        }

        AddPropertys(item);

        // Includes inactive children, so an attachment panel that is currently hidden still
        // receives the item.
        AttachmentPanel panel = GetComponentInChildren<AttachmentPanel>(true);
        if (panel != null)
        {
            panel.Resetup(item);
        }
        // Weight is shown with at most two decimals: 2.0 becomes "2" and 3.456 becomes "3.46".
        line.Setup(lineDescription.Get(Description.Id.weight), item.TotalWeight.ToString("0.##"));
        line.transform.SetAsLastSibling();
    }

    public override void SetActive(bool enable)
    {
        base.SetActive(enable);
    }

    /// <summary>
    /// Parents the clone with worldPositionStays set to false, so it takes the parent's layout
    /// space. The clone is recorded so that Clear can destroy it.
    /// </summary>
    private ItemPropertiesLine MakeLine()
    {
        ItemPropertiesLine newLine = Instantiate(line);
        newLine.transform.SetParent(line.transform.parent, false);
        lineHolder.Add(newLine);
        return newLine;
    }

    /// <summary>
    /// Reads the variables of the kit's script from the scene's ScriptExecutor. It adds a row for
    /// each variable whose type resolves, first through Id.Names and then through
    /// customDescriptions; unknown types are skipped without a log. A null variable list logs an
    /// error and adds no rows.
    /// </summary>
    private void MakeLinesForKit(DrugItem kit)
    {
        List<ScriptExecutor.VariableData> variableDatas = FindObjectOfType<ScriptExecutor>().
            GetScript(kit.ScriptName).variables;
        if (variableDatas == null)
        {
            Debug.LogError("Error while creating lines for " + kit.HealPower);
            return;
        }

        foreach (var item in variableDatas)
        {
            LineDescription description = lineDescription.GetByName(item.type);
            if (description == null)
            {
                description = customDescriptions.Find(x => x.typeName == item.type);
            }

            if (description != null)
            {
                MakeLine().Setup(description, item.value);
            }
        }
    }

    /// <summary>
    /// Converts a constant to its name, for example Id.damage to "damage", and delegates to the
    /// string overload.
    /// </summary>
    private int GetAdditionalItemPropertyValue(int property, List<BaseItem> items)
    {
        string propertyString = ItemProperties.Description.Id.Names[property];
        return GetAdditionalItemPropertyValue(propertyString, items);
    }

    /// <summary>
    /// Adds up featureValue for every feature named property across all attachments and truncates
    /// the total to an int. For example, 2.5 plus 1.0 gives 3.5, which returns 3. An empty list
    /// returns 0.
    /// </summary>
    private int GetAdditionalItemPropertyValue(string property, List<BaseItem> items)
    {
        float value = 0f;
        foreach (var item in items)
        {
            var spec = item as SpecialItem;
            var spFeature = spec.Infos.features.Find(x => x.featureName == property);
            if (spFeature != null)
            {
                value += spFeature.featureValue;
            }
        }
        return (int)value;
    }
    /// <summary>
    /// Picks rows by exact runtime type, so subclasses match only in the DrugItem branch. A
    /// CustomPropertiesList of type Replace on the prefab suppresses the standard rows, and its
    /// own properties are appended after them.
    /// </summary>
    private void AddPropertys(BaseItem item)
    {
        // Branches compare exact runtime types; only the DrugItem branch also accepts subclasses.
        Type itemType = item.GetType();
        List<BaseItem> attchmets = item.Attachments.AttachedItems;
        // Armor shows its strength and then one row per protection feature, each raised by the
        // matching attachment features.
        if (itemType == typeof(ArmorItem))
        {
            ArmorItem armor = (ArmorItem)item;
            MakeLine().Setup(lineDescription.Get(Description.Id.armor), armor.Strength.ToString());

            if (armor.Features != null)
            {
                foreach (ArmorFeature feature in armor.Features)
                {
                    // Feature types outside these five cases add no row.
                    switch (feature.Type)
                    {
                        case ArmorFeature.TYPE.Chemical:
                        {
                            MakeLine().Setup(lineDescription.Get(Description.Id.protectionChemical),
                                (feature.Power + GetAdditionalItemPropertyValue(Description.Id.protectionChemical, attchmets)).ToString());
                            break;
                        }

                        case ArmorFeature.TYPE.Heat:
                        {
                            MakeLine().Setup(lineDescription.Get(Description.Id.protectionHeat),
                                (feature.Power + GetAdditionalItemPropertyValue(Description.Id.protectionHeat, attchmets)).ToString());
                            break;
                        }

                        case ArmorFeature.TYPE.Psycho:
                        {
                            MakeLine().Setup(lineDescription.Get(Description.Id.protectionPsycho),
                                (feature.Power + GetAdditionalItemPropertyValue(Description.Id.protectionPsycho, attchmets)).ToString());
                            break;
                        }

                        case ArmorFeature.TYPE.Radiation:
                        {
                            MakeLine().Setup(lineDescription.Get(Description.Id.protectionRadiation),
                                (feature.Power + GetAdditionalItemPropertyValue(Description.Id.protectionRadiation, attchmets)).ToString());
                            break;
                        }

                        case ArmorFeature.TYPE.Slowdown:
                        {
                            MakeLine().Setup(lineDescription.Get(Description.Id.slowdown),
                                (feature.Power + GetAdditionalItemPropertyValue(Description.Id.slowdown, attchmets)).ToString());
                            break;
                        }
                    }
                }
            }
        }
        else if (itemType == typeof(WeaponItem))
        {
            WeaponItem weapon = item as WeaponItem;
            // Weapons read the CustomPropertiesList from the prefab at ModelPath; the other
            // branches use PickUpPath.
            var list = ObjectManager.Instance.GetPrefab(weapon.ModelPath).GetComponent<CustomPropertiesList>();

            // Standard rows are kept unless a list exists and is of type Replace. The !list test
            // uses Unity's object truthiness, so a missing component counts as absent.
            bool weaponIncludeStandartStates = !list || (list.Type != CustomPropertiesList.ListType.Replace);

            if (weaponIncludeStandartStates)
            {
                MakeLine().Setup(lineDescription.Get(Description.Id.accuracy), (weapon.Accuracy + GetAdditionalItemPropertyValue(Description.Id.accuracy, attchmets)).ToString());
                MakeLine().Setup(lineDescription.Get(Description.Id.comfort), (weapon.Comfort + GetAdditionalItemPropertyValue(Description.Id.comfort, attchmets)).ToString());
                MakeLine().Setup(lineDescription.Get(Description.Id.damage), (weapon.Damage + GetAdditionalItemPropertyValue(Description.Id.damage, attchmets)).ToString());
                MakeLine().Setup(lineDescription.Get(Description.Id.fireRate), (weapon.FireRate + GetAdditionalItemPropertyValue(Description.Id.fireRate, attchmets)).ToString());
                MakeLine().Setup(lineDescription.Get(Description.Id.ammoCapacity),
                    (weapon.AmmoCount + GetAdditionalItemPropertyValue(Description.Id.ammoCapacity, attchmets)).ToString());
                // The caliber is shown as the ammo name returned by Config, not as a number.
                MakeLine().Setup(lineDescription.Get(Description.Id.caliber), Config.GetAmmoName(weapon.Caliber));
            }

            if (list != null)
            {
                SetupCustomPropertiesList(list, attchmets);
                return;
            }
        }
        else if (itemType == typeof(AmmoItem))
        {
            AmmoItem ammo = (AmmoItem)item;
            MakeLine().Setup(lineDescription.Get(Description.Id.caliber), Config.GetAmmoName(ammo.Caliber));
        }
        else if (itemType == typeof(AntiradinItem))
        {
            AntiradinItem antiradin = (AntiradinItem)item;
            var list = ObjectManager.Instance.GetPrefab(item.PickUpPath).GetComponent<CustomPropertiesList>();
            bool itemIncludeStandartStates = !list || (list.Type != CustomPropertiesList.ListType.Replace);
            if (itemIncludeStandartStates)
            {
                MakeLine().Setup(lineDescription.Get(Description.Id.antiradin), antiradin.AntiRadiation.ToString());
            }

            if (list != null)
            {
                SetupCustomPropertiesList(list, attchmets);
                return;
            }
        }
        else if (itemType == typeof(BatteryItem))
        {
            BatteryItem battery = (BatteryItem)item;
            var list = ObjectManager.Instance.GetPrefab(item.PickUpPath).GetComponent<CustomPropertiesList>();
            bool itemIncludeStandartStates = !list || (list.Type != CustomPropertiesList.ListType.Replace);
            if (itemIncludeStandartStates)
            {
                MakeLine().Setup(lineDescription.Get(Description.Id.battery), battery.Capacity.ToString());
            }

            if (list != null)
            {
                SetupCustomPropertiesList(list, attchmets);
                return;
            }
        }
        else if (itemType == typeof(DrugItem) || itemType.IsSubclassOf(typeof(DrugItem)))
        {
            // Script-variable rows come first. Water or food calories follow only for exactly
            // AquaItem or FoodItem, and the custom rows come last.
            DrugItem kit = (DrugItem)item;
            var list = ObjectManager.Instance.GetPrefab(item.PickUpPath).GetComponent<CustomPropertiesList>();
            MakeLinesForKit(kit);

            bool itemIncludeStandartStates = !list || (list.Type != CustomPropertiesList.ListType.Replace);
            if ((itemType == typeof(AquaItem)) && itemIncludeStandartStates)
            {
                AquaItem aquaKit = (AquaItem)item;
                MakeLine().Setup(lineDescription.Get(Description.Id.water), aquaKit.Calories.ToString());
            }
            else if ((itemType == typeof(FoodItem)) && itemIncludeStandartStates)
            {
                FoodItem foodKit = (FoodItem)item;
                MakeLine().Setup(lineDescription.Get(Description.Id.food), foodKit.Calories.ToString());
            }

            if (list != null)
            {
                SetupCustomPropertiesList(list, attchmets);
                return;
            }
        }
        else if (itemType == typeof(EnergyItem))
        {
            EnergyItem energy = (EnergyItem)item;
            var list = ObjectManager.Instance.GetPrefab(item.PickUpPath).GetComponent<CustomPropertiesList>();
            bool itemIncludeStandartStates = !list || (list.Type != CustomPropertiesList.ListType.Replace);
            // When standard rows are kept, the method returns right after the energy row. Custom
            // properties are therefore added only when the list type is Replace.
            if (itemIncludeStandartStates)
            {
                MakeLine().Setup(lineDescription.Get(Description.Id.energy), energy.Energy.ToString());
                return;
            }

            if (list != null)
            {
                SetupCustomPropertiesList(list, attchmets);
                return;
            }
        }
        else if (itemType == typeof(SpecialItem))
        {
            // Lists the item's own visible features and then every custom property. Unlike
            // SetupCustomPropertiesList, this branch also sets colours and signs.
            SpecialItem special = (SpecialItem)item;
            var infos = special.Infos;

            var customPropertiesList = ObjectManager.Instance.GetPrefab(special.PickUpPath).GetComponent<CustomPropertiesList>();

            bool itemIncludeStandartStates = (customPropertiesList == null) || (customPropertiesList.Type != CustomPropertiesList.ListType.Replace);
            if (itemIncludeStandartStates)
            {
                for (int i = 0; i < infos.features.Count; i++)
                {
                    var feature = infos.features[i];
                    // onlyVisible filters out "stackable" and "attachment slot", and unknown names
                    // return -1 and are skipped.
                    var lineIndex = Description.Id.GetByID(feature.featureName, true);
                    if (lineIndex != -1)
                    {
                        // The feature value and the attachment sum are added as floats and then
                        // truncated; for example, 4.7 + 1 gives 5.
                        var value = (int)(feature.featureValue + GetAdditionalItemPropertyValue(feature.featureName, attchmets));
                        ItemPropertiesLine.LineColor lineColor = feature.isPositive ? ItemPropertiesLine.LineColor.Green : ItemPropertiesLine.LineColor.Red;
                        string valueString = null;

                        // With useColoring, the number is plain and coloured green or red by
                        // isPositive. Without it, the row stays Basic and the number carries an
                        // explicit sign: 5 becomes "+5", -3 stays "-3" and 0 stays "0".
                        if (feature.useColoring)
                        {
                            valueString = value.ToString();
                        }
                        else
                        {
                            lineColor = ItemPropertiesLine.LineColor.Basic;
                            valueString = value.ToString("+#;-#;0");
                        }

                        MakeLine().Setup(lineDescription.Get(lineIndex), valueString, lineColor);
                    }
                }
            }

            // With no list there are no custom rows to add.
            if (!customPropertiesList)
            {
                return;
            }

            for (int i = 0; i < customPropertiesList.Properties.Count; i++)
            {
                var desc = lineDescription.GetByName(customPropertiesList.Properties[i].PropertyName);
                if (desc == null)
                {
                    desc = customDescriptions.Find(x => x.typeName == customPropertiesList.Properties[i].PropertyName);
                }

                if (desc == null)
                {
                    Debug.LogError("No description " + customPropertiesList.Properties[i].PropertyName + " was found");
                    continue;
                }
                else
                {
                    int tempValue = 0;
                    string resultValue = string.Empty;
                    // Values that parse as integers get the attachment sum added; any other value
                    // is shown verbatim.
                    if (int.TryParse(customPropertiesList.Properties[i].Value, out tempValue))
                    {
                        var value = tempValue + GetAdditionalItemPropertyValue(customPropertiesList.Properties[i].PropertyName, attchmets);
                        // This is the reverse of the feature loop: here UseColoring adds the sign,
                        // so 4 becomes "+4", and without it the number is plain.
                        if (customPropertiesList.Properties[i].UseColoring)
                        {
                            resultValue = value.ToString("+#;-#;0");
                        }
                        else
                        {
                            resultValue = value.ToString();
                        }
                    }
                    else
                    {
                        resultValue = customPropertiesList.Properties[i].Value;
                    }

                    var colorLine = customPropertiesList.Properties[i].IsPositive ? ItemPropertiesLine.LineColor.Green : ItemPropertiesLine.LineColor.Red;
                    if (!customPropertiesList.Properties[i].UseColoring)
                    {
                        colorLine = ItemPropertiesLine.LineColor.Basic;
                    }

                    MakeLine().Setup(desc, resultValue, colorLine);
                }
            }
        }
    }

    /// <summary>
    /// Adds one row per property in list order, resolving the label through GetByName and then
    /// customDescriptions, and logs any name that does not resolve. Integer values get the
    /// attachment sum added, so "10" with an attached 2 shows "12". Other strings appear unchanged,
    /// and every row keeps the Basic colour.
    /// </summary>
    private void SetupCustomPropertiesList(CustomPropertiesList propertiesList, List<BaseItem> attachments)
    {
        for (int i = 0; i < propertiesList.Properties.Count; i++)
        {
            var desc = lineDescription.GetByName(propertiesList.Properties[i].PropertyName);
            if (desc == null)
            {
                desc = customDescriptions.Find(x => x.typeName == propertiesList.Properties[i].PropertyName);
            }

            if (desc == null)
            {
                Debug.LogError("No description " + propertiesList.Properties[i].PropertyName + " was found");
                continue;
            }
            else
            {
                int tempValue = 0;
                if (int.TryParse(propertiesList.Properties[i].Value, out tempValue))
                {
                    MakeLine().Setup(desc,
                        (tempValue + GetAdditionalItemPropertyValue(propertiesList.Properties[i].PropertyName, attachments)).ToString());
                }
                else
                {
                    MakeLine().Setup(desc, propertiesList.Properties[i].Value);
                }
            }
        }
    }

    /// <summary>
    /// Destroys the clones, hides the template, runs the callback and then deactivates the window.
    /// </summary>
    public void Close()
    {
        Clear();
        line.Close();
        if (OnClickCallback != null)
        {
            OnClickCallback();
        }
        SetActive(false);
    }

    /// <summary>
    /// Destroys only the tracked clones. The template and the fixed texts stay until the next
    /// Resetup overwrites them.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < lineHolder.Count; i++)
        {
            Destroy(lineHolder[i].gameObject);
        }
        lineHolder.Clear();
    }
}
