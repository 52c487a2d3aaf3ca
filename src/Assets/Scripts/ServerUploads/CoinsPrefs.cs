/*
 * Stores the player's pending coin counts and ids in ObscuredPrefs behind a scene-persistent
 * singleton. Awake sets the encryption key and subscribes the tamper handlers before anything else
 * reads the prefs. Coin properties cache their value on first read and write through on set. The
 * two id properties are static and read storage on every call. When the saves are altered or come
 * from another device, the handlers edit the user on the server, zero the coins, reset the ids to
 * -1, and quit after the server replies.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[System.Serializable]
public class CoinsPrefs : MonoBehaviour 
{
    /// <summary>
    /// -1 means not yet loaded; the matching getter then reads the stored value, which defaults to
    /// 0.
    /// </summary>
    private int _videoCoins = -1;
    private int _otherCoins = -1;
    private int _referralCoins = -1;
    private int _totalCoins = -1;
    private int _amountInDollars = -1;
    public string prefsEncryptionKey;
    public static CoinsPrefs Instance;
    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        // Must run before any ObscuredPrefs read or write in this class, so stored values are
        // decoded with this key.
        ObscuredPrefs.SetNewCryptoKey(prefsEncryptionKey);
        ObscuredPrefs.onAlterationDetected += SavesAlterationDetected;
        ObscuredPrefs.onPossibleForeignSavesDetected += ForeignSavesDetected;
    }
    private void EditLoggedInUser()
    {
        User us = UserManager.MyUser;
        // Adds a suffix to the locally held password before sending the edited user to the server.
        us.Password += "_trytohack";
        string json = JsonUtility.ToJson(us);
        ServerMethods.server.OnEditUserResponse += OnEditUserResponse;
        ServerMethods.server.StartCoroutine(ServerMethods.server.EditUser(json, us.UserID.ToString()));
    }
    /// <summary>
    /// Runs on any reply, error or not, and quits two seconds later.
    /// </summary>
    void OnEditUserResponse(string data, bool error)
    {
        AndroidToastUnity.Instance.ShowToastNotification("You have been terminated (finger)");
        Invoke("quiteNow",2);
    }
    void quiteNow()
    {
        Application.Quit();
    }
    void SavesAlterationDetected()
    {
        EditLoggedInUser();
        Clear();
        // -1 matches the getters' default for a missing key.
        UserID = -1;
        AutoSno = -1;
        Debug.Log("Detected Altered");
    }
    void ForeignSavesDetected()
    {
        EditLoggedInUser();
        Clear();
        UserID = -1;
        AutoSno = -1;
        Debug.Log("Detected foreign");
    }
    public static int AutoSno
    {
        get 
		{
			return ObscuredPrefs.GetInt ("AutoSno", -1);
		}
        set 
		{
			ObscuredPrefs.SetInt ("AutoSno", value);
		}
    }
    public static int UserID
    {
        get
		{
			return ObscuredPrefs.GetInt ("UserID", -1);
		}
        set
		{
			ObscuredPrefs.SetInt ("UserID", value);
		}
    }
    public int VideoCoins
    {
        get
        {
            if (_videoCoins == -1)
            {
                _videoCoins = ObscuredPrefs.GetInt("VideoCoins", 0);
            }
            return _videoCoins;
        }
        set
        {
            _videoCoins = value;
            ObscuredPrefs.SetInt("VideoCoins", _videoCoins);
        }
    }
    public int ReferralCoins
    {
        get
        {
            if (_referralCoins == -1)
            {
                _referralCoins = ObscuredPrefs.GetInt("ReferralCoins", 0);
            }
            return _referralCoins;
        }
        set
        {
            _referralCoins = value;
            ObscuredPrefs.SetInt("ReferralCoins", _referralCoins);
        }
    }
    public int OtherCoins
    {
        get
        {
            if (_otherCoins == -1)
            {
                _otherCoins = ObscuredPrefs.GetInt("OtherCoins", 0);
			}
            return _otherCoins;
        }
        set
        {
			_otherCoins = value;
			ObscuredPrefs.SetInt("OtherCoins", _otherCoins);
        }
    }
    public int TotalCoins
    {
        get
        {
            if (_totalCoins == -1)
            {
                _totalCoins = ObscuredPrefs.GetInt("TotalCoins", 0);
            }
            return _totalCoins;
        }
        set
        {
            _totalCoins = value;
            ObscuredPrefs.SetInt("TotalCoins", _totalCoins);
        }
    }
    public int AmountInDollars
    {
        get
        {
            if (_amountInDollars == -1)
            {
                _amountInDollars = ObscuredPrefs.GetInt("AmountInDollars", 0);
            }
            return _amountInDollars;
        }
        set
        {
            _amountInDollars = value;
            ObscuredPrefs.SetInt("AmountInDollars", _amountInDollars);
        }
    }
    public bool IsPayAble
    {
        get
        {
            return ObscuredPrefs.GetBool("IsPayAble", false);
		}
        set
        {
            ObscuredPrefs.SetBool("IsPayAble", value);
        }
    }
    /// <summary>
    /// Goes through the setters, so both the cache and the stored values are set to zero.
    /// </summary>
    public void Clear()
    {
        VideoCoins = 0;
        ReferralCoins = 0;
        OtherCoins = 0;
        TotalCoins = 0;
        AmountInDollars = 0;
        IsPayAble = false;
    }
    public CoinsDetail GetCoinsDetail()
    {
        CoinsDetail c = new CoinsDetail();
        c.VideoCoins = VideoCoins;
        c.ReferralCoins = ReferralCoins;
        c.OtherCoins = OtherCoins;
        c.TotalCoins = TotalCoins;
        c.UserID = UserID;
        c.AutoSno = AutoSno;
        c.AmountInDollars = AmountInDollars;
        c.IsPayAble = IsPayAble;
        return c;
    }
    /// <summary>
    /// Returns the fetched record's ids and IsPayAble with each count summed. For example, 100
    /// fetched plus 20 pending video coins gives 120.
    /// </summary>
    public static CoinsDetail GetSum(CoinsPrefs pending, CoinsDetail fetched)
    {
        CoinsDetail c = new CoinsDetail();
        c.AutoSno = fetched.AutoSno;
        c.UserID = fetched.UserID;
        c.IsPayAble = fetched.IsPayAble;
        c.VideoCoins = fetched.VideoCoins + pending.VideoCoins;
        c.ReferralCoins = fetched.ReferralCoins + pending.ReferralCoins;
        c.OtherCoins = fetched.OtherCoins + pending.OtherCoins;
        c.TotalCoins = fetched.TotalCoins + pending.TotalCoins;
        c.AmountInDollars = fetched.AmountInDollars + pending.AmountInDollars;
        return c;
    }
}
