/*
 * Spawns balloons one at a time at a random x on a strip below the camera view, reusing inactive
 * objects from PooledObjects before instantiating the prefab, and spawns the next one each time
 * something enters this object's trigger while count is positive. It also paces interstitial ads
 * through the balloonCount setter and runs the rewarded-video flow. WatchVideo checks login and
 * coin balance, watch chooses an ad path and subscribes videoAdWatched to
 * AndroidAdsScriptPlus.Click, and videoAdWatched credits pending coins, unsubscribes and resumes
 * time. The static current lets other scripts reach this instance once Awake has run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class BalloonManager : MonoBehaviour {

    public GameObject prefab;
    public Vector3 dim;
    private bool isCollided;
    public Vector3 BottonDown;
    public Text countText;
    /// <summary>
    /// Set in Awake, so it is valid only after this object has awakened; a second instance would
    /// overwrite it.
    /// </summary>
    public static BalloonManager current;
    public float x_right, x_left;
    public AudioSource audio_source;
    public AudioClip balloonpop;
    public  int totalCount;
    [HideInInspector]
    public int count = 15;
    /// <summary>
    /// GetObject always takes the entry at index 0 and removes it from the list once it is
    /// activated.
    /// </summary>
    public List<GameObject> PooledObjects;
    public RuntimeAnimatorController[] controllers;
    public bool watchVideoEnable = true;
    private int b_count;
    /// <summary>
    /// Number of balloonCount increments before an interstitial is attempted; redrawn each time the
    /// threshold is reached.
    /// </summary>
    private int balloonsBeforeAd;
    void Awake()
    {
        current = this;
    }

    void Start()
    {
        count = 15;
        Balloon.done5 = 0;
        // Random.Range with ints excludes the maximum, so richer players get 3 to 6 and others 7
        // to 14.
        if (UserManager.MyExpectedCoins.TotalCoins>500)
        {
            balloonsBeforeAd = UnityEngine.Random.Range(3,7);
        }
        else
        {
            balloonsBeforeAd = UnityEngine.Random.Range(7, 15); 
        }
        // World position of the top-right screen corner, used below as a half-extent around the
        // camera.
        dim = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0.0f));
        // Keeps spawns 1.75 units in from each edge; with dim.x 5 and the camera at x 0, the range
        // is -3.25 to 3.25.
        x_left = Camera.main.transform.position.x - dim.x + 1.75f;
        x_right = Camera.main.transform.position.x + dim.x - 1.75f;
        // Puts the spawn row 3 units below dim.y under the camera and moves z forward by 10; a
        // camera at z -10 gives spawn z 0.
        BottonDown = Camera.main.transform.position - new Vector3(0f, dim.y + 3f, -10f);
        BottonDown.x = UnityEngine.Random.Range(x_left, x_right);
        if (count > 0)
        {
            StartCoroutine(GetObject(BottonDown));
        }
    }
    public void PlaySound()
    {
        audio_source.PlayOneShot(balloonpop);
    }
    void Update()
    {
        // Appending string.Empty turns the int into text for the UI.
        countText.text = count + string.Empty;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GoBack();
        }
    }
    IEnumerator GetObject(Vector3 pos)
    {
        yield return new WaitForSeconds(0.01f);
        if (PooledObjects.Count > 0)
        {
            PooledObjects[0].transform.position = pos;
            // controllers must be non-empty: Range(0, 0) returns 0 and indexing an empty array
            // throws.
            PooledObjects[0].GetComponent<Animator>().runtimeAnimatorController = controllers[UnityEngine.Random.Range(0, controllers.Length)];
            PooledObjects[0].SetActive(true);
            PooledObjects.RemoveAt(0);
        }
        else
        {
            // Sets the controller on the prefab itself so the new instance copies it.
            prefab.GetComponent<Animator>().runtimeAnimatorController = controllers[UnityEngine.Random.Range(0, controllers.Length)];
            GameObject go = Instantiate(prefab, pos, Quaternion.identity);
            go.transform.SetParent(this.transform);
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        // Counts every trigger entry, whether or not a new balloon follows.
        totalCount++;

        BottonDown.x = UnityEngine.Random.Range(x_left, x_right);
        if (count > 0)
        {
            StartCoroutine(GetObject(BottonDown));
        }
        else
        {
            GoBack();
        }
    }
    public void GoBack()
    {
        // The menu loads only while no video request is in progress, but the fullscreen ad is
        // requested in both cases.
        if (watchVideoEnable)
        {
            SceneManager.LoadScene("MainMenu");
        }
        AndroidAdsScript.current.ShowFullScreenAd();
    }
    public int balloonCount
    {
        get
        {
            return b_count;
        }
        // Time scale is set to 0 before the interstitial and is not restored here. The new
        // threshold range is 3 to 7 in this branch, not the 3 to 6 drawn in Start.
        set
        {
            b_count = value;
            if (UserManager.MyExpectedCoins.TotalCoins>500)
            {
                if (b_count >= balloonsBeforeAd)
                {
                    balloonsBeforeAd = UnityEngine.Random.Range(3, 8);
                    b_count = 0;
                    
                    if (AndroidAdsScript.current.ads.isInterReady())
                    {
                        Time.timeScale = 0;
                        AndroidAdsScript.current.ads.ShowInterstitial();
                    }
                }
            }
            else
            if (b_count >= balloonsBeforeAd)
            {
                balloonsBeforeAd = UnityEngine.Random.Range(7, 15);
                b_count = 0;

                if (AndroidAdsScript.current.ads.isInterReady())
                {
                    Time.timeScale = 0;
                    AndroidAdsScript.current.ads.ShowInterstitial();
                }
            }
        }
    }
	
	
    public void WatchVideo(int coins)
    {
        // Only a logged-out player holding more than 8 coins is refused and shown the sign-in
        // toasts.
        bool Proceed = false;
        if (!UserManager.Instance.isUserLogedIn())
        {
            if (UserManager.MyExpectedCoins.TotalCoins > 8)
            {
                Proceed = false;
                AndroidToastUnity.Instance.ShowToastNotification("Your'e not logged in! \n Please signin or signup for unlimited earning and more offers.");
                AndroidToastUnity.Instance.ShowToastNotification("Update your points to server by signing in, go to Home Pannel and click on update points.");
            }
            else
            {
                Proceed = true;
            }
        }
        else
        {
            Proceed = true;
        }
        // watchVideoEnable blocks overlapping requests. It is cleared here and set back by watch
        // or videoAdWatched, while the refused path resumes time and clears Balloon.hiding.
        if(watchVideoEnable && Proceed)
        {
            watchVideoEnable = false;
            coinsToAdd = coins;
            watch();
        }
        else
        {
            Balloon.hiding = false;
            Time.timeScale = 1;
        }
    }

    public void watch()
    {
        // Three paths: the regular ad when it can show and unpaid earnings are under the limit,
        // AdColony when over the limit, otherwise a toast and resume.
        if (AndroidAdsScript.current.canShowAdvertisement() && UnpaidEarningsUnderLimit())
        {
            // Subscribe before showing so the reward callback is caught, and unsubscribe again if
            // showing fails.
            AndroidAdsScriptPlus.Click += videoAdWatched;
            bool show = AndroidAdsScript.current.showAdvertisement();
            if (!show)
            {
                AndroidAdsScriptPlus.Click -= videoAdWatched;
                Balloon.hiding = false;
                Time.timeScale = 1;
                AndroidToastUnity.Instance.ShowToastNotification("Sorry! no video available right now! plz try other to pop up other balloons!");
            }
            // Re-enabled right after the show call, before the reward callback arrives.
            watchVideoEnable = true;
        }
        else
        if(!UnpaidEarningsUnderLimit())
        {
            if (AndroidAdsScript.current.ads.IsVideoLoadedAdColony)
            {
                AndroidAdsScriptPlus.Click += videoAdWatched;
                AndroidAdsScript.current.ads.ShowAdColonyRewardedVideoAd();
            }
            else
            {
                Balloon.hiding = false;
                Time.timeScale = 1;
                watchVideoEnable = true;
                AndroidToastUnity.Instance.ShowToastNotification("Sorry! there is an error loading video!");
            }
        }
        else
        {
            Balloon.hiding = false;
            Time.timeScale = 1;
            watchVideoEnable = true;
            AndroidToastUnity.Instance.ShowToastNotification("Sorry! no video available right now! plz try other to pop up other balloons!");
        }
    }

    /// <summary>
    /// Adds TotalCoins and AmountInDollars of every unpaid history entry, scales the sum by
    /// GlobalValues.con_rate and compares it with UserManager.maxUnpaidEarning. Two unpaid entries
    /// of 100 coins and 0 dollars give 200 × con_rate, and a value equal to the limit still counts
    /// as under. Logged-out players and those with an empty or null history always pass.
    /// </summary>
    public bool UnpaidEarningsUnderLimit()
    {
        float unpaidAmount = 0f;
        if (UserManager.Instance.isUserLogedIn())
        {
            List<CoinsHistory> coinsHistories = UserManager.MyData.CoinsHistories;
            if (coinsHistories != null && coinsHistories.Count > 0)
            {
                List<CoinsHistory> results = coinsHistories.FindAll(x => x.IsPaid == false);
                if (results != null && results.Count > 0)
                {
                    for(int i = 0; i < results.Count;i++)
                    {
                        unpaidAmount += results[i].TotalCoins;
                        unpaidAmount += results[i].AmountInDollars;
                    }
                    if ((unpaidAmount * GlobalValues.con_rate) > UserManager.maxUnpaidEarning)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else { return true; }
            }
            else { return true; }
        }
        else { return true; }
    }

    
    /// <summary>
    /// Persisted in PlayerPrefs as 1 or 0 under "issent", so the flag survives restarts; any
    /// nonzero stored value reads as true.
    /// </summary>
    public bool isEventSent
    {
        set
        {
            int val = (value) ? 1 : 0;
            PlayerPrefs.SetInt("issent", val);
        }

        get
        {
            if (PlayerPrefs.GetInt("issent", 0) == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
    public bool isEventSent2000
    {
        set
        {
            int val = (value) ? 1 : 0;
            PlayerPrefs.SetInt("issent2000", val);
        }

        get
        {
            if (PlayerPrefs.GetInt("issent2000", 0) == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
    /// <summary>
    /// Waits 0.5 to 2 seconds, then shows the ad half the time, since Range(0, 2) yields 0 or 1.
    /// </summary>
    IEnumerator ShowAd()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2f));
        int showad = UnityEngine.Random.Range(0,2);
        if(showad == 0)
            AndroidAdsScript.current.ShowFullScreenAd();
    }

    /// <summary>
    /// True only for a logged-in player whose coin history is null or empty.
    /// </summary>
    bool isSafe()
    {
        if (UserManager.Instance.isUserLogedIn())
        {
            if (UserManager.MyData.CoinsHistories == null)
            {
                return true;
            }
            else
            if (UserManager.MyData.CoinsHistories.Count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
	/// <summary>
	/// Offer number 4 credits exactly one coin and leaves coinsToAdd untouched, while other offers
	/// credit coinsToAdd and zero it. Whatever the outcome, the handler clears Balloon.hiding,
	/// re-enables requests, resumes time and unsubscribes itself.
	/// </summary>
	public void videoAdWatched(bool watched)
    {
        if (watched == true)
        {
            if (AndroidAdsScript.offerNumber == 4)
            {
                UserManager.CoinsPending.VideoCoins++;
                UserManager.CoinsPending.TotalCoins++;
                UserManager.Instance.UpdatePendingCoins();
                AndroidToastUnity.Instance.ShowToastNotification("Congrats! You have successfully got 1 coin, try this app to earn extra coins!");
            }
            else
            {
                UserManager.CoinsPending.VideoCoins += coinsToAdd;
                UserManager.CoinsPending.TotalCoins += coinsToAdd;
                UserManager.Instance.UpdatePendingCoins();
                coinsToAdd = 0;
                AndroidToastUnity.Instance.ShowToastNotification("Congrats! You have successfully gained your points.");
            }
            // Above 50 coins an ad follows the reward: always for players matched by isIndian or
            // isPakistani, otherwise with a 50% chance.
            if (UserManager.MyExpectedCoins.TotalCoins>50)
            {
                if (UserManager.Instance.isIndian() || UserManager.Instance.isPakistani())
                    StartCoroutine(ShowAd());
                else
                {
                    if(UnityEngine.Random.Range(0,2) == 0)
                        StartCoroutine(ShowAd());
                }
            }
            if (UserManager.MyExpectedCoins.VideoCoins >= 400)
            {
                // Each milestone event fires at most once per install, because the persisted flag
                // is set right after sending.
                if (!isEventSent && isSafe())
                {
                    BranchControl.Instance.OnBtn_Reached400();
                    isEventSent = true;
                }
            }
            if (UserManager.MyExpectedCoins.VideoCoins >= 2000)
            {
                if (!isEventSent2000 && isSafe())
                {
                    BranchControl.Instance.OnBtn_Reached2000();
                    isEventSent2000 = true;
                }
            }
        }
        else
        {
            AndroidToastUnity.Instance.ShowToastNotification("Failed! \nPlease make sure to watch complete video to earn reward");
        }
        Balloon.hiding = false;
        watchVideoEnable = true;
        Time.timeScale = 1;
        AndroidAdsScriptPlus.Click -= videoAdWatched;
    }
    /// <summary>
    /// Filled by WatchVideo and consumed by videoAdWatched.
    /// </summary>
    private int coinsToAdd;
}
