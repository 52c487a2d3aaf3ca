// Stand-in for the ad services behind AndroidAdsScript/AndroidAdsScriptPlus (AdMob, Unity Ads, AppLovin,
// AdColony): ads are ready unless a host takes them away (no fill) and print "[ad] ..."; a rewarded video ends
// watched on the next frame, a special interstitial ends clicked; an interstitial closes at once and the game's
// time runs again.
using System.Collections;
using UnityEngine;

public class AndroidAdsScript : MonoBehaviour
{
    public static AndroidAdsScript current;
    public static int offerNumber = -1;
    public static string source = "adcolony";
    public static bool videoShows = true, interstitialReady = true;
    public AndroidAdsScriptPlus ads = new AndroidAdsScriptPlus();

    void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool canShowInterAd()
    {
        return interstitialReady;
    }

    public bool canShowAdvertisement()
    {
        return true;
    }

    public void ShowFullScreenAd()
    {
        ads.ShowInterstitial();
    }

    public bool showAdvertisement()
    {
        if (!videoShows)
            return false;
        Debug.Log("[ad] rewarded video from " + source);
        StartCoroutine(ads.Ended(true));
        return true;
    }
}

public class AndroidAdsScriptPlus
{
    public delegate void ButtonClick(bool b);
    public static event ButtonClick Click;
    public static event ButtonClick InterClicked;
    public bool IsVideoLoadedAdColony = true;

    public bool isInterReady()
    {
        return AndroidAdsScript.interstitialReady;
    }

    public void ShowInterstitial()
    {
        Debug.Log("[ad] interstitial");
        Time.timeScale = 1;
    }

    public void ShowSpecialInterstitial()
    {
        Debug.Log("[ad] special interstitial");
        AndroidAdsScript.current.StartCoroutine(Ended(false));
    }

    public void ShowAdColonyRewardedVideoAd()
    {
        Debug.Log("[ad] AdColony rewarded video");
        AndroidAdsScript.current.StartCoroutine(Ended(true));
    }

    internal IEnumerator Ended(bool rewarded)
    {
        yield return null;
        ButtonClick done = rewarded ? Click : InterClicked;
        if (done != null)
            done(true);
    }
}
