using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BranchSDK;

public class MainMenu : MonoBehaviour
{
  public RegisterUserScript register;
    public GameObject RegisterPanel, loginPanel,languagePanel,TermsPanel,OffersPanel,rewardPanel;
    public Text useID, noticBoard;
    public GameObject LoadinReg, helpPanel, watchandEarnPanel, loadingPanel, upatePanel;
    public static int currentId;
    void Start()
    {
        if (MostUsedMethod.UserID != -1)
        {
            useID.text = "Member ID: " + MostUsedMethod.UserID;
        }
        else
        {
            useID.text = "Member ID: Not_Set";
        }
        StartCoroutine(ShowAdStart());
        InvokeRepeating("ChangeText", 3f, 5f);
    }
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
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (RegisterPanel.activeSelf)
            {
                RegisterPanel.SetActive(false);
                loginPanel.SetActive(true);
            }
            else if (loginPanel.activeSelf)
            {
                loginPanel.SetActive(false);
                LoadinReg.SetActive(false);
            }
            else if (helpPanel.activeSelf || watchandEarnPanel.activeSelf || upatePanel.activeSelf || TermsPanel.activeSelf || OffersPanel.activeSelf)
            {
                CloseHelpPanel();
                watchandEarnPanel.SetActive(false);
                upatePanel.SetActive(false);
                TermsPanel.SetActive(false);
                OffersPanel.SetActive(false);
                StartCoroutine(ShowAdStart());
            }
            else
            {
                Exit_App();
            }
        }
        if (Time.frameCount % 100 == 0)
        {
            if (MostUsedMethod.UserID != -1)
            {
                useID.text = "Member ID: " + MostUsedMethod.UserID;
            }
            else
            {
                useID.text = "Member ID: Not_Set";
            }
        }
    }
    private IEnumerator ShowAdStart()
    {
        float rand = UnityEngine.Random.Range(0.1f, 1.5f);
        yield return new WaitForSeconds(rand);
        if (!UserManager.Instance.adsEnabled)
        {
            if (UnityEngine.Random.Range(0, 4) == 1)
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

    public void Exit_App()
    {
#if UNITY_ANDROID
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call<bool>("moveTaskToBack", true);
        }
        catch (System.Exception ex)
        {
            Application.Quit();
        }
#elif UNITY_EDITOR
        Application.Quit();
#else
        Application.Quit();
#endif
    }

    public void OpenHelpPanel()
    {
        StartCoroutine(ShowAdStart());
        helpPanel.SetActive(true);
    }

    public void CloseHelpPanel()
    {
        helpPanel.SetActive(false);
    }
    public void OnTermsPanel()
    {
        StartCoroutine(ShowAdStart());
        TermsPanel.SetActive(!TermsPanel.activeSelf);
    }
    public void OnOffersPanel()
    {
        StartCoroutine(ShowAdStart());
        OffersPanel.SetActive(!OffersPanel.activeSelf);
    }
    public void OnRewardPanel()
    {
        StartCoroutine(ShowAdStart());
        rewardPanel.SetActive(!rewardPanel.activeSelf);
    }
    public void OnVideoOffer()
    {
        NextScene();
    }
    public void OnWatchANDInstallOffer()
    {
        NextScene();
    }
    public void OnPlayGame()
    {
        StartCoroutine(ShowAdStart());
        AndroidToastUnity.Instance.ShowToastNotification("This Feature Will Be Enabled In Next Version...");
    }
    public void OnCustomOffer()
    {
        StartCoroutine(ShowAdStart());
        AndroidToastUnity.Instance.ShowToastNotification("This Feature Will Be Enabled In Next Version...");
    }
    public void OnOfferWall()
    {
        StartCoroutine(ShowAdStart());
        AndroidToastUnity.Instance.ShowToastNotification("This Feature Will Be Enabled In Next Version...");
    }
    public void OnPointsDetail()
    {
        NextScene();
    }
    public void NextScene()
    {
        try
        {
            BranchControl.Instance.RedeemCoins();
        }
        catch (Exception exp) //in case of crash
        {

        }
        SceneManager.LoadScene("SelectOffer");
    }
    public void ShowLeaderboard()
    {
        AndroidToastUnity.Instance.ShowToastNotification("This Feature Will Be Enabled In Next Version...");
    }
    public void RateUs()
    {
        Application.OpenURL(MostUsedMethod.Instance.getRateUsLink());
    }
    public void FacebookLike()
    {
        Application.OpenURL(MostUsedMethod.Instance.getlikeUsLink());
    }

    public void shareUs()
    {
        MostUsedMethod.Instance.shareMethod("", "This is great app where you can earn handsome amount for just watching video ads!", true);
    }
    public void InviteAndEarn()
    {
        try
        {
            BranchControl.Instance.RedeemCoins();
        }
        catch (Exception exp) //in case of crash
        {

        }
        watchandEarnPanel.SetActive(true);
        StartCoroutine(ShowAdStart());
    }
    public void InviteAndEarnButton()
    {
        BranchControl.Instance.OnBtn_ShareLink();
    }

    public void UpdatePendingCoins()
    {
        if (!string.IsNullOrEmpty(MostUsedMethod.Instance.UserEmailOBS) && !string.IsNullOrEmpty(MostUsedMethod.Instance.PasswardOBS) && MostUsedMethod.UserID != -1 && MostUsedMethod.CoinsAutoSno != -1)
        {
            loadingPanel.SetActive(true);
            Debug.Log("UpdatePointsCalled");

            UserManager.Instance.onUpdateSuccess += onUpdateSuccess;
            UserManager.Instance.UpdatePendingCoinsNow();
        }
        else
        {
            StartCoroutine(ShowAdStart());
            loginPanel.SetActive(true);
            register.LoginOrRegister();
        }
    }

    public void onUpdateSuccess(string str, bool bl)
    {
        StartCoroutine(ShowAdStart());
        loadingPanel.SetActive(false);
        Debug.Log(str + bl);
        AndroidToastUnity.Instance.ShowToastNotification(str);

        UserManager.Instance.onUpdateSuccess -= onUpdateSuccess;
    }

    public void ShowUpatePanel()
    {
        upatePanel.SetActive(true);
        StartCoroutine(ShowAdStart());
    }

    public void ShowLanguagePanel()
    {
        languagePanel.SetActive(true);
        StartCoroutine(ShowAdStart());
    }
}
