/*
 * Holds one persistent instance, set into Instance on Awake and kept across scene loads, and gives
 * the game one place to read and write stored values. UserID and CoinsAutoSno forward statically
 * to CoinsPrefs, and the email and password properties forward to GlobalValues. The remaining
 * values live in PlayerPrefs under fixed keys, with 0 or an empty string as the default. The other
 * methods build store links and, through Unity's Android Java bridge, share text and count
 * installed packages.
 */
using System;
using UnityEngine;

public class MostUsedMethod : MonoBehaviour
{
    public static MostUsedMethod Instance;

    public uint ServerTime;
    public string ServerTimeBasit = string.Empty;
    public bool IsUserUpdate;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// This property is static, so it works without any instance; reads and writes go straight to
    /// CoinsPrefs.
    /// </summary>
    public static int UserID
    {
        get { return CoinsPrefs.UserID; }
        set { CoinsPrefs.UserID = value; }
    }

    public static int CoinsAutoSno
    {
        get { return CoinsPrefs.AutoSno; }
        set { CoinsPrefs.AutoSno = value; }
    }

    public string UserEmailOBS
    {
        get { return GlobalValues.UserEmail; }
        set { GlobalValues.UserEmail = value; }
    }

    public string PasswardOBS
    {
        get { return GlobalValues.Passward; }
        set { GlobalValues.Passward = value; }
    }

    public int LastFetchedTotalCoins
    {
        get { return PlayerPrefs.GetInt("LastFetchedTotalCoins", 0); }
        set { PlayerPrefs.SetInt("LastFetchedTotalCoins", value); }
    }

    public string LastFetchedNotic
    {
        get { return PlayerPrefs.GetString("LastFetchedNotic", string.Empty); }
        set { PlayerPrefs.SetString("LastFetchedNotic", value); }
    }

    /// <summary>
    /// The value is stored as an int, and the cast keeps only the low 32 bits, so 3000000000 comes
    /// back as -1294967296.
    /// </summary>
    public long LastAdTime
    {
        get { return PlayerPrefs.GetInt("LastAdTime", 0); }
        set { PlayerPrefs.SetInt("LastAdTime", (int)value); }
    }

    public int randTimeValue
    {
        get { return PlayerPrefs.GetInt("randTimeValue", 0); }
        set { PlayerPrefs.SetInt("randTimeValue", value); }
    }

    public int OldSum
    {
        get { return PlayerPrefs.GetInt("OldSum", 0); }
        set { PlayerPrefs.SetInt("OldSum", value); }
    }

    public int InstallCount
    {
        get { return PlayerPrefs.GetInt("InstallCount", 0); }
        set { PlayerPrefs.SetInt("InstallCount", value); }
    }

    public string AdcolonyAppIDPref
    {
        get { return PlayerPrefs.GetString("AdcolonyAppID", string.Empty); }
        set { PlayerPrefs.SetString("AdcolonyAppID", value); }
    }

    /// <summary>
    /// Index 2 reads the key AdcolonyZoneID2; the setter below builds the same key.
    /// </summary>
    public string GetAdcolonyZoneIdPref(int index)
    {
        return PlayerPrefs.GetString("AdcolonyZoneID" + index, string.Empty);
    }

    public void SetAdcolonyZoneIdPref(int index, string zoneId)
    {
        PlayerPrefs.SetString("AdcolonyZoneID" + index, zoneId);
    }

    /// <summary>
    /// Returns the local zone's standard-time name, not its offset.
    /// </summary>
    public string CheckTimeZone()
    {
        return TimeZoneInfo.Local.StandardName;
    }

    public string getPlaystoreBaseUrl()
    {
        return "https://play.google.com/store/apps/details?id=";
    }

    public string getRateUsLink()
    {
        return getPlaystoreBaseUrl() + Application.identifier;
    }

    public string getlikeUsLink()
    {
        return GlobalValues.fbGroupGlobal;
    }

    /// <summary>
    /// With withLink set, the rate link goes on a new line after the text; the ACTION_SEND intent
    /// of type text/plain is wrapped in a chooser titled Share via and started from Unity's current
    /// activity.
    /// </summary>
    public void shareMethod(string subject, string text, bool withLink)
    {
        if (withLink)
        {
            text = text + "\n" + getRateUsLink();
        }
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share via");
        currentActivity.Call("startActivity", chooser);
    }

    /// <summary>
    /// Asks the activity's PackageManager for installed packages with flags 0 and returns how many
    /// it lists.
    /// </summary>
    public static int totalInstalledAndroid()
    {
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject packages = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
        return packages.Call<int>("size");
    }
}
