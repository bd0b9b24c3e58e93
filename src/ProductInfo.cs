/*
 * Holds compile-time string constants for the app's identity, version, store links, analytics and
 * ad identifiers; there is no state or behavior, so other code only reads them by name. Because
 * they are const, C# copies their values into the code that uses them at compile time.
 */
using UnityEngine;

public class ProductInfo : MonoBehaviour
{
    // NOTE: CompanyName and ProductName must be overwriten in PlayerSettings
    public const string CompanyName = "ZenvaTia";
    public const string ProductName = "City Fight San Andreas";
    public const string BundleIdentifier = "com.ZenvaTia.CityFightSanAndreas";
    /// <summary>
    /// Packs version and store into one string as comma-separated key:value pairs, kept apart from
    /// BundleVersion.
    /// </summary>
    public const string BundleVersionAndStore = "version:1.0,store:google";
    public const string BundleVersion = "1.0.1";
    /// <summary>
    /// Held as a string, so any caller needing the number must parse it.
    /// </summary>
    public const string BundleVersionCode = "2";

    public const string LinkMoreGames = "https://play.google.com/store/apps/developer?id=Game+Tap";
    public const string LinkRateUs = "https://play.google.com/store/apps/details?id=com.ZenvaTia.CityFightSanAndreas";

    public const string GoogleTrackingId = "UA-XXXXXXXX-X";

    //Admob AD IDs
    public const string AdmobBannerId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

    public const string AdmobInterstitialId = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";

    //AdColony AD IDs
    public const string AdColonyAppId = "ADCOLONY_APP_ID";
    public const string AdColonyWatchVideoId = "ADCOLONY_WATCH_VIDEO_ZONE_ID";
    public const string AdColonySaveMeId = "ADCOLONY_SAVE_ME_ZONE_ID";

    //IAS
    public const string IasAdUrl = "http://ias.quarovio.com/ad/1.json";
    public const string IasAdUrlBackscreen = "http://ias.quarovio.com/ad/23.json";
    /// <summary>
    /// Both end in a dot, so they work as package-name prefixes.
    /// </summary>
    public const string IasPackageList1 = "com.elvomex.";
    public const string IasPackageList2 = "com.zenvatia.";
}
