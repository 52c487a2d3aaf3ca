using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.adjust.sdk;
using UnityEngine.SceneManagement;
using System;
using BranchSDK;

public class OfferSelection : MonoBehaviour
{
    public GameObject my_earningsPanel, GetPaymentPanel, Watch_videoPanel, Watch_OfferPanel, History_panel, get_payment, donationPanel;
    public Text coinVideo, coinReferal, coinTotal, usdTotal, coinTotal1, usdTotal1, otherCoins, noticBoard;
    public GameObject LoadingPanel,moreofferButton,installOfferButton,clickAndEarnButton,clickAndOfferText,offer1,offer2,offer3;
    private int continouslyWatched;
    private int randForBack;
    public Button Videobtn;
    public Text[] MemberIds;
    public Text MemberIdtxt;
    private int frameNO;
    public GameObject Help4;
    public bool watchVideoEnable = true;


    public void ChangeText()
    {
        if (MainMenu.currentId < UserManager.Instance.announcements.Count)
        {
            noticBoard.text = "" + (MainMenu.currentId + 1) + ". " + UserManager.Instance.announcements[MainMenu.currentId];
            MainMenu.currentId++;
            if (MainMenu.currentId >= UserManager.Instance.announcements.Count)
            {
                MainMenu.currentId = 0;
            }
        }
    }

    public void InviteForPageClickedYes()
    {
        if (UserManager.Instance.isPakistani() || UserManager.Instance.isIndian())
            Application.OpenURL(GlobalValues.fbGroupPak);
        else
            Application.OpenURL(GlobalValues.fbGroupGlobal);
        
    }


    public void ShowPopupAboutGroup()
    {
        AndroidDialog.Instance.Create("Join Our Fb Group!", "For more offers and info plz join our fb group");
        AndroidDialog.Instance.ActionComplete += onPopUpCallBack1;
    }

    void onPopUpCallBack1(AndroidDialogResult result)
    {
        // No longer need these subscribed.
        AndroidDialog.Instance.ActionComplete -= onPopUpCallBack1;

        switch (result)
        {
            case AndroidDialogResult.YES:
                InviteForPageClickedYes();
                break;
            case AndroidDialogResult.NO:
                break;
        }
    }

