-- The item database shipped with the game (Data.db, read by ItemDatabase from
-- <dataPath>/assets/Data.db). Column order is the order of each item class's Values and of the
-- SQLite.cs readers: 0 Id, 1 Name, 2 Description, 3 Weight, 4 Price, 5 IconColumn, 6 IconRow,
-- 7 IconPath, 8 PickUpPath, then the columns of the item type.

CREATE TABLE AmmoItem (Id INTEGER PRIMARY KEY, Name TEXT, Description TEXT, Weight REAL, Price REAL, IconColumn INTEGER, IconRow INTEGER, IconPath TEXT, PickUpPath TEXT, Count INTEGER, Caliber INTEGER, WearType INTEGER, WearState INTEGER);
CREATE TABLE AntiradinItem (Id INTEGER PRIMARY KEY, Name TEXT, Description TEXT, Weight REAL, Price REAL, IconColumn INTEGER, IconRow INTEGER, IconPath TEXT, PickUpPath TEXT, Count INTEGER, Antiradin REAL, WearType INTEGER, WearState INTEGER, CurrentSlot INTEGER);
CREATE TABLE AquaItem (Id INTEGER PRIMARY KEY, Name TEXT, Description TEXT, Weight REAL, Price REAL, IconColumn INTEGER, IconRow INTEGER, IconPath TEXT, PickUpPath TEXT, Count INTEGER, HealPower TEXT, Calories REAL, WearType INTEGER, WearState INTEGER, CurrentSlot INTEGER);
CREATE TABLE ArmorItem (Id INTEGER PRIMARY KEY, Name TEXT, Description TEXT, Weight REAL, Price REAL, IconColumn INTEGER, IconRow INTEGER, IconPath TEXT, PickUpPath TEXT, Count INTEGER, Strength INTEGER, Features TEXT, WearType INTEGER, WearState INTEGER);
CREATE TABLE BatteryItem (Id INTEGER PRIMARY KEY, Name TEXT, Description TEXT, Weight REAL, Price REAL, IconColumn INTEGER, IconRow INTEGER, IconPath TEXT, PickUpPath TEXT, Count INTEGER, Capacity REAL, WearType INTEGER, WearState INTEGER, CurrentSlot INTEGER);
CREATE TABLE DrugItem (Id INTEGER PRIMARY KEY, Name TEXT, Description TEXT, Weight REAL, Price REAL, IconColumn INTEGER, IconRow INTEGER, IconPath TEXT, PickUpPath TEXT, Count INTEGER, HealPower TEXT, WearType INTEGER, WearState INTEGER, CurrentSlot INTEGER);
CREATE TABLE EnergyItem (Id INTEGER PRIMARY KEY, Name TEXT, Description TEXT, Weight REAL, Price REAL, IconColumn INTEGER, IconRow INTEGER, IconPath TEXT, PickUpPath TEXT, Count INTEGER, Energy REAL, WearType INTEGER, WearState INTEGER, CurrentSlot INTEGER);
CREATE TABLE FoodItem (Id INTEGER PRIMARY KEY, Name TEXT, Description TEXT, Weight REAL, Price REAL, IconColumn INTEGER, IconRow INTEGER, IconPath TEXT, PickUpPath TEXT, Count INTEGER, HealPower TEXT, Calories REAL, WearType INTEGER, WearState INTEGER, CurrentSlot INTEGER);
CREATE TABLE GarbageItem (Id INTEGER PRIMARY KEY, Name TEXT, Description TEXT, Weight REAL, Price REAL, IconColumn INTEGER, IconRow INTEGER, IconPath TEXT, PickUpPath TEXT, Count INTEGER, WearType INTEGER, WearState INTEGER);
CREATE TABLE SpecialItem (Id INTEGER PRIMARY KEY, Name TEXT, Description TEXT, Weight REAL, Price REAL, IconColumn INTEGER, IconRow INTEGER, IconPath TEXT, PickUpPath TEXT, Count INTEGER, ModelPath TEXT, Infos TEXT, WearType INTEGER, WearState INTEGER);
-- A weapon's magazine is an AmmoItem row named by AmmoId.
CREATE TABLE WeaponItem (Id INTEGER PRIMARY KEY, Name TEXT, Description TEXT, Weight REAL, Price REAL, IconColumn INTEGER, IconRow INTEGER, IconPath TEXT, PickUpPath TEXT, ModelPath TEXT, Count INTEGER, Caliber INTEGER, AmmoCount INTEGER, Accuracy REAL, Comfort REAL, Damage REAL, FireRate REAL, WearType INTEGER, WearState INTEGER, AmmoId INTEGER, CurrentSlot INTEGER);
-- Item is the JSON of an SQLite.Item: {"Id":row,"Table":"table","Data":properties}.
CREATE TABLE PickUpData (Id INTEGER PRIMARY KEY, PositionX REAL, PositionY REAL, PositionZ REAL, RotationX REAL, RotationY REAL, RotationZ REAL, RotationW REAL, Item TEXT, SceneName TEXT);
-- Contents of item holders (boxes, the player's inventory) by holder id: a JSON list of SQLite.Item.
CREATE TABLE SceneData (Id INTEGER PRIMARY KEY, BoxId INTEGER, Item TEXT);

-- WearTypes: Head 2, Body 4, LeftHand 8, RightHand 16, Legs 32, QuickSelect 64, FastWeapon 512, TechnicalSlotA 1024. WearState: None 0.
-- A drug's or food's HealPower names its item script (src/Resources/Item scripts) as "include: Name".
INSERT INTO AmmoItem VALUES (1, 'Ammo 9x19', 'Pistol rounds.', 0.01, 2, 1, 1, 'Assets/Resources/Icons/Ammo9x19.prefab', 'Ammo9x19', 30, 1, 0, 0);
INSERT INTO AmmoItem VALUES (2, 'Ammo 5.45x39', 'Rifle rounds.', 0.02, 4, 2, 1, 'Assets/Resources/Icons/Ammo545.prefab', 'Ammo545', 60, 6, 0, 0);
INSERT INTO AmmoItem VALUES (3, 'Ammo 9x19', 'Pistol rounds.', 0.01, 2, 1, 1, 'Assets/Resources/Icons/Ammo9x19.prefab', 'Ammo9x19', 8, 1, 0, 0);
INSERT INTO AmmoItem VALUES (4, 'Ammo 5.45x39', 'Rifle rounds.', 0.02, 4, 2, 1, 'Assets/Resources/Icons/Ammo545.prefab', 'Ammo545', 0, 6, 0, 0);
INSERT INTO AmmoItem VALUES (5, 'Shells 12x70', 'Shotgun shells.', 0.05, 3, 1, 1, 'Assets/Resources/Icons/Shells12x70.prefab', 'Shells12x70', 0, 13, 0, 0);
INSERT INTO AmmoItem VALUES (6, 'Rocket', 'A rocket for the RPG.', 2.5, 300, 3, 1, 'Assets/Resources/Icons/Rocket.prefab', 'Rocket', 1, 16, 0, 0);
INSERT INTO AmmoItem VALUES (7, 'Ammo .44 Magnum', 'Revolver rounds.', 0.02, 3, 1, 1, 'Assets/Resources/Icons/Ammo44.prefab', 'Ammo44', 0, 21, 0, 0);
INSERT INTO AmmoItem VALUES (8, 'Arrows', 'Arrows for the bow.', 0.05, 5, 2, 1, 'Assets/Resources/Icons/Arrows.prefab', 'Arrows', 1, 18, 0, 0);
INSERT INTO WeaponItem VALUES (1, 'Pistol', 'A worn service pistol.', 0.9, 150, 2, 1, 'Assets/Resources/Icons/Pistol.prefab', 'Pistol', 'Weapons/Pistol', 1, 1, 8, 70, 80, 25, 5, 16, 0, 3, -1);
INSERT INTO WeaponItem VALUES (2, 'Rifle', 'An old assault rifle.--preview--[page]Field-stripped[end][page]Assembled[end]', 3.6, 900, 4, 2, 'Assets/Resources/Icons/Rifle.prefab', 'Rifle', 'Weapons/Rifle', 1, 6, 30, 80, 60, 40, 10, 24, 0, 4, -1);
INSERT INTO WeaponItem VALUES (3, 'Shotgun', 'A pump-action shotgun.', 3.4, 700, 4, 1, 'Assets/Resources/Icons/Shotgun.prefab', 'Shotgun', 'Weapons/Shotgun', 1, 13, 6, 50, 60, 60, 3, 24, 0, 5, -1);
INSERT INTO WeaponItem VALUES (4, 'RPG', 'A rocket launcher.', 6.3, 2000, 4, 1, 'Assets/Resources/Icons/RPG.prefab', 'RPG', 'Weapons/RPG', 1, 16, 1, 60, 30, 150, 0, 24, 0, 6, -1);
INSERT INTO WeaponItem VALUES (5, 'Revolver', 'A six-shot revolver.', 1.2, 400, 2, 1, 'Assets/Resources/Icons/Revolver.prefab', 'Revolver', 'Weapons/Revolver', 1, 21, 6, 75, 70, 35, 3, 16, 0, 7, -1);
INSERT INTO WeaponItem VALUES (6, 'Bow', 'A hunting bow.', 1, 250, 1, 3, 'Assets/Resources/Icons/Bow.prefab', 'Bow', 'Weapons/Bow', 1, 18, 1, 65, 70, 80, 0, 24, 0, 8, -1);
INSERT INTO AntiradinItem VALUES (1, 'Antirad', 'Removes radiation.', 0.1, 80, 1, 1, 'Assets/Resources/Icons/Antirad.prefab', 'Antirad', 2, 40, 64, 0, -1);
INSERT INTO AquaItem VALUES (1, 'Water', 'A bottle of water.', 0.5, 10, 1, 2, 'Assets/Resources/Icons/Water.prefab', 'Water', 2, 'include: Water', 300, 64, 0, -1);
INSERT INTO ArmorItem VALUES (1, 'Helmet', 'A steel helmet.', 1.5, 200, 2, 2, 'Assets/Resources/Icons/Helmet.prefab', 'Helmet', 1, 10, '[{"Type":0,"Power":5}]', 2, 0);
INSERT INTO ArmorItem VALUES (2, 'Vest', 'A bulletproof vest.', 6, 700, 2, 3, 'Assets/Resources/Icons/Vest.prefab', 'Vest', 1, 30, '[{"Type":1,"Power":10},{"Type":3,"Power":15}]', 4, 0);
INSERT INTO BatteryItem VALUES (1, 'Battery', 'Powers a flashlight.', 0.1, 15, 1, 1, 'Assets/Resources/Icons/Battery.prefab', 'Battery', 3, 100, 64, 0, -1);
INSERT INTO DrugItem VALUES (1, 'Bandage', 'Stops bleeding.', 0.1, 20, 1, 1, 'Assets/Resources/Icons/Bandage.prefab', 'Bandage', 3, 'include: Bandage', 64, 0, -1);
INSERT INTO DrugItem VALUES (2, 'Medkit', 'Heals wounds.', 0.3, 60, 1, 1, 'Assets/Resources/Icons/Medkit.prefab', 'Medkit', 1, 'include: Medkit', 64, 0, -1);
INSERT INTO EnergyItem VALUES (1, 'Energy drink', 'Restores stamina.', 0.3, 25, 1, 2, 'Assets/Resources/Icons/EnergyDrink.prefab', 'EnergyDrink', 1, 30, 64, 0, -1);
INSERT INTO FoodItem VALUES (1, 'Bread', 'A loaf of bread.', 0.4, 12, 2, 1, 'Assets/Resources/Icons/Bread.prefab', 'Bread', 2, 'include: Bread', 250, 64, 0, -1);
INSERT INTO FoodItem VALUES (2, 'Canned meat', 'Tinned meat.', 0.5, 30, 1, 1, 'Assets/Resources/Icons/CannedMeat.prefab', 'CannedMeat', 1, 'include: CannedMeat', 400, 64, 0, -1);
INSERT INTO GarbageItem VALUES (1, 'Scrap', 'Worth a little to a trader.', 1, 5, 1, 1, 'Assets/Resources/Icons/Scrap.prefab', 'Scrap', 1, 0, 0);
INSERT INTO GarbageItem VALUES (2, 'Rusty key', 'Opens the storehouse.', 0.05, 0, 1, 1, 'Assets/Resources/Icons/RustyKey.prefab', 'RustyKey', 1, 0, 0);
INSERT INTO SpecialItem VALUES (1, 'Detector', 'Finds anomalies.', 0.8, 300, 1, 2, 'Assets/Resources/Icons/Detector.prefab', 'Detector', 1, 'Items/Detector', '{"features":[{"isPositive":true,"useColoring":false,"featureName":"detect","featureValue":20}]}', 1024, 0);
INSERT INTO SpecialItem VALUES (2, 'Scope', 'A rifle scope.', 0.4, 250, 2, 1, 'Assets/Resources/Icons/Scope.prefab', 'Scope', 1, 'Items/Scope', '{"features":[{"isPositive":true,"useColoring":false,"featureName":"accuracy","featureValue":1.5}]}', 0, 0);
INSERT INTO SpecialItem VALUES (3, 'Grenade', 'A hand grenade: the longer the throw button is held, the farther it flies.', 0.4, 120, 1, 1, 'Assets/Resources/Icons/Grenade.prefab', 'Grenade', 3, 'Items/Grenade', '{"features":[{"isPositive":true,"useColoring":false,"featureName":"stackable","featureValue":0}]}', 512, 0);

-- Holder 1: the player's inventory at a new game. Holder 100: the storehouse box.
INSERT INTO SceneData VALUES (1, 1, '[{"Id":1,"Table":"WeaponItem","Data":null},{"Id":1,"Table":"AmmoItem","Data":null},{"Id":1,"Table":"FoodItem","Data":null},{"Id":1,"Table":"DrugItem","Data":null}]');
INSERT INTO SceneData VALUES (2, 100, '[{"Id":2,"Table":"WeaponItem","Data":null},{"Id":2,"Table":"AmmoItem","Data":null},{"Id":1,"Table":"ArmorItem","Data":null},{"Id":1,"Table":"AquaItem","Data":null}]');

INSERT INTO PickUpData VALUES (1, 2, 0, 5, 0, 0, 0, 1, '{"Id":2,"Table":"FoodItem","Data":null}', 'TestLevel1');
INSERT INTO PickUpData VALUES (2, -3, 0, 4, 0, 0.7071068, 0, 0.7071068, '{"Id":1,"Table":"BatteryItem","Data":null}', 'TestLevel1');
INSERT INTO PickUpData VALUES (3, 0, 1, 8, 0, 0, 0, 1, '{"Id":2,"Table":"GarbageItem","Data":null}', 'TestLevel1');
