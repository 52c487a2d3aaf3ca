/*
 * Central singleton that holds the signed-in user's profile, coin totals and remote configuration,
 * and drives the server requests that keep them current. Each request subscribes a handler to an
 * event on ServerMethods.server and starts the matching coroutine; the handler removes itself when
 * the response arrives. Responses are parsed from JSON into the static MyData, MyUser and MyCoins,
 * and outcomes are reported through onUpdateSuccess, onRefreshCoinsSuccess,
 * onDonationUpdateSuccess or ID2DataResponse. A configuration record fetched by GetUserID2Details
 * reuses user-record fields to carry country lists, announcements, version info, ad ids and
 * limits. Login state is judged from credentials and ids held in MostUsedMethod.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UserManager : MonoBehaviour {

    public delegate void Response(bool error);
    /// <summary>
    /// Raised by GetUserID2Response. It passes false after any non-error response, even when
    /// parsing that response fails, and true only when the request itself failed.
    /// </summary>
    public event Response ID2DataResponse;
    public UserInfo userinfo;
    /// <summary>
    /// Lower-cased country names filled from the configuration record. VideoPoints gives 5, 4 or 3
    /// points to a user whose country appears in the matching list.
    /// </summary>
    public List<string> Country5;
    public List<string> Country4;
    public List<string> Country3;
	
    public List<string> announcements;
    public List<int> UserIDs;
    /// <summary>
    /// These are defaults until GetUserID2Response overwrites them from the second coins entry of
    /// the configuration record.
    /// </summary>
    public int applovinMaxPerHour = 2;
    public int adsCountPerhour = 5;
    /// <summary>
    /// This static default is replaced from the configuration record's Name field, falling back to
    /// 2 when that field is not an integer.
    /// </summary>
    public static int videoPointForAdmob = 3;
    public static int maxUnpaidEarning = 50;

    public bool adsEnabled;
    [HideInInspector]
    public bool shouldShowClick;
	
    /// <summary>
    /// Replaced by the trimmed Contact field of the configuration record whenever that field is
    /// non-empty.
    /// </summary>
    public string JsonLink = "https://api.myjson.com/bins/9ln9t";
	
    public static UserManager Instance;
    /// <summary>
    /// Holds coins earned locally but not yet sent. Start sets it to CoinsPrefs.Instance, and it is
    /// cleared after a successful upload.
    /// </summary>
    public static CoinsPrefs CoinsPending;

    private static UserData _userData;
    public static UserData MyData
    {
        set { _userData = value; }
        get { return _userData; }
    }

	
	/// <summary>
	/// The match is a case-insensitive substring test, so any string containing "pak" counts. When
	/// logged out, the check uses the string from MostUsedMethod.Instance.CheckTimeZone instead of
	/// the profile country. A logged-in user with an empty country gets false.
	/// </summary>
	public bool isPakistani()
    {
        if (isUserLogedIn())
        {
            string uCountry = MyUser.Country;
            if (!string.IsNullOrEmpty(uCountry))
            {
                if (uCountry.ToLower().Contains("pakistan") || uCountry.ToLower().Contains("pak") ){
				return true;
				}
				else return false;
            }
            else return false;
        }
        else
        {
            String city = MostUsedMethod.Instance.CheckTimeZone();
            if (city.ToLower().Contains("pakistan") || city.ToLower().Contains("pak") ){
				return true;
				}
				else return false;
        }
    }
	
	/// <summary>
	/// Adds the total last received from the server to the locally stored total.
	/// </summary>
	public int TotalCoinsExpected()
	{
		return (MostUsedMethod.Instance.LastFetchedTotalCoins+CoinsPrefs.Instance.TotalCoins);
	}

    public bool isIndian()
    {
        if (isUserLogedIn())
        {
            string uCountry = MyUser.Country;
            if (!string.IsNullOrEmpty(uCountry))
            {
                // Besides the substring "india", the string is split on '_' and ' ' and compared
                // against the whole token "ist". For example, "x_ist" matches but "list" does not.
                if (uCountry.ToLower().Contains("india") || Array.IndexOf(uCountry.ToLower().Split('_', ' '), "ist") >= 0 ){
				return true;
				}
				else return false;
            }
            else return false;
        }
        else
        {
            String city = MostUsedMethod.Instance.CheckTimeZone();
            if (city.ToLower().Contains("india") || Array.IndexOf(city.ToLower().Split('_', ' '), "ist") >= 0 ){
				return true;
				}
				else return false;
        }
    }

	/// <summary>
	/// Holds the record between UpdateTimeDataTimer and its server-time callback.
	/// </summary>
	private TimeData oldTimeData;
    /// <summary>
    /// Backed by timedatastring rather than a stored list. Each get parses fresh objects and each
    /// set re-serialises, so editing a returned record has no effect until the list is assigned
    /// back.
    /// </summary>
    public List<TimeData> TimeList
    {
        set
        {
            timedatastring = TimeData.toStringFormat(value);
        }
        get { return TimeData.toTimeDataFormat(timedatastring); }
    }
    public string timedatastring = string.Empty;
    /// <summary>
    /// Merges the record into the serialized list, then, if the user is logged in, pushes the whole
    /// string to the server.
    /// </summary>
    public void UpdateTimeData(TimeData tmdata)
    {
		TimeList = TimeData.setNetworkData(TimeList, tmdata);
		if (isUserLogedIn()) UpdateAdTime();
    }
	/// <summary>
	/// Requests the server time first. The callback resets the record's count to 0 and stamps its
	/// time with the server seconds before storing it.
	/// </summary>
	public void UpdateTimeDataTimer(TimeData tmdata)
    {
		oldTimeData = tmdata;
		ServerMethods.server.onTimeFromServer += OnTimeResponseTimer;
        ServerMethods.server.StartCoroutine(ServerMethods.server.GetServerTime());
        
    }
    public void OnTimeResponseTimer(string data, bool error)
    {
        // Unsubscribes before anything else, so a later GetServerTime call will not run this
        // handler again.
        ServerMethods.server.onTimeFromServer -= OnTimeResponseTimer;
        if (!error)
        {
			MyTime mytime = JsonUtility.FromJson<MyTime>(data);
			// Logs the server time held before this response overwrites it.
			Debug.Log("servertime: " + MostUsedMethod.Instance.ServerTime);
			MostUsedMethod.Instance.ServerTime = mytime.seconds;
			oldTimeData.count = 0;
			oldTimeData.time = MostUsedMethod.Instance.ServerTime;
			UpdateTimeData(oldTimeData);
        }
    }
	
	
	/// <summary>
	/// Sends the full user record, with the serialized time list carried in its Question1 field.
	/// </summary>
	private void UpdateAdTime()
    {
        User newUser = MyUser;
		newUser.Question1 = timedatastring;
        string uDataJson = JsonUtility.ToJson(newUser);
        ServerMethods.server.OnEditUserResponse += OnEditUsertimeResponse;
        ServerMethods.server.StartCoroutine(ServerMethods.server.EditUser(uDataJson, newUser.UserID.ToString()));
    }

    private void OnEditUsertimeResponse(string data, bool error)
    {
        ServerMethods.server.OnEditUserResponse -= OnEditUsertimeResponse;
		Debug.Log("user: " + data);
        if (error)
        {
            // On failure, schedules the whole upload again after 30 seconds; this repeats for as
            // long as the edit keeps failing.
            Invoke("UpdateAdTime", 30);
        }
    }

  

    public void UpdateUser()
    {		
    }

    // Called when user is added or updated on server
    public void OnEditUserResponse(string jsonData, bool error)
    {
        if (error)
        {
            Debug.Log("Error OnEditUserResponse: " + jsonData);
        }
        else
        {
            // On success it only sets MostUsedMethod.Instance.IsUserUpdate; the response body is
            // logged but not parsed.
            MostUsedMethod.Instance.IsUserUpdate = true;			
            Debug.Log("OnEditUserResponse: " + jsonData);
        }
        ServerMethods.server.OnEditUserResponse -= OnEditUserResponse;
    }

    
	private static User _user;
	public static User MyUser
    {
        set { _user = value; }
        get { return _user; }
    }
	
	/// <summary>
	/// Treats the user as logged in when the stored email and password are non-empty and both
	/// UserID and CoinsAutoSno differ from -1. No server check is made.
	/// </summary>
	public bool isUserLogedIn()
    {
        if (string.IsNullOrEmpty(MostUsedMethod.Instance.UserEmailOBS) || string.IsNullOrEmpty(MostUsedMethod.Instance.PasswardOBS) || MostUsedMethod.UserID == -1 || MostUsedMethod.CoinsAutoSno == -1) return false;
        else return true;
    }
	
	
	private static CoinsDetail _userCoinsDetail;
    public static CoinsDetail MyCoins
    {
        // Setting also copies TotalCoins into MostUsedMethod.Instance.LastFetchedTotalCoins, which
        // TotalCoinsExpected reads.
        set
        {
            MostUsedMethod.Instance.LastFetchedTotalCoins = value.TotalCoins;
            _userCoinsDetail = value;
        }
        get
        {
            // Lazily creates an empty CoinsDetail, so the getter never returns null.
            if (_userCoinsDetail == null) { return _userCoinsDetail =new CoinsDetail(); } else return _userCoinsDetail;
        }
    }
	
		
	/// <summary>
	/// Once the first response succeeds, OnTimeResponseAsign schedules this method again every 30
	/// seconds, keeping ServerTime fresh. An error response ends the loop.
	/// </summary>
	public void UpdateLastFetchedTime()
    {
        ServerMethods.server.onTimeFromServer += OnTimeResponseAsign;
        ServerMethods.server.StartCoroutine(ServerMethods.server.GetServerTime());
        
    }
    public void UpdateLastFetchedTimeBasit()
    {
        ServerMethods.server.onTimeFromServerBasit += OnTimeResponseAsignWelveto;
        ServerMethods.server.StartCoroutine(ServerMethods.server.GetServerTimeBasit());
    }
    public void OnTimeResponseAsign(string str, bool bl)
    {
        if (!bl)
        {
            MyTime mytime = JsonUtility.FromJson<MyTime>(str);
            Debug.Log("servertime: " + MostUsedMethod.Instance.ServerTime);
            MostUsedMethod.Instance.ServerTime = mytime.seconds;
            
            Invoke("UpdateLastFetchedTime", 30);
        }
        else
        {
            Debug.Log("servertime Error");
        }
        ServerMethods.server.onTimeFromServer -= OnTimeResponseAsign;
    }
    public void OnTimeResponseAsignWelveto(string str, bool bl)
    {
        if (!bl)
        {
            // Stores the raw text response after trimming it and removing all double quotes.
            str = str.Trim();
            MostUsedMethod.Instance.ServerTimeBasit = str;
            MostUsedMethod.Instance.ServerTimeBasit = MostUsedMethod.Instance.ServerTimeBasit.Replace("\"", string.Empty);
            MostUsedMethod.Instance.ServerTimeBasit = MostUsedMethod.Instance.ServerTimeBasit.Replace("\"", string.Empty);
            Debug.Log("servertimeWelveto:" + MostUsedMethod.Instance.ServerTimeBasit);
        }
        else
        {
            Debug.Log("servertime Error");
        }
        ServerMethods.server.onTimeFromServerBasit -= OnTimeResponseAsignWelveto;
    }
	
	
	
	
	
	
	/// <summary>
	/// Computed on every read by combining pending local coins with MyCoins through
	/// CoinsPrefs.GetSum.
	/// </summary>
	public static CoinsDetail MyExpectedCoins
    {
        get
        {
            CoinsDetail expected = CoinsPrefs.GetSum(CoinsPending, MyCoins);
            return expected;
        }
    }
	
	
	public int UpdateRequests
    {
        // Persisted in PlayerPrefs under "tries", so the throttle counter in UpdatePendingCoins
        // survives restarts.
        get { return PlayerPrefs.GetInt("tries", 0); }
        set { PlayerPrefs.SetInt("tries", value); }
    }
	
	/// <summary>
	/// Clears local pending coins and uploads MyCoins to the coins record identified by
	/// MostUsedMethod.CoinsAutoSno. OnAddCoinsHistoryResponse calls this after zeroing MyCoins.
	/// </summary>
	public void UpdateCoinsToClear()
    {
        ServerMethods.server.OnEditCoinsResponse += OnEditCoinsResponse;
        CoinsPending.Clear();
        string coinsDataJson = JsonUtility.ToJson(MyCoins);
        ServerMethods.server.StartCoroutine(ServerMethods.server.EditUserCoins(coinsDataJson, MostUsedMethod.CoinsAutoSno + string.Empty));

    }

    public void OnEditCoinsResponse(string jsonData, bool error)
    {
        if (error)
        {
            Debug.Log("Error OnEditCoinsResponse: " + jsonData);
        }
        else
        {
            Debug.Log("OnEditCoinsResponse: " + jsonData);
            // On success, replaces MyData, MyUser and MyCoins from the returned record, taking its
            // first coins entry as the user's. isAlreadyUpdating is reset on both paths.
            MyData = JsonUtility.FromJson<UserData>(jsonData);
            MyUser = MyData.GetUser();
            MyCoins = MyData.CoinsDetails[0];
        }
        ServerMethods.server.OnEditCoinsResponse -= OnEditCoinsResponse;
        isAlreadyUpdating = false;

    }

    public void AddCoinsHistory(CoinsHistory myHistory)
    {
        ServerMethods.server.OnAddCoinsHistoryResponse += OnAddCoinsHistoryResponse;
        string historyJson = JsonUtility.ToJson(myHistory);
        ServerMethods.server.StartCoroutine(ServerMethods.server.AddCoinsHistory(historyJson));

    }

    public void OnAddCoinsHistoryResponse(string jsonData, bool error)
    {
        if (error)
        {
            Debug.Log("Error OnAddCoinsHistory: " + jsonData);
        }
        else
        {
            Debug.Log("OnAddCoinsHistory: " + jsonData);
            // Coins are zeroed only after the history entry is stored, so a failed history request
            // leaves the balance as it was.
            MyCoins.TotalCoins = 0;
            MyCoins.OtherCoins = 0;
            MyCoins.ReferralCoins = 0;
            MyCoins.VideoCoins = 0;
            MyCoins.AmountInDollars = 0;
            MyCoins.IsPayAble = false;
            UpdateCoinsToClear();
        }
        ServerMethods.server.OnAddCoinsHistoryResponse -= OnAddCoinsHistoryResponse;

    }








    public delegate void UpdateResponse(string data, bool error);
    public event UpdateResponse onUpdateSuccess;
    public event UpdateResponse onRefreshCoinsSuccess;
	
    public bool isAlreadyUpdating;
	
	
	void Start()
    {
        // Shows the cached announcement text from the last configuration fetch until fresh data
        // arrives.
        string[] Arr = MostUsedMethod.Instance.LastFetchedNotic.Split(',');
        announcements = new List<string>();

        foreach (string arr in Arr)
        {
            announcements.Add(arr);
        }

        CoinsPending = CoinsPrefs.Instance;
        // Keeps this object alive across scene loads, so the static state and event subscribers
        // stay with one instance.
        DontDestroyOnLoad(gameObject);

    }

    public int getMinTime()
    {
        return minTime;
    }

    public int getMaxTime()
    {
        return maxTime;
    }

    public int getminCoins()
    {
        return minCoins;
    }

    public int getMaxCoins()
    {
        return maxCoins;
    }

    
    /// <summary>
    /// These are defaults until GetUserID2Response replaces them from the first coins entry. The
    /// min and max time come from VideoCoins and ReferralCoins, default_coins from OtherCoins, and
    /// the min and max coins from TotalCoins and AmountInDollars.
    /// </summary>
    int minTime = 1200;
    int maxTime = 2700;
    int default_coins = 3;
    int minCoins = 1000;
    int maxCoins = 5000;
    [HideInInspector]
    string latestappversion = "1.0";
    [HideInInspector]
    public string latestappversionLink = string.Empty;

    void Awake()
    {
        // Set in Awake so the singleton exists before Start methods that use UserManager.Instance
        // run.
        Instance = this;
    }

    public string GetLatestVersion()
    {
        return latestappversion;
    }

    /// <summary>
    /// The highest tier wins, so a country in both Country5 and Country3 returns 5. Without
    /// location info, or with a country in no list, it returns default_coins.
    /// </summary>
    public int VideoPoints()
    {
        if (userinfo != null)
        {
            string country = userinfo.country_name.ToLower();
            if (Country5 != null && Country5.Contains(country))
            {
                return 5;
            }
            else if (Country4 != null && Country4.Contains(country))
            {
                return 4;
            }
            else if (Country3 != null && Country3.Contains(country))
            {
                return 3;
            }
            else
                return default_coins;
        }
        else
            return default_coins;
    }

    #region UpdateData

    /// <summary>
    /// Throttled upload: a send happens only when pending coins exist, no upload is in flight, and
    /// the counter has reached 3. Otherwise the counter grows. Starting from 0, the first three
    /// calls count up to 3, and the fourth uploads and resets it.
    /// </summary>
    public void UpdatePendingCoins()
    {
        if (isUserLogedIn())
        {
            if (CoinsPending.TotalCoins > 0 && !isAlreadyUpdating && UpdateRequests >= 3)
            {
                UpdateRequests = 0;
                isAlreadyUpdating = true;
                ServerMethods.server.OnUpdatePendingCoinsResponse += OnUpdatePendingCoinsResponse;
                string coinsDataJson = JsonUtility.ToJson(CoinsPending.GetCoinsDetail());
                Debug.Log(coinsDataJson);
                // The pending coins are sent to the record identified by CoinsPrefs.AutoSno.
                ServerMethods.server.StartCoroutine(ServerMethods.server.UpdatePendingCoins(coinsDataJson, CoinsPrefs.AutoSno + string.Empty));
            }
            else
            {
                UpdateRequests++;
            }
        }
    }
    /// <summary>
    /// Unthrottled variant. When nothing is pending it reports success immediately, and when an
    /// upload is in flight it reports that one is already running.
    /// </summary>
    public void UpdatePendingCoinsNow()
    {
        if (isUserLogedIn())
        {
            if (CoinsPending.TotalCoins > 0 && !isAlreadyUpdating)
            {
              
                UpdateRequests = 0;
                isAlreadyUpdating = true;
                ServerMethods.server.OnUpdatePendingCoinsResponse += OnUpdatePendingCoinsResponse;
                string coinsDataJson = JsonUtility.ToJson(CoinsPending.GetCoinsDetail());
                Debug.Log(coinsDataJson);
                ServerMethods.server.StartCoroutine(ServerMethods.server.UpdatePendingCoins(coinsDataJson, MostUsedMethod.CoinsAutoSno + string.Empty));
            }
            else if (isAlreadyUpdating) { if (onUpdateSuccess != null) { onUpdateSuccess.Invoke("Already Updating Points Please Wait...", false); } }
            else { if (onUpdateSuccess != null) { onUpdateSuccess.Invoke("Points Successfully Updated...", false); } }
        }
        else
        {
            onUpdateSuccess.Invoke("You must login or create an account to update data on server...", true);
        }
    }
    public event UpdateResponse onDonationUpdateSuccess;
    public void UpdateDonatedCoins(CoinsDetail myCoins)
    {
        if (isUserLogedIn())
        {
            // Shares the pending-coins endpoint but is handled by OnUpdateDonatedCoins, which
            // sends its outcome through onDonationUpdateSuccess.
            isAlreadyUpdating = true;
            ServerMethods.server.OnUpdatePendingCoinsResponse += OnUpdateDonatedCoins;
            string coinsDataJson = JsonUtility.ToJson(myCoins);
            Debug.Log(coinsDataJson);
            ServerMethods.server.StartCoroutine(ServerMethods.server.UpdatePendingCoins(coinsDataJson, MostUsedMethod.CoinsAutoSno + string.Empty));
        }
        else
        {
            if (onDonationUpdateSuccess != null)
                onDonationUpdateSuccess.Invoke("You must login or create an account to update data on server...", true);
        }
    }

    public void OnUpdateDonatedCoins(string jsonData, bool error)
    {
        Debug.Log("OnUpdatePendingCoinsResponse: " + jsonData);
        if (error)
        {
            if (onDonationUpdateSuccess != null)
                onDonationUpdateSuccess.Invoke("Error Updating Coins!", true);
        }
        else
        {
            // On success, stores the returned coins and refetches the full user details.
            MyCoins = JsonUtility.FromJson<CoinsDetail>(jsonData);
            GetUserDetailsFirstTime();
            if (onDonationUpdateSuccess != null)
                onDonationUpdateSuccess.Invoke("Successfully Updated!", false);
        }

        ServerMethods.server.OnUpdatePendingCoinsResponse -= OnUpdateDonatedCoins;
        isAlreadyUpdating = false;
    }

    public void OnUpdatePendingCoinsResponse(string jsonData, bool error)
    {
        if (error)
        {
            Debug.Log("Error OnUpdatePendingCoinsResponse: " + jsonData);
            if (onUpdateSuccess != null)
                onUpdateSuccess.Invoke("Error Updating Coins!", true);
        }
        else
        {

            // Pending coins are cleared only on success, so a failed upload keeps them for the
            // next attempt.
            CoinsPending.Clear();
            Debug.Log("OnUpdatePendingCoinsResponse: " + jsonData);
            MyCoins = JsonUtility.FromJson<CoinsDetail>(jsonData);
            // Refetches immediately, ignoring the 600-second limit in GetUserDetails.
            GetUserDetailsFirstTime();
            string coinsDataJson = JsonUtility.ToJson(MyCoins);
            Debug.Log(coinsDataJson);
            if (onUpdateSuccess != null)
                onUpdateSuccess.Invoke("Successfully Updated!", false);
        }
        ServerMethods.server.OnUpdatePendingCoinsResponse -= OnUpdatePendingCoinsResponse;
        isAlreadyUpdating = false;
    }
	

    private float timeLastFetched;
    public void GetUserDetails()
    {
        if (isUserLogedIn())
        {
            // Limits fetches to one per 600 seconds of Time.time. Because timeLastFetched starts
            // at 0, calls during the first 600 seconds report "Already Fetched Data!" unless
            // GetUserDetailsFirstTime has already run.
            if ((Time.time - timeLastFetched) > 600)
            {
                timeLastFetched = Time.time;
                ServerMethods.server.OnGetUserDetailsResponse += OnGetUserDetailsResponse;
                ServerMethods.server.StartCoroutine(ServerMethods.server.GetUserData(MostUsedMethod.UserID, string.Empty));
            }
            else 
			{
				if(onRefreshCoinsSuccess!=null)
                    onRefreshCoinsSuccess.Invoke("Already Fetched Data!", false);
			}
        }
        else
        {
            if (onRefreshCoinsSuccess != null)
                onRefreshCoinsSuccess.Invoke("Please Login or Register!", true);
        }
    }
    public void GetUserDetailsFirstTime()
    {
        if (isUserLogedIn())
        {

            // Skips the time check but still restarts the 600-second window.
            timeLastFetched = Time.time;
            ServerMethods.server.OnGetUserDetailsResponse += OnGetUserDetailsResponse;
            ServerMethods.server.StartCoroutine(ServerMethods.server.GetUserData(MostUsedMethod.UserID, string.Empty));

        }
    }

    public void OnGetUserDetailsResponse(string jsonData, bool error)
    {
        if (error)
        {
            Debug.Log("Error OnGetUserDetails: " + jsonData);
            if (onRefreshCoinsSuccess != null)
                onRefreshCoinsSuccess.Invoke("Erro Fetching Data!"+jsonData, true);
        }
        else
        {
            Debug.Log("OnGetUserDetails: " + jsonData);
            MyData = JsonUtility.FromJson<UserData>(jsonData);
            MyUser = MyData.GetUser();
            MyCoins = MyData.CoinsDetails[0];
            // Refreshes the stored login fields from the server record, so isUserLogedIn keeps
            // using current values.
            MostUsedMethod.Instance.UserEmailOBS = MyUser.Email;
            MostUsedMethod.Instance.PasswardOBS = MyUser.Password;
            MostUsedMethod.UserID = MyUser.UserID;
            MostUsedMethod.CoinsAutoSno = MyCoins.AutoSno;

            if (onRefreshCoinsSuccess != null)
                onRefreshCoinsSuccess.Invoke("Successfully Refreshed Data!", false);
            // Lets a DonationPanel in the scene, if one exists, enable its panels now that the
            // data is loaded.
            DonationPanel MyDonationPanel = FindObjectOfType<DonationPanel>();
            if (MyDonationPanel != null)
                MyDonationPanel.EnablePanels();
        }

        ServerMethods.server.OnGetUserDetailsResponse -= OnGetUserDetailsResponse;

    }

    #endregion

    public void GetUserLocation()
    {

        ServerMethods.server.OnGetUserLocation += ServerMethods_server_OnGetUserLocation;
        ServerMethods.server.StartCoroutine(ServerMethods.server.GetUserInfo());
    }

    private void ServerMethods_server_OnGetUserLocation(string data, bool error)
    {
        ServerMethods.server.OnGetUserLocation -= ServerMethods_server_OnGetUserLocation;
        if (!error)
        {
            // VideoPoints reads this location info. An error leaves the previous userinfo in
            // place.
            userinfo = JsonUtility.FromJson<UserInfo>(data);
        }
    }

     bool isFetchedID2;
    public bool isDataFetched()
    {
        return isFetchedID2;
    }

    public void GetUserID2Details()
    {
        ServerMethods.server.GetUserID2Response += GetUserID2Response;
        ServerMethods.server.StartCoroutine( ServerMethods.server.GetUserID2Data());
        
    }

    public void GetUserID2Response(string data, bool error)
    {
        ServerMethods.server.GetUserID2Response -= GetUserID2Response;
        Debug.Log(error + " dataid34 " + data);
        if (!error )
        {
            // Set as soon as the response is not an error, even if the parsing below throws.
            isFetchedID2 = true;

            try
            {
                // The configuration arrives as a user record whose fields are reused. Question1,
                // Answer1 and Question2 hold comma-separated country lists for 5, 4 and 3 points.
                // Contact holds a link, Answer2 the announcements, Name the video points, UserName
                // "version,link", Email an app id followed by zone ids, Country more zone ids, and
                // the two coins entries numeric limits.
                UserData UD= JsonUtility.FromJson<UserData>(data);

                string[] Arr5 = UD.Question1.ToLower().Split(',');
                Country5 = new List<string>();

                foreach (string arr in Arr5)
                {
                    Country5.Add(arr);
                }

                string[] Arr4 = UD.Answer1.ToLower().Split(',');
                Country4 = new List<string>();

                foreach (string arr in Arr4)
                {
                    Country4.Add(arr);
                }
                string[] Arr3 = UD.Question2.ToLower().Split(',');
                Country3 = new List<string>();

                foreach (string arr in Arr3)
                {
                    Country3.Add(arr);
                }

                if (!string.IsNullOrEmpty(UD.Contact))
                {
                    string link = UD.Contact.Trim();
                    JsonLink = link;
                }

                string[] Arr = UD.Answer2.Split(',');
                // Each comma-separated piece of Answer2 becomes one announcement. The raw text is
                // cached so Start can show it on the next launch.
                MostUsedMethod.Instance.LastFetchedNotic = UD.Answer2;
                announcements = new List<string>();
                announcements.Clear();
                foreach (string arr in Arr)
                {
                    if (MyExpectedCoins.TotalCoins < 400)
                    {
                        if (arr.Contains("(") && arr.Contains(")"))
                        {
                            announcements.Add(arr);
                            Debug.Log("_ " + arr);
                        }
                        else { announcements.Add(arr); Debug.Log("AnnAdded " + arr); }
                    }
                    else
                    {
                        announcements.Add(arr);
                    }


                }


                // Above 400 expected coins, the three raw country lists are appended as
                // announcements prefixed "5: ", "4: " and "3: ". A total of exactly 400 gets none
                // of them.
                if (MyExpectedCoins.TotalCoins > 400)
                {
                    if (!string.IsNullOrEmpty(UD.Question1))
                    {
                        announcements.Add("5: " + UD.Question1);
                    }
                    if (!string.IsNullOrEmpty(UD.Answer1))
                    {
                        announcements.Add("4: " + UD.Answer1);
                    }
                    if (!string.IsNullOrEmpty(UD.Question2))
                    {
                        announcements.Add("3: " + UD.Question2);
                    }
                }

                int admobPoints = 2;
                if (!int.TryParse(UD.Name, out admobPoints)) admobPoints = 2;
                videoPointForAdmob = admobPoints;


                minTime = UD.CoinsDetails[0].VideoCoins;
                maxTime = UD.CoinsDetails[0].ReferralCoins;

                default_coins = UD.CoinsDetails[0].OtherCoins;

                if (!string.IsNullOrEmpty(UD.UserName))
                {
                    // For example, "1.2, page" gives version "1.2" and link "page". Without a
                    // comma only the version changes, and the link keeps its previous value.
                    if (UD.UserName.Contains(","))
                    {
                        string[] versionAndLink = UD.UserName.Split(',');
                        latestappversion = versionAndLink[0].Trim();
                        latestappversionLink = versionAndLink[1].Trim();
                    }
                    else
                    {
                        latestappversion = UD.UserName.Trim();
                    }
                }


                // The first piece, with spaces removed, is the app id. Each later piece i goes to
                // zone slot i-1, so "app,z1,z2" fills slots 0 and 1.
                string[] adColonyIds = UD.Email.Split(',');
                if (adColonyIds.Length > 0)
                {
                    MostUsedMethod.Instance.AdcolonyAppIDPref = adColonyIds[0].Replace(" ", string.Empty);
                    Debug.Log("AdcolonyAppId " + MostUsedMethod.Instance.AdcolonyAppIDPref);
                    for (int i = 1; i < adColonyIds.Length; i++)
                    {
                        MostUsedMethod.Instance.SetAdcolonyZoneIdPref(i - 1, adColonyIds[i].Replace(" ", string.Empty));
                        Debug.Log("AdcolonyAppId " + MostUsedMethod.Instance.GetAdcolonyZoneIdPref(i - 1));
                    }

                }

                // These pieces fill zone slots starting at 3, so piece 0 goes to slot 3.
                string[] moreZoneIds = UD.Country.Split(',');
                if (moreZoneIds.Length > 0)
                {

                    for (int i = 0; i < moreZoneIds.Length; i++)
                    {
                        MostUsedMethod.Instance.SetAdcolonyZoneIdPref(i + 3, moreZoneIds[i].Replace(" ", string.Empty));
                        Debug.Log("AdcolonyAppId " + MostUsedMethod.Instance.GetAdcolonyZoneIdPref(i + 3));
                    }

                }

                minCoins = UD.CoinsDetails[0].TotalCoins;
                maxCoins = UD.CoinsDetails[0].AmountInDollars;

                // The remaining limits come from the first and second coins entries. If the record
                // has fewer than two entries, the code throws here and lands in the catch, keeping
                // every value assigned before that point.
                shouldShowClick = UD.CoinsDetails[0].IsPayAble;

                maxUnpaidEarning = UD.CoinsDetails[1].AmountInDollars;

                adsEnabled = UD.CoinsDetails[1].IsPayAble;

                applovinMaxPerHour = UD.CoinsDetails[1].VideoCoins;

                adsCountPerhour = UD.CoinsDetails[1].ReferralCoins;

                if (ID2DataResponse != null) { ID2DataResponse.Invoke(false); }
            }
            catch
            {
                // A parsing failure still reports false, the same as success.
                if (ID2DataResponse != null) { ID2DataResponse.Invoke(false); }
            }

        }
        else if (ID2DataResponse != null)
        {
            // true means the request failed; the lists and limits keep their previous values.
            ID2DataResponse.Invoke(true);
        }
    }

   
}
