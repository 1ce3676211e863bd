/*
 * Declares option sets and one parameter struct for ad networks, consent and region checks,
 * saved-game reads, Giphy uploads and in-app purchase stores. Several enums put their unknown or
 * unspecified case at zero, so a default value means not yet decided.
 */
namespace EasyMobile
{
    public enum AdChildDirectedTreatment
    {
        Unspecified = 0,
        Yes = 1,
        No = 2,
    }

    public enum AdNetwork
    {
        None = 0,
        AdColony = 1,
        AdMob = 2,
        AudienceNetwork = 3,
        Chartboost = 4,
        Heyzap = 5,
        IronSource = 6,
        MoPub = 7,
        TapJoy = 8,
        UnityAds = 9,
    }

    public enum AdOrientation
    {
        AdOrientationPortrait = 0,
        AdOrientationLandscape = 1,
        AdOrientationAll = 2,
    }

    public enum AdType
    {
        Banner = 0,
        Interstitial = 1,
        Rewarded = 2,
    }

    public enum AutoAdLoadingMode
    {
        None = 0,
        LoadDefaultAds = 1,
        LoadAllDefinedPlacements = 2,
    }

    /// <summary>
    /// Each member keeps the same number as in AdNetwork, so casting between the two keeps the
    /// network. The gaps mark networks with no banner member here.
    /// </summary>
    public enum BannerAdNetwork
    {
        None = 0,
        AdMob = 2,
        AudienceNetwork = 3,
        Heyzap = 5,
        IronSource = 6,
        MoPub = 7,
    }

    public enum BannerAdPosition
    {
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
    }

    public enum ClipPlayerScaleMode
    {
        None = 0,
        AutoHeight = 1,
        AutoWidth = 2,
    }

    public enum ConsentStatus
    {
        Unknown = 0,
        Granted = 1,
        Revoked = 2,
    }

    /// <summary>
    /// Two-letter region codes numbered from 1, with None as zero. GB and UK, and GR and EL, are
    /// separate members with different values.
    /// </summary>
    public enum EEACountries
    {
        None = 0,
        AT = 1,
        BE = 2,
        BG = 3,
        HR = 4,
        CY = 5,
        CZ = 6,
        DK = 7,
        EE = 8,
        FI = 9,
        FR = 10,
        DE = 11,
        GR = 12,
        HU = 13,
        IE = 14,
        IT = 15,
        LV = 16,
        LT = 17,
        LU = 18,
        MT = 19,
        NL = 20,
        PL = 21,
        PT = 22,
        RO = 23,
        SK = 24,
        SI = 25,
        ES = 26,
        SE = 27,
        GB = 28,
        GF = 29,
        PF = 30,
        TF = 31,
        EL = 32,
        UK = 33,
        IS = 34,
        LI = 35,
        NO = 36,
        CH = 37,
        AL = 38,
        BA = 39,
        MK = 40,
        XK = 41,
        ME = 42,
        RS = 43,
        TR = 44,
    }

    public enum EEARegionStatus
    {
        Unknown = 0,
        InEEA = 1,
        NotInEEA = 2,
    }

    public enum EEARegionValidationMethods
    {
        GoogleService = 0,
        Telephony = 1,
        Timezone = 2,
        Locale = 3,
    }

    public enum GPGSSavedGameDataSource
    {
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly = 1,
    }

    /// <summary>
    /// As a struct, a default value has all four strings null and isHidden false.
    /// </summary>
    public struct GiphyUploadParams
    {
        public string localImagePath;
        public string sourceImageUrl;
        public string tags;
        public string sourcePostUrl;
        public bool isHidden;
    }

    /// <summary>
    /// The first five values match IAPStore. NotSpecified is 5, which in IAPStore is MacAppStore,
    /// so a direct cast does not keep its meaning.
    /// </summary>
    public enum IAPAndroidStore
    {
        GooglePlay = 0,
        AmazonAppStore = 1,
        CloudMoolah = 2,
        SamsungApps = 3,
        XiaomiMiPay = 4,
        NotSpecified = 5,
    }

    public enum IAPProductType
    {
        Consumable = 0,
        NonConsumable = 1,
        Subscription = 2,
    }

    /// <summary>
    /// GooglePlay through XiaomiMiPay share numbers 0 to 4 with IAPAndroidStore. The Apple,
    /// Windows, Tizen and Facebook stores follow from 5.
    /// </summary>
    public enum IAPStore
    {
        GooglePlay = 0,
        AmazonAppStore = 1,
        CloudMoolah = 2,
        SamsungApps = 3,
        XiaomiMiPay = 4,
        MacAppStore = 5,
        AppleAppStore = 6,
        WinRT = 7,
        TizenStore = 8,
        FacebookStore = 9,
    }
}
