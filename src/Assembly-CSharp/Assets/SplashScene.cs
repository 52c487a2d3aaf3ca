/*
 * Handles startup sign-in: Start either logs in with the credentials held in MostUsedMethod or
 * shows the start panel, where the user can log in, register or continue as a guest. Each server
 * request attaches its handler on ServerMethods just before it starts, and each handler detaches
 * itself, so one request leads to one handler call. A login or registration stores the user in
 * UserManager and MostUsedMethod and first creates a zeroed coin record when the account has none.
 * Every path then reaches GetAdditionalData, which retries every 5 s until UserManager reports
 * success, and CheckAppVersion then loads MainMenu or shows the update panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using System;
using System.Globalization;
using UnityEngine.SocialPlatforms;
using System.Linq;

public class SplashScene : MonoBehaviour
{

    // LOADING
    public Text loading;
    // Server
    public ServerMethods server;
    // Contents
    public InputField LoginEmail;
    public InputField LoginPass;
    public GameObject loginPanel;
    public InputField UName;
    public InputField UEmail;
    public InputField UPass;
    public InputField UCountry;
    public GameObject RegisterPanel;
    public GameObject StartPanel;
    public GameObject LatestVersionPanel;
    /// <summary>
    /// User awaiting registration, kept between the device check in GetUserDevice and the request
    /// in ConfrimedNoPrevAccount.
    /// </summary>
    User userToReg;

    // Use this for initialization
    IEnumerator Start() // CALLED ON SPLASHSCREEN
    {
        yield return new WaitForSeconds(.1f);

        // A missing email or password, or an ID still at -1, sends the user to the start panel;
        // otherwise the stored login runs at once. The fetched-time updates below run in both
        // cases.
        if (string.IsNullOrEmpty(MostUsedMethod.Instance.UserEmailOBS) || string.IsNullOrEmpty(MostUsedMethod.Instance.PasswardOBS) || MostUsedMethod.UserID == -1 || MostUsedMethod.CoinsAutoSno == -1)
        {
            StartPanel.SetActive(true);
        }
        else
        {
            LoginEmail.text = MostUsedMethod.Instance.UserEmailOBS;
            LoginPass.text = MostUsedMethod.Instance.PasswardOBS;
            Debug.Log("RequestedGetUser");
            LoginUser();
        }
        UserManager.Instance.UpdateLastFetchedTime();
        UserManager.Instance.UpdateLastFetchedTimeBasit();
    }

    /// <summary>
    /// Guest path: no user is loaded and startup goes straight to GetAdditionalData.
    /// </summary>
    public void ContinueWithoutSignIn(Button btn)
    {
        StartPanel.gameObject.SetActive(false);

        GetAdditionalData();
    }
    public void SignInOrRegister()
    {
        StartPanel.SetActive(false);
        // Same test as Start. When a stored value is missing, the login panel opens with whatever
        // was stored filled in; otherwise the stored login is sent without showing the panel.
        if (string.IsNullOrEmpty(MostUsedMethod.Instance.UserEmailOBS) || string.IsNullOrEmpty(MostUsedMethod.Instance.PasswardOBS) || MostUsedMethod.UserID == -1 || MostUsedMethod.CoinsAutoSno == -1)
        {
            LoginEmail.text = MostUsedMethod.Instance.UserEmailOBS;
            LoginPass.text = MostUsedMethod.Instance.PasswardOBS;
            Debug.Log("NotLoggedIn");
            loginPanel.SetActive(true);
        }
        else
        {
            LoginEmail.text = MostUsedMethod.Instance.UserEmailOBS;
            LoginPass.text = MostUsedMethod.Instance.PasswardOBS;
            Debug.Log("RequestedGetUser");
            LoginUser();
        }
    }
    // SIGNIN

    public void OnEditEnd(Text t)
    {
        bool b = Regex.IsMatch(t.text,
                    @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",
                    RegexOptions.IgnoreCase);

        Debug.Log(b);
    }
    /// <summary>
    /// Needs a non-empty email and a password of at least 3 characters. The panel is hidden as the
    /// request starts, and OnGetUserDetailsResponse shows it again on failure.
    /// </summary>
    public void LoginUser()
    {
        string email = LoginEmail.text;
        string password = LoginPass.text;

        if (!string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(password))
        {
            if (password.Length >= 3)
            {
                LoginUserMethod(email, password);
                OneSignalController.Instance.isIDAvailable();
                loginPanel.SetActive(false);
            }
            else
            {
                AndroidToastUnity.Instance.ShowToastNotification("Error: Password must contains 3 or more letters.");
            }
        }
        else
        {
            AndroidToastUnity.Instance.ShowToastNotification("Error: Please fill all required fields correctly.");
        }
    }

    void LoginUserMethod(string email, string password)
    {
        // Attached before the coroutine starts so the response always has a listener.
        server.OnGetUserDetailsResponse += OnGetUserDetailsResponse;
        server.StartCoroutine(server.LoginUser(email, password));
    }

    // CALLED WHILE RECIVING OnGetUserDetailsResponse
    public void OnGetUserDetailsResponse(string jsonData, bool error)
    {
        // On success the response becomes MyData and MyUser, Question1 goes to timedatastring, and
        // email, password and ID are kept in MostUsedMethod so Start can log in directly next
        // time. The user edit is sent without waiting for its reply.
        if (error)
        {
            Debug.Log("Error Login: " + jsonData);
            AndroidToastUnity.Instance.ShowToastNotification("Login Failed: Please try again. " + jsonData);
            loginPanel.SetActive(true);
        }
        else
        {
            Debug.Log("Login Success");
            UserManager.MyData = JsonUtility.FromJson<UserData>(jsonData);
            UserManager.MyUser = UserManager.MyData.GetUser();
            UserManager.Instance.timedatastring = UserManager.MyUser.Question1;
            MostUsedMethod.Instance.UserEmailOBS = UserManager.MyUser.Email;
            MostUsedMethod.Instance.PasswardOBS = UserManager.MyUser.Password;
            MostUsedMethod.UserID = UserManager.MyUser.UserID;
            EditLoggedInUser();
            // An account with a coin record continues to GetAdditionalData; one without gets a
            // zeroed record first, and OnAddCoinsResponse continues from there.
            if (UserManager.MyData.CoinsDetails.Count > 0)
            {
                UserManager.MyCoins = UserManager.MyData.CoinsDetails[0];
                MostUsedMethod.CoinsAutoSno = UserManager.MyCoins.AutoSno;

                OneSignalController.Instance.SendTag("Registered", MostUsedMethod.Instance.UserEmailOBS);

                GetAdditionalData();
            }
            else
            {
                CoinsDetail coindetail = new CoinsDetail();
                coindetail.VideoCoins = 0;
                coindetail.ReferralCoins = 0;
                coindetail.OtherCoins = 0;
                coindetail.TotalCoins = 0;
                coindetail.IsPayAble = false;
                coindetail.UserID = UserManager.MyUser.UserID;

                AddNewCoins(coindetail);
            }
        }
        // Detached in both branches, so a retry after a failed login still gets exactly one
        // handler call.
        server.OnGetUserDetailsResponse -= OnGetUserDetailsResponse;
    }
    /// <summary>
    /// Sends an edit only when the stored player ID differs from OneSignalController's or Country
    /// lacks the time zone, compared case-insensitively. The zone is appended after an underscore:
    /// Country "abc" with zone "Def" becomes "abc_Def", and the next check finds "def" and leaves
    /// it alone.
    /// </summary>
    void EditLoggedInUser()
    {
        User us = UserManager.MyUser;

        if (us.Answer2 != OneSignalController.Instance.PlayerID || !us.Country.ToLower().Contains(MostUsedMethod.Instance.CheckTimeZone().ToLower()))
        {
            us.Answer2 = OneSignalController.Instance.PlayerID;
            if (!us.Country.ToLower().Contains(MostUsedMethod.Instance.CheckTimeZone().ToLower()))
            {
                us.Country = us.Country + "_" + MostUsedMethod.Instance.CheckTimeZone();
            }

            string jsondata = JsonUtility.ToJson(us);

            server.OnEditUserResponse += OnEditUserResponse;
            server.StartCoroutine(server.EditUser(jsondata, us.UserID.ToString()));
        }
    }

    void OnEditUserResponse(string data, bool error)
    {
        // The reply is ignored; the handler only detaches.
        server.OnEditUserResponse -= OnEditUserResponse;
    }

    public void AddNewCoins(CoinsDetail coins)
    {
        server.OnAddCoinsResponse += OnAddCoinsResponse;
        string jsondata = JsonUtility.ToJson(coins);

        server.StartCoroutine(server.AddNewCoins(jsondata));
    }

    /// <summary>
    /// Waits a random 0.1 to 1.2 s and does nothing else; callers start it after an error or a
    /// panel change.
    /// </summary>
    IEnumerator ShowAdStart()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(.1f, 1.2f));
    }

    // CALLED WHILE RECIVING OnAddCoinsResponse
    public void OnAddCoinsResponse(string jsonData, bool error)
    {
        // On success the response replaces the stored user as in login, and its first coin record
        // becomes MyCoins, so the response must hold at least one record. The two PlayerPrefs keys
        // are removed if present before startup continues.
        if (error)
        {
            Debug.Log("Error OnAddCoinsResponse: " + jsonData);
            AndroidToastUnity.Instance.ShowToastNotification("AddCoins Failed: Please try again. " + jsonData);
            loginPanel.SetActive(true);
        }
        else
        {
            Debug.Log("OnAddCoinsResponse");
            UserManager.MyData = JsonUtility.FromJson<UserData>(jsonData);
            UserManager.MyUser = UserManager.MyData.GetUser();
            MostUsedMethod.Instance.UserEmailOBS = UserManager.MyUser.Email;
            MostUsedMethod.Instance.PasswardOBS = UserManager.MyUser.Password;
            MostUsedMethod.UserID = UserManager.MyUser.UserID;
            UserManager.MyCoins = UserManager.MyData.CoinsDetails[0];
            MostUsedMethod.CoinsAutoSno = UserManager.MyCoins.AutoSno;
            if (PlayerPrefs.HasKey("ss22"))
            {
                PlayerPrefs.DeleteKey("ss22");
            }
            if (PlayerPrefs.HasKey("ssaIvi"))
            {
                PlayerPrefs.DeleteKey("ssaIvi");
            }
            GetAdditionalData();
        }
        server.OnAddCoinsResponse -= OnAddCoinsResponse;
    }

    /// <summary>
    /// Requests location, checks the player ID and asks UserManager for the ID2 details, whose
    /// outcome arrives through ID2DataResponse.
    /// </summary>
    public void GetAdditionalData()
    {
        AndroidToastUnity.Instance.ShowToastNotification("Please wait..!");
        UserManager.Instance.GetUserLocation();
        OneSignalController.Instance.isIDAvailable();
        UserManager.Instance.ID2DataResponse += OnID2DataResponse;
        UserManager.Instance.GetUserID2Details();
    }

    public void OnID2DataResponse(bool error)
    {
        // Detaching first matters: on error Invoke runs GetAdditionalData again after 5 s, which
        // attaches again, so retries don't stack handlers. Invoke finds the method by name, so
        // renaming GetAdditionalData stops the retry.
        UserManager.Instance.ID2DataResponse -= OnID2DataResponse;
        if (error)
        {
            Invoke("GetAdditionalData", 5);
        }
        else
        {
            CheckAppVersion();
        }
    }

    public void CheckAppVersion()
    {
        Debug.Log("Application Version : " + Application.version + UserManager.Instance.GetLatestVersion());
        // Versions are parsed as floats with the invariant culture and compare as decimal numbers:
        // "1.10" reads as 1.1 and is below "1.9", and a value with two dots such as "1.2.3"
        // throws. An app version at or above the latest loads the game; a lower one shows the
        // update panel.
        float appVer = float.Parse(Application.version, CultureInfo.InvariantCulture);
        float latestVer = float.Parse(UserManager.Instance.GetLatestVersion(), CultureInfo.InvariantCulture);

        if (appVer >= latestVer)
        {
            StartCoroutine(StartGame());
        }
        else
        {
            LatestVersionPanel.SetActive(true);
            Debug.Log("Please download latest version from playstore!");
        }
    }

    public void DownloadLatestVersion()
    {
        // With no link from UserManager the store address is built from this app's identifier;
        // otherwise the link is appended to the same base.
        if (string.IsNullOrEmpty(UserManager.Instance.latestappversionLink))
        {
            Application.OpenURL(MostUsedMethod.Instance.getPlaystoreBaseUrl() + Application.identifier);
        }
        else
        {
            Application.OpenURL(MostUsedMethod.Instance.getPlaystoreBaseUrl() + UserManager.Instance.latestappversionLink);
        }
    }

    // REGISTERng
    public void RegisterUserMethod()
    {
        // Swaps the login panel for registration and has OneSignalController check the player ID
        // that registration stores in Answer2.
        loginPanel.SetActive(false);
        RegisterPanel.SetActive(true);
        OneSignalController.Instance.isIDAvailable();
    }
    public void OnRegisterCalled()
    {
        string name = UName.text;
        string email = UEmail.text;
        string password = UPass.text;
        string country = MostUsedMethod.Instance.CheckTimeZone();

        // Checks run in order: a valid email, then non-empty name, password and time zone, then a
        // password of at least 3 characters; each failure shows its own toast.
        bool b = Regex.IsMatch(email,
                @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",
                RegexOptions.IgnoreCase);

        if (!string.IsNullOrEmpty(email) && b)
        {
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(country))
            {
                if (password.Length >= 3)
                {
                    // Answer1 holds the device identifier that GetUserDevice checks, and Question2
                    // gets a value with no colon, which DailyWheelManager treats as having no
                    // wheel timestamp yet.
                    User newuser = new User();
                    newuser.Name = name;
                    newuser.UserName = email;
                    newuser.Email = email;
                    newuser.Password = password;
                    newuser.Country = MostUsedMethod.Instance.CheckTimeZone();
                    newuser.Contact = "00";
                    newuser.Question1 = string.Empty;
                    newuser.Answer1 = SystemInfo.deviceUniqueIdentifier;
                    newuser.Question2 = "OnedeSignalID";
                    newuser.Answer2 = OneSignalController.Instance.PlayerID;

                    RegisterNewUser(newuser);
                    RegisterPanel.SetActive(false);
                }
                else
                {
                    AndroidToastUnity.Instance.ShowToastNotification("Error: Password must contains 3 or more letters.");
                    StartCoroutine(ShowAdStart());
                }
            }
            else
            {
                AndroidToastUnity.Instance.ShowToastNotification("Error: Please fill all required fields correctly.");
                StartCoroutine(ShowAdStart());
            }
        }
        else
        {
            AndroidToastUnity.Instance.ShowToastNotification("Error: Your Email is not Valid.");
            StartCoroutine(ShowAdStart());
        }
    }

    public void RegisterNewUser(User utr)
    {
        // Kept until the device check replies; registration happens only from
        // GetUserDeviceResponse.
        userToReg = utr;
        GetUserDevice(userToReg.Answer1);
    }

    public void ConfrimedNoPrevAccount()
    {
        // Sends the pending user built by OnRegisterCalled.
        string jsondata = JsonUtility.ToJson(userToReg);

        server.OnRegisterUserResponse += OnRegisterUserResponse;
        server.StartCoroutine(server.RegisterNewUser(jsondata));
    }

    public void GetUserDevice(string deviceID)
    {
        server.GetUserDeviceResponse += GetUserDeviceResponse;
        server.StartCoroutine(server.GetDeviceUser(deviceID));
    }
    /// <summary>
    /// An error reply is taken to mean no account on this device, so registration goes ahead. A
    /// non-null parsed result rejects registration and returns to the login panel showing the
    /// existing member ID; a null result registers.
    /// </summary>
    public void GetUserDeviceResponse(string data, bool error)
    {
        server.GetUserDeviceResponse -= GetUserDeviceResponse;
        if (error)
        {
            ConfrimedNoPrevAccount();
        }
        else
        {
            UserData ud = JsonUtility.FromJson<UserData>(data);
            if (ud != null)
            {
                AndroidToastUnity.Instance.ShowToastNotification("Error: This device already have a registered account with member ID " + ud.UserID);
                RegisterPanel.SetActive(false);
                loginPanel.SetActive(true);
            }
            else
            {
                ConfrimedNoPrevAccount();
            }
        }
    }
    // CALLED WHILE RECIVING OnRegisterUserResponse
    public void OnRegisterUserResponse(string jsonData, bool error)
    {
        // Mirrors the login handler without the user edit: success stores the user, tags it as
        // registered and either continues or creates the zeroed coin record first. Failure reopens
        // the registration panel.
        if (error)
        {
            Debug.Log("Error Login: " + jsonData);
            AndroidToastUnity.Instance.ShowToastNotification("Register Failed: Please try again. " + jsonData);
            RegisterPanel.SetActive(true);
        }
        else
        {
            Debug.Log("Register Success");
            UserManager.MyData = JsonUtility.FromJson<UserData>(jsonData);
            UserManager.MyUser = UserManager.MyData.GetUser();
            MostUsedMethod.Instance.UserEmailOBS = UserManager.MyUser.Email;
            MostUsedMethod.Instance.PasswardOBS = UserManager.MyUser.Password;
            MostUsedMethod.UserID = UserManager.MyUser.UserID;

            OneSignalController.Instance.SendTag("Registered", MostUsedMethod.Instance.UserEmailOBS);

            if (UserManager.MyData.CoinsDetails.Count > 0)
            {

                UserManager.MyCoins = UserManager.MyData.CoinsDetails[0];
                MostUsedMethod.CoinsAutoSno = UserManager.MyCoins.AutoSno;
                GetAdditionalData();
            }
            else
            {
                CoinsDetail coindetail = new CoinsDetail();
                coindetail.VideoCoins = 0;
                coindetail.ReferralCoins = 0;
                coindetail.OtherCoins = 0;
                coindetail.TotalCoins = 0;
                coindetail.IsPayAble = false;
                coindetail.UserID = UserManager.MyUser.UserID;

                AddNewCoins(coindetail);
            }
        }
        server.OnRegisterUserResponse -= OnRegisterUserResponse;
    }

    /// <summary>
    /// Escape, which Unity raises for the Android back button, steps back from registration to
    /// login and from login to the start panel. On the start panel the app is sent to the
    /// background through the current activity's moveTaskToBack, and quits if that Java call
    /// throws.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (RegisterPanel.activeSelf)
            {
                RegisterPanel.SetActive(false);
                loginPanel.SetActive(true);
                StartCoroutine(ShowAdStart());
            }
            else if(loginPanel.activeSelf)
            {
                loginPanel.SetActive(false);
                StartPanel.SetActive(true);
                StartCoroutine(ShowAdStart());
            }
            else if(StartPanel.activeSelf)
            {
                try
                {
                    AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");
                    activity.Call<bool>("moveTaskToBack", true);
                }
                catch (Exception)
                {
                    Application.Quit();
                }
            }
        }
    }

    public void SwitchToLogin()
    {
        RegisterPanel.SetActive(false);
        loginPanel.SetActive(true);
        StartCoroutine(ShowAdStart());
    }

    /// <summary>
    /// Loads banner data, starts the MainMenu load without waiting for it, then advances the
    /// loading text three times, 0.1 s apart.
    /// </summary>
    IEnumerator StartGame()
    {
        DownloadBannerAdData.Instance.LoadJsonData();

        AndroidToastUnity.Instance.ShowToastNotification("Loading App Data!");

        yield return new WaitForSeconds(.05f);
        SceneManager.LoadSceneAsync("MainMenu");

        yield return new WaitForSeconds(.1f);
        loading.text = "LOADING.";

        yield return new WaitForSeconds(.1f);
        loading.text = "LOADING..";

        yield return new WaitForSeconds(.1f);
        loading.text = "LOADING...";
    }
    /// <summary>
    /// Same sequence as StartGame without loading banner data.
    /// </summary>
    IEnumerator StartGameWithoutLogin()
    {
        AndroidToastUnity.Instance.ShowToastNotification("Loading App Data!");
        yield return new WaitForSeconds(.05f);
        SceneManager.LoadSceneAsync("MainMenu");

        yield return new WaitForSeconds(.1f);
        loading.text = "LOADING.";

        yield return new WaitForSeconds(.1f);
        loading.text = "LOADING..";

        yield return new WaitForSeconds(.1f);
        loading.text = "LOADING...";
    }
}
