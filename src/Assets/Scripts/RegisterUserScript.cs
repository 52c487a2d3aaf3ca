/*
 * Drives login and registration against the server and ends by reloading the scene.
 * LoginOrRegister shows the login panel when a stored credential or ID is missing; otherwise it
 * requests user details and continues. LoginUser and OnRegisterCalled validate input and start
 * server coroutines, each subscribing a response handler that later unsubscribes itself.
 * Registration first checks whether the device already has an account. A user without a coin
 * record gets one through AddNewCoins. Each success path ends in SwitchToLogin, which updates
 * pending coins and reloads the active scene once UserManager replies.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using System.Text.RegularExpressions;

public class RegisterUserScript : MonoBehaviour {
	ServerMethods server;

	private void Start()
	{
		// The server reference is set here, so the server calls below need Start to have run
		// first.
		server = ServerMethods.server;
	}
	////#Login_and_Register////

	//Eanble and Disable Login and register
	public InputField LoginEmail;
	public InputField LoginPass;
	public GameObject loginPanel;






	public InputField UName;
	public InputField UEmail;
	public InputField UPass;
	public InputField UCountry;
	public GameObject RegisterPanel;
	public GameObject LoadingPanel;



	public GameObject UpdateloadingPanel;


	public void LoginOrRegister()
	{
		LoadingPanel.SetActive(true);

		// Any one missing value counts as logged out: an empty email or password, or an ID of -1.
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
			// The details request starts, and SwitchToLogin begins the coin update immediately
			// without waiting for it.
			UserManager.Instance.GetUserDetailsFirstTime();
			SwitchToLogin();

		}
	}

	/// <summary>
	/// Only logs whether the text matches the email pattern; nothing is blocked.
	/// </summary>
	public void OnEditEnd(Text t)
	{
		string emailID = t.text; //email of type string

		bool valid = Regex.IsMatch(emailID,
					@"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",
					RegexOptions.IgnoreCase);
		Debug.Log(valid);
	}

	public void LoginUser()
	{
		string loginEmail = LoginEmail.text;
		string password = LoginPass.text;

		if (!string.IsNullOrEmpty(loginEmail) && !string.IsNullOrEmpty(password))
		{
			// Login checks only for non-empty fields and a password of at least 3 characters; the
			// email pattern is not applied here.
			if (password.Length >= 3)
			{

				LoginUserMethod(loginEmail, password);

				OneSignalController.Instance.isIDAvailable();
				// The panel closes as soon as the request starts, and OnGetUserDetailsResponse
				// reopens it on failure.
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

	private void LoginUserMethod(string email, string password)
	{
		OneSignalController.Instance.isIDAvailable();
		// Subscribed before the coroutine starts, and the handler removes itself at the end of
		// either branch.
		server.OnGetUserDetailsResponse += OnGetUserDetailsResponse;
		server.StartCoroutine(server.LoginUser(email, password));

	}

	public void OnGetUserDetailsResponse(string jsonData, bool error)
	{

		if (error)
		{
			Debug.Log("Error Login: " + jsonData);
			AndroidToastUnity.Instance.ShowToastNotification("Login Failed: Please try again. " + jsonData);
			loginPanel.SetActive(true);
		}
		else
		{

			Debug.Log("Login Success");


			// The parsed user's email, password and ID replace the stored values.
			UserManager.MyData = JsonUtility.FromJson<UserData>(jsonData);
			UserManager.MyUser = UserManager.MyData.GetUser();


			MostUsedMethod.Instance.UserEmailOBS = UserManager.MyUser.Email;
			MostUsedMethod.Instance.PasswardOBS = UserManager.MyUser.Password;
			MostUsedMethod.UserID = UserManager.MyUser.UserID;

			// The first CoinsDetail becomes the user's coin record. With none, a zeroed record is
			// created, and SwitchToLogin waits for OnAddCoinsResponse.
			if (UserManager.MyData.CoinsDetails.Count > 0)
			{
				UserManager.MyCoins = UserManager.MyData.CoinsDetails[0];
				MostUsedMethod.CoinsAutoSno = UserManager.MyCoins.AutoSno;

				OneSignalController.Instance.SendTag("Registered", MostUsedMethod.Instance.UserEmailOBS);
				SwitchToLogin();
			}
			else
			{

				CoinsDetail cd = new CoinsDetail();
				cd.VideoCoins = 0;
				cd.ReferralCoins = 0;
				cd.OtherCoins = 0;
				cd.TotalCoins = 0;
				cd.IsPayAble = false;
				cd.UserID = UserManager.MyUser.UserID;


				AddNewCoins(cd);


			}

		}


		server.OnGetUserDetailsResponse -= OnGetUserDetailsResponse;

	}

	public void AddNewCoins(CoinsDetail coins)
	{
		server.OnAddCoinsResponse += OnAddCoinsResponse;

		// Sent as JsonUtility output, so only fields JsonUtility serializes reach the server.
		string data = JsonUtility.ToJson(coins);
		server.StartCoroutine(server.AddNewCoins(data));

	}

	public void OnAddCoinsResponse(string jsonData, bool error)
	{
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


			// Index 0 is read without a count check, so the response must contain at least one
			// coin record.
			UserManager.MyCoins = UserManager.MyData.CoinsDetails[0];
			MostUsedMethod.CoinsAutoSno = UserManager.MyCoins.AutoSno;

			// Two PlayerPrefs keys are removed once the new coin record exists.
			if (PlayerPrefs.HasKey("ss22")) { PlayerPrefs.DeleteKey("ss22"); }
			if (PlayerPrefs.HasKey("ssaIvi")) { PlayerPrefs.DeleteKey("ssaIvi"); }

			SwitchToLogin();
		}


		server.OnAddCoinsResponse -= OnAddCoinsResponse;
	}

	public void RegisterUserMethod()
	{
		loginPanel.SetActive(false);
		RegisterPanel.SetActive(true);
		OneSignalController.Instance.isIDAvailable();
	}

	public void OnRegisterCalled()
	{

		string name = UName.text;
		string email = UEmail.text;
		string pass = UPass.text;
		// The country comes from the time zone check, not from the UCountry field, and it is read
		// again when the user is built.
		string cont = MostUsedMethod.Instance.CheckTimeZone();


		bool valid = Regex.IsMatch(email,
				@"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",
				RegexOptions.IgnoreCase);


		// Checks run in order: valid email, then non-empty name, password and country, then a
		// password of 3 or more characters. The first failing check decides the toast.
		if (!string.IsNullOrEmpty(email) && valid)
		{

			if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(pass) && !string.IsNullOrEmpty(cont))
			{

				if (pass.Length >= 3)
				{


					User u = new User();
					u.Name = name;
					// The email is reused as the user name.
					u.UserName = email;
					u.Email = email;
					u.Password = pass;
					u.Country = MostUsedMethod.Instance.CheckTimeZone();

					u.Contact = "00";
					// The question/answer pairs carry the device identifier and the OneSignal
					// player ID. Answer1 is also what RegisterNewUser uses for the device check.
					u.Question1 = "DeviceID";
					u.Answer1 = SystemInfo.deviceUniqueIdentifier;


					u.Question2 = "OnedeSignalID";
					u.Answer2 = OneSignalController.Instance.PlayerID;

					RegisterNewUser(u);
					RegisterPanel.SetActive(false);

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
		else
		{
			AndroidToastUnity.Instance.ShowToastNotification("Error: Your Email is not Valid.");
		}
	}

	User userToReg;

	public void RegisterNewUser(User utr)
	{

		// The user waits in userToReg until the device check answers, and ConfrimedNoPrevAccount
		// later sends this stored object.
		userToReg = utr;
		GetUserDevice(userToReg.Answer1);

	}

	public void ConfrimedNoPrevAccount()
	{
		string json = JsonUtility.ToJson(userToReg);
		server.OnRegisterUserResponse += OnRegisterUserResponse;
		server.StartCoroutine(server.RegisterNewUser(json));
	}

	public void GetUserDevice(string deviceID)
	{
		server.GetUserDeviceResponse += GetUserDeviceResponse;
		server.StartCoroutine(server.GetDeviceUser(deviceID));

	}

	public void GetUserDeviceResponse(string data, bool error)
	{

		// Removed first so that later responses do not reach this handler.
		server.GetUserDeviceResponse -= GetUserDeviceResponse;
		// A server error counts as no existing account, so registration goes ahead. Only a parsed
		// non-null UserData blocks it and sends the user back to login.
		if (error)
		{
			ConfrimedNoPrevAccount();



		}
		else
		{

			UserData myData = JsonUtility.FromJson<UserData>(data);
			if (myData != null)
			{

				AndroidToastUnity.Instance.ShowToastNotification("Error: This device already have a registered account with member ID " + myData.UserID);

				RegisterPanel.SetActive(false);
				loginPanel.SetActive(true);
			}
			else
			{
				ConfrimedNoPrevAccount();

			}


		}
	}


	public void OnRegisterUserResponse(string jsonData, bool error)
	{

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
			#region Add
			OneSignalController.Instance.SendTag("Registered", MostUsedMethod.Instance.UserEmailOBS);

			if (UserManager.MyData.CoinsDetails.Count > 0)
			{
				UserManager.MyCoins = UserManager.MyData.CoinsDetails[0];
				MostUsedMethod.CoinsAutoSno = UserManager.MyCoins.AutoSno;
				SwitchToLogin();
			}
			else
			{

				CoinsDetail cd = new CoinsDetail();
				cd.VideoCoins = 0;
				cd.ReferralCoins = 0;
				cd.OtherCoins = 0;
				cd.TotalCoins = 0;
				cd.IsPayAble = false;
				cd.UserID = UserManager.MyUser.UserID;


				AddNewCoins(cd);


			}
			#endregion

		}


		server.OnRegisterUserResponse -= OnRegisterUserResponse;

	}


	/// <summary>
	/// Shows the loading and login panels again before the coin update, and the reload in
	/// onUpdateSuccess replaces them.
	/// </summary>
	public void SwitchToLogin()
	{

		AndroidToastUnity.Instance.ShowToastNotification("Login Successful!");
		LoadingPanel.SetActive(true);
		RegisterPanel.SetActive(false);
		loginPanel.SetActive(true);
		UpdateCoinsNow();
	}

	public void UpdateCoinsNow()
	{
		UpdateloadingPanel.SetActive(true);
		Debug.Log("UpdatePointsCalled");
		UserManager.Instance.onUpdateSuccess += onUpdateSuccess;
		UserManager.Instance.UpdatePendingCoinsNow();
	}
	/// <summary>
	/// Runs whatever the update outcome. The message becomes a toast, and the active scene reloads
	/// so its objects start fresh.
	/// </summary>
	public void onUpdateSuccess(string str, bool bl)
	{
		UpdateloadingPanel.SetActive(false);
		Debug.Log(str + bl);
		AndroidToastUnity.Instance.ShowToastNotification(str);
		UserManager.Instance.onUpdateSuccess -= onUpdateSuccess;
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
}
