/// <summary>
/// Declares gameplay enumerations for ammunition calibers, item kinds, equipment slots, quest part
/// states, fade modes and event-delivery options. CALIBER places NoAmmo at -1, below None at zero.
/// WearTypes is a bit-flag set. Each worn flag sits 15 bits above its slot flag; for example, Head
/// 2 shifted left by 15 gives HeadWeared 65536.
/// </summary>
public enum CALIBER
{
    NoAmmo = -1,
    None = 0,
    /// <summary>
    /// Some member names here use a Cyrillic letter that looks like a Latin x, so typing them with
    /// a Latin x does not match.
    /// </summary>
    _9х19 = 1,
    _9х18 = 2,
    _9x21 = 3,
    _9х39 = 4,
    _5x56x45 = 5,
    _5x45x39 = 6,
    _5x7x28 = 7,
    _7x62x54 = 8,
    _7x62x51 = 9,
    _7x62х39 = 10,
    _0x45 = 11,
    _0x223 = 12,
    _12х70 = 13,
    _12x76 = 14,
    _12x7x99 = 15,
    _40x105 = 16,
    Napalm = 17,
    Arrows = 18,
    SmallBattery = 19,
    LargeBattery = 20,
    _44Magnum = 21,
    _357Magnum = 22,
    _40mm = 23,
    Bolt = 24,
}

public enum DirectionEnter
{
    Left = 0,
    Right = 1,
    Forward = 2,
    Back = 3,
    LeftSmall = 4,
    RightSmall = 5,
    ForwardSmall = 6,
    BackSmall = 7,
}

public enum FadeInOutStatus
{
    In = 0,
    Out = 1,
    InOut = 2,
    In_OutAfterCollision = 3,
    InAfterCollision = 4,
    OutAfterCollision = 5,
    InOutAfterCollision = 6,
}

public enum GlobalEventMode
{
    DONT_REQUIRE_LISTENER = 0,
    REQUIRE_LISTENER = 1,
}

public enum ITEM_TYPE
{
    None = 0,
    Weapon = 1,
    Ammo = 2,
    Armor = 3,
    Food = 4,
    Water = 5,
    Antiradin = 6,
    Energy = 7,
    Garbage = 8,
    Battery = 9,
    MedicalKit = 10,
    Special = 11,
}

public enum Position
{
    Middle = 0,
    Bottom = 1,
    Bottom02 = 2,
}

/// <summary>
/// Hidden is zero, so a default value is a hidden part.
/// </summary>
public enum QuestPartState
{
    Hidden = 0,
    NotComplete = 1,
    Complete = 2,
    Failed = 3,
}

public enum RandomMoveCoordinates
{
    None = 0,
    XY = 1,
    XZ = 2,
    YZ = 3,
    XYZ = 4,
}

/// <summary>
/// Values are distinct bits (1, 2, 4), so they can be combined with bitwise OR.
/// </summary>
public enum TargetEventOptions
{
    DontRequireReceiver = 1,
    RequireReceiver = 2,
    IncludeInactive = 4,
}

/// <summary>
/// With only Melee defined, a default WeaponType is Melee.
/// </summary>
public enum WeaponType
{
    Melee = 0,
}

public enum WearState
{
    None = 0,
    Player = 1,
    Inventory = 2,
    Bag = 3,
    AllBuyItems = 4,
    ItemsForBuy = 5,
    AllSaleItems = 6,
    ItemsForSale = 7,
    Generator = 8,
}

[System.Flags]
public enum WearTypes
{
    /// <summary>
    /// Value 1 is left unassigned, so slot flags start at 2 and run through 2048.
    /// </summary>
    None = 0,
    Head = 2,
    Body = 4,
    LeftHand = 8,
    RightHand = 16,
    Legs = 32,
    QuickSelect = 64,
    ArmorSlot = 128,
    AdditionalWeapon = 256,
    FastWeapon = 512,
    TechnicalSlotA = 1024,
    TechnicalSlotB = 2048,
    /// <summary>
    /// FirstWeared equals HeadWeared and LastWeared equals TechnicalSlotBWeared, marking the bounds
    /// of the worn range from bit 16 to bit 26.
    /// </summary>
    FirstWeared = 65536,
    HeadWeared = 65536,
    BodyWeared = 131072,
    LeftHandWeared = 262144,
    RightHandWeared = 524288,
    LegsWeared = 1048576,
    QuickSelectWeared = 2097152,
    ArmorSlotWeared = 4194304,
    AdditionalWeaponWeared = 8388608,
    FastWeaponWeared = 16777216,
    TechnicalSlotAWeared = 33554432,
    TechnicalSlotBWeared = 67108864,
    LastWeared = 67108864,
}