    public float LifeTimeEarning()
    {
        float coins = 0;
        if (UserManager.Instance.isUserLogedIn())
        {
            List<CoinsHistory> list = UserManager.MyData.CoinsHistories;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    coins = coins + list[i].TotalCoins;
                }
            }
        }
        return coins * GlobalValues.con_rate;
    }
    void Start()
    {
        continouslyWatched = 0;
        randForBack = UnityEngine.Random.Range(3, 8);
        foreach (Text t in MemberIds)
        {
            t.text = "Member ID : " + MostUsedMethod.UserID.ToString();
        }
        StartCoroutine(ShowAdStart());

        BranchControl.Instance.OnBtn_RefreshRewards();

        if (((LifeTimeEarning() >= 9 && UserManager.MyExpectedCoins.TotalCoins >= 400) || UserManager.MyExpectedCoins.TotalCoins >= 400))
        {
            if ((UserManager.MyExpectedCoins.TotalCoins - MostUsedMethod.Instance.OldSum) >= 8)
            {
                installOfferButton.SetActive(true);
            }
            else
            {
                installOfferButton.SetActive(false);
            }
        }
        else
        {
            installOfferButton.SetActive(false);
        }
        if (((LifeTimeEarning() >= 9 && UserManager.MyExpectedCoins.TotalCoins >= 400) || UserManager.MyExpectedCoins.TotalCoins >= 1000))
        {
            UserManager.Instance.UpdateLastFetchedTime();
            if (((long)(MostUsedMethod.Instance.ServerTime - MostUsedMethod.Instance.LastAdTime) >= MostUsedMethod.Instance.randTimeValue) && UserManager.Instance.shouldShowClick)
            {
                clickAndEarnButton.SetActive(true);
            }
        }
        if (clickAndEarnButton.activeSelf)
        {
            offer1.SetActive(false);
            offer2.SetActive(false);
            offer3.SetActive(false);
        }

        InvokeRepeating("ChangeText", 3f, 5f);
        if (MostUsedMethod.UserID != -1)
        {
            MemberIdtxt.text = "Member ID: " + MostUsedMethod.UserID;
        }
        else
        {
            MemberIdtxt.text = "Member ID: Not_Set";
        }
    }

    private IEnumerator ShowAdStart()
    {
        float rand = UnityEngine.Random.Range(0.1f, 2f);
        yield return new WaitForSeconds(rand);
        if (UserManager.Instance.adsEnabled)
        {
            AndroidAdsScript.current.ShowFullScreenAd();
        }
    }

    private void set_text()
    {
        coinVideo.text = UserManager.MyExpectedCoins.VideoCoins.ToString();
        coinReferal.text = UserManager.MyExpectedCoins.ReferralCoins.ToString();
        coinTotal.text = UserManager.MyExpectedCoins.TotalCoins.ToString();
        usdTotal.text = (UserManager.MyExpectedCoins.TotalCoins * GlobalValues.con_rate).ToString();
        otherCoins.text = UserManager.MyExpectedCoins.OtherCoins.ToString();
        coinTotal1.text = UserManager.MyExpectedCoins.TotalCoins.ToString();
        usdTotal1.text = (UserManager.MyExpectedCoins.TotalCoins * GlobalValues.con_rate).ToString();
    }
    void Update()
    {
        if (Time.frameCount % 200 == 0)
        {
            set_text();
        }

        if (Input.GetKeyDown(KeyCode.Escape) && !LoadingPanel.activeSelf)
        {
            if (my_earningsPanel.activeSelf || GetPaymentPanel.activeSelf || Watch_videoPanel.activeSelf || Watch_OfferPanel.activeSelf || History_panel.activeSelf || donationPanel.activeSelf)
            {
                my_earningsPanel.SetActive(false);
                GetPaymentPanel.SetActive(false);
                Watch_videoPanel.SetActive(false);
                Watch_OfferPanel.SetActive(false);
                History_panel.SetActive(false);
                donationPanel.SetActive(false);
                AndroidAdsScript.offerNumber = -1;
                Debug.Log("OfferChanged");
                set_text();
                StartCoroutine(ShowAdStart());
            }
            else if (!my_earningsPanel.activeSelf && !GetPaymentPanel.activeSelf && !Watch_videoPanel.activeSelf && !Watch_OfferPanel.activeSelf && !History_panel.activeSelf && !donationPanel.activeSelf)
            {
                StartCoroutine(ShowAdStart());
                GOBack();
                set_text();
            }
        }
    }

    public void GOBack()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void ShowEarnings()
    {
        set_text();
        my_earningsPanel.SetActive(true);
        StartCoroutine(ShowAdStart());
    }
    public void ShowHistory()
    {
        History_panel.SetActive(true);
        StartCoroutine(ShowAdStart());
    }

    public void ShowDonations()
    {
        donationPanel.SetActive(true);
        StartCoroutine(ShowAdStart());
    }

    public void ShowPayment()
    {
        GetPaymentPanel.SetActive(true);
        StartCoroutine(ShowAdStart());
    }

    public void ShowVideoPanel(int i)
    {
        AndroidAdsScript.offerNumber = i;
        if (i == 10)
        {
            Debug.Log("Offernumber " + i);
            Watch_videoPanel.SetActive(true);
            clickAndOfferText.SetActive(true);
        }
        else if(i == 3)
        {
            StartCoroutine(ShowAdStart());
            Debug.Log("Offernumber " + i);
            Watch_OfferPanel.SetActive(true);
        }
        else if (i == 4)
        {
            StartCoroutine(ShowAdStart());
            Debug.Log("Offernumber " + i);
            Watch_videoPanel.SetActive(true);
            Help4.SetActive(true);
        }
        else
        {
            StartCoroutine(ShowAdStart());
            Help4.SetActive(false);
            AndroidAdsScript.offerNumber = i;
            Debug.Log("Offernumber " + i);
            Watch_videoPanel.SetActive(true);
            
        }
    }

    public void Show_Video_Ads()
    {
        bool canWatch = false;
        if (!UserManager.Instance.isUserLogedIn())
        {
            if (UserManager.MyExpectedCoins.TotalCoins > 8)
            {
                canWatch = false;
                AndroidToastUnity.Instance.ShowToastNotification("Your'e not logged in!\nPlease signin or signup for unlimited earning and more offers.");
                AndroidToastUnity.Instance.ShowToastNotification("Update your points to server by signing in, go to Home Pannel and click on update points.");
            }
            else
            {
                
                canWatch = true;
            }
        }
        else
        {
            canWatch = true;
        }

        if (canWatch)
        {
            Videobtn.interactable = false;
            if (AndroidAdsScript.offerNumber == 10)
            {
                ShowInterWithClickOption();
            }
            else if (AndroidAdsScript.offerNumber == 4)
            {
                MostUsedMethod.Instance.InstallCount = MostUsedMethod.totalInstalledAndroid();
                WatchVideo();
                continouslyWatched++;
            }
            else
            {
                WatchVideo();
                continouslyWatched++;
            }
        }
    }
    public void ShowInterWithClickOption()
    {
        if (AndroidAdsScript.current.ads.isInterReady())
        {
            AndroidAdsScriptPlus.InterClicked += InterClicked;
            AndroidAdsScript.current.ads.ShowSpecialInterstitial();
        }
        else
        {
            Videobtn.interactable = true;
            AndroidToastUnity.Instance.ShowToastNotification("Not Available! Please try again later.");
        }
    }

    public void InterClicked(bool st)
    {
        if (st)
        {
            MostUsedMethod.Instance.randTimeValue = UnityEngine.Random.Range(UserManager.Instance.getMinTime(), UserManager.Instance.getMaxTime());
            MostUsedMethod.Instance.LastAdTime = MostUsedMethod.Instance.ServerTime;

            UserManager.CoinsPending.VideoCoins++;
            UserManager.CoinsPending.TotalCoins++;
            AndroidToastUnity.Instance.ShowToastNotification("Congrats! You have successfully earned 1 point, wait sometime this offer will be back!");
            Application.LoadLevel(Application.loadedLevel);
        }
        AndroidAdsScriptPlus.InterClicked -= InterClicked;
        Videobtn.interactable = true;
    }

    public void RefreshCoinsData()
    {
        LoadingPanel.SetActive(true);
        Debug.Log("UpdatePointsCalled");

        UserManager.Instance.onRefreshCoinsSuccess += onRefreshCoinsSuccess;
        UserManager.Instance.GetUserDetails();
    }

    public void onRefreshCoinsSuccess(string str, bool bl)
    {
        StartCoroutine(ShowAdStart());
        LoadingPanel.SetActive(false);
        Debug.Log(str + bl);
        AndroidToastUnity.Instance.ShowToastNotification(str);
        set_text();

        UserManager.Instance.onRefreshCoinsSuccess -= onRefreshCoinsSuccess;
    }

    public void ShowNativeXOffers()
    {
        
    }
    public void RedeemNativXCoins()
    {
        
    }
    public bool isEventSent
    {
        get
        {
            return (PlayerPrefs.GetInt("issent", 0) == 0 ? false : true);
        }
        set
        {
            int a = value ? 1 : 0;
            PlayerPrefs.SetInt("issent", a);
        }
    }
    public bool isEventSent2000
    {
        get
        {
            return (PlayerPrefs.GetInt("issent2000", 0) == 0 ? false : true);
        }
        set
        {
            int a = value ? 1 : 0;
            PlayerPrefs.SetInt("issent2000", a);
        }
    }

    private IEnumerator ShowAd()
    {
        float rand = UnityEngine.Random.Range(0.5f, 3f);
        yield return new WaitForSeconds(rand);
        if (!UserManager.Instance.adsEnabled)
        {
            if (UnityEngine.Random.Range(0, 5) == 1)
            {
                AndroidAdsScript.current.ShowFullScreenAd();
            }
        }
        else
        {
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
                AndroidAdsScript.current.ShowFullScreenAd();
            }
        }
    }

    private bool isSafe()
    {
        if (UserManager.Instance.isUserLogedIn())
        {
            if (UserManager.MyData.CoinsHistories == null)
            {
                return true;
            }
            if(UserManager.MyData.CoinsHistories.Count==0)
            {
                return true;
            }
            return false;
        }
        return false;
    }
    public void videoAdWatched(bool watched)
    {
        if (watched)
        {
            if(AndroidAdsScript.offerNumber == 4)
            {
                UserManager.CoinsPending.VideoCoins++;
                UserManager.CoinsPending.TotalCoins++;
                UserManager.Instance.UpdatePendingCoins();
                AndroidToastUnity.Instance.ShowToastNotification("Congrats! You have successfully earned 1 coin, try this app to earn extra coins!");
            }
            else
            {
                int video_points = UserManager.Instance.VideoPoints();
                if (AndroidAdsScript.source.Equals("admob") || AndroidAdsScript.source.Equals("unity"))
                {
                    video_points = UserManager.videoPointForAdmob;
                }
                UserManager.CoinsPending.VideoCoins = UserManager.CoinsPending.VideoCoins + video_points;
                UserManager.CoinsPending.TotalCoins = UserManager.CoinsPending.TotalCoins + video_points;
                UserManager.Instance.UpdatePendingCoins();
                AndroidToastUnity.Instance.ShowToastNotification("Congrats! You have successfully earned "+ video_points + " Coins.");
                TimeData timeData = TimeData.getNetworkData(UserManager.Instance.TimeList, AndroidAdsScript.source);
                if (timeData == null)
                {
                    timeData = new TimeData();
                    timeData.network = AndroidAdsScript.source;
                }
                timeData.count++;
                
                if (AndroidAdsScript.source.Equals("applovin"))
                {
                    if (timeData.count > UserManager.Instance.applovinMaxPerHour)
                    {
                        UserManager.Instance.UpdateTimeDataTimer(timeData);
                    }
                    else
                    {
                        UserManager.Instance.UpdateTimeData(timeData);
                    }
                }
                else if (!AndroidAdsScript.source.Equals("unity"))
                {
                    if (timeData.count > UserManager.Instance.adsCountPerhour)
                    {
                        UserManager.Instance.UpdateTimeDataTimer(timeData);
                    }
                    else
                    {
                        UserManager.Instance.UpdateTimeData(timeData);
                    }
                }
            }

            if (UserManager.MyExpectedCoins.TotalCoins > 500)
            {
                if (UserManager.Instance.isIndian() || UserManager.Instance.isPakistani())
                {
                    StartCoroutine(ShowAd());
                }
                else
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        StartCoroutine(ShowAd());
                    }

                }
            }

            if (UserManager.MyExpectedCoins.VideoCoins >= 400 && !isEventSent && isSafe())
            {
                
                BranchControl.Instance.OnBtn_Reached400();
                isEventSent = true;
            }
            if (UserManager.MyExpectedCoins.VideoCoins >= 2000 && !isEventSent2000 && isSafe())
            {
                BranchControl.Instance.OnBtn_Reached2000();
                isEventSent2000 = true;
            }
        }
        else
        {
            AndroidToastUnity.Instance.ShowToastNotification("Failed!\nPlease make sure to watch complete video to earn reward");
            if (UserManager.Instance.isIndian() || UserManager.Instance.isPakistani())
            {
                StartCoroutine(ShowAd());
            }
        }
        AndroidAdsScriptPlus.Click -= videoAdWatched;
        Videobtn.interactable = true;
        watchVideoEnable = true;
        if (UserManager.MyExpectedCoins.TotalCoins > 10000)
        {
            randForBack = UnityEngine.Random.Range(2, 6);
        }
        if (continouslyWatched % randForBack == 0)
        {
            continouslyWatched = 0;
            randForBack = UnityEngine.Random.Range(4, 9);
            StartCoroutine(ShowAdStart());
            GOBack();
        }
    }

    public int LifeTimeEarningForLeaderboard()
    {
        int coins = 0;
        if (UserManager.Instance.isUserLogedIn())
        {
            List<CoinsHistory> list = UserManager.MyData.CoinsHistories;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    coins = coins + list[i].TotalCoins;
                }
            }
        }
        return coins + UserManager.MyExpectedCoins.TotalCoins;
    }

    public int LifeTimeDonationForLeaderboard()
    {
        int coins = 0;
        if (UserManager.Instance.isUserLogedIn())
        {
            List<CoinsHistory> list = UserManager.MyData.CoinsHistories;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    coins = coins + list[i].AmountInDollars;
                }
            }
        }
        return coins;
    }
    public void WatchVideo()
    {
        if (watchVideoEnable)
        {
            watchVideoEnable = false;
            watch();
        }
        else
        {
            Videobtn.interactable = true;
        }
    }

    public bool UnpaidEarningsUnderLimit()
    {
        float coins = 0;
        if (UserManager.Instance.isUserLogedIn())
        {
            List<CoinsHistory> list = UserManager.MyData.CoinsHistories;
            if (list != null && list.Count>0)
            {
                List<CoinsHistory> unpaidCoins = list.FindAll(x => !x.IsPaid);
                if (unpaidCoins != null && unpaidCoins.Count > 0)
                {
                    for (int i = 0; i < unpaidCoins.Count; i++)
                    {
                        coins = coins + unpaidCoins[i].TotalCoins;
                        coins = coins + unpaidCoins[i].AmountInDollars;
                    }
                    if ((coins*GlobalValues.con_rate) > UserManager.maxUnpaidEarning)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }
    }

    public void watch()
    {
        if (AndroidAdsScript.current.canShowAdvertisement() && UnpaidEarningsUnderLimit())
        {
            AndroidAdsScriptPlus.Click += videoAdWatched;
            bool state = AndroidAdsScript.current.showAdvertisement();
            if (!state)
            {
                AndroidAdsScriptPlus.Click -= videoAdWatched;
                AndroidToastUnity.Instance.ShowToastNotification("Sorry! no video available right now! plz try other offers!");
                watchVideoEnable = true;
                Videobtn.interactable = true;
            }
        }
        else
        {
            if (!UnpaidEarningsUnderLimit())
            {
                if (AndroidAdsScript.current.ads.IsVideoLoadedAdColony)
                {
                    AndroidAdsScriptPlus.Click += videoAdWatched;
                    AndroidAdsScript.current.ads.ShowAdColonyRewardedVideoAd();
                }
                else
                {
                    watchVideoEnable = true;
                    Videobtn.interactable = true;
                    AndroidToastUnity.Instance.ShowToastNotification("Sorry! there is an error loading video!");
                }
            }
            else
            {
                watchVideoEnable = true;
                Videobtn.interactable = true;
                AndroidToastUnity.Instance.ShowToastNotification("Sorry! no video available right now! plz try other offers!");
            }
        }

        if (UserManager.Instance.isIndian() || UserManager.Instance.isPakistani())
        {
            StartCoroutine(ShowAd());
        }
    }

    public void FacebookPage()
    {
        FacebookLike();
    }
    public void Rateus()
    {
        Application.OpenURL(MostUsedMethod.Instance.getRateUsLink());
        if (UserManager.Instance.isIndian() || UserManager.Instance.isPakistani())
        {
            StartCoroutine(ShowAd());
        }
    }

    public void FacebookLike()
    {
        Application.OpenURL(MostUsedMethod.Instance.getlikeUsLink());
        if (UserManager.Instance.isIndian() || UserManager.Instance.isPakistani())
        {
            StartCoroutine(ShowAd());
        }
    }
}
