/*
 * Test panel that sends the serialized inspector objects to ServerMethods endpoints. ButtonAction
 * maps an index to one of the request methods and calls it by name after 0.1 seconds. Each request
 * method subscribes its own handler to the matching server event, then starts the server coroutine
 * on the server object. Each handler logs the reply and, on success, parses it into UserDetials,
 * then unsubscribes itself. UpdateCoins and DeletePrevCoins use CoinDetail.AutoSno, which
 * OnGetUserDetailsResponse fills from the first coin record returned.
 */
using UnityEngine;

public class AdminPanel : MonoBehaviour 
{
	public ServerMethods server;
	public int UserID;
	public User UserToRegister;
	public CoinsDetail CoinDetail;
	public UserData UserDetials;
	public Device device;
	public UserDevice userdevice;
	public static AdminPanel current;

	/// <summary>
	/// Invoke looks up the method by name on this component, so each string must match a method
	/// name below exactly.
	/// </summary>
	public void ButtonAction(int i)
	{
		string methodtorun=string.Empty;
		switch (i) 
		{
		case 0:
			methodtorun = "RegisterNewUser";
			break;
		case 1:
			methodtorun = "AddNewCoins";
			break;	
		case 2:
			methodtorun = "UpdateCoins";
			break;
		case 3:
			methodtorun = "AddCoinsHistory";
			break;
		case 4:
			methodtorun = "DeletePrevCoins";
			break;
		case 5:
			methodtorun = "GetUserDetails";
			break;
		case 6:
			methodtorun = "AddNewDevice";
			break;
		case 7:
			methodtorun = "AddNewUserDevice";
			break;
		case 8:
			methodtorun = "LoginUser";
			break;
		}
		Invoke (methodtorun, 0.1f);
	}

	public void RegisterNewUser()
    {
		string json = JsonUtility.ToJson (UserToRegister);
		server.OnRegisterUserResponse+= OnRegisterUserResponse;
		server.StartCoroutine(server.RegisterNewUser (json));
	}
	public void AddNewCoins()
    {
		server.OnAddCoinsResponse += OnAddCoinsResponse;
		string json = JsonUtility.ToJson (CoinDetail);
		server.StartCoroutine(server.AddNewCoins (json));
	}
	public void UpdateCoins()
    {
		server.OnEditCoinsResponse += OnEditCoinsResponse;
		string json = JsonUtility.ToJson (CoinDetail);
        // The record's AutoSno is sent as a string and serves as the server-side key for the edit.
        server.StartCoroutine(server.EditUserCoins(json, CoinDetail.AutoSno+string.Empty));
    }
	/// <summary>
	/// Builds a history entry from CoinDetail plus fixed test values for the contact and payment
	/// fields.
	/// </summary>
	public void AddCoinsHistory()
    {
		server.OnAddCoinsHistoryResponse += OnAddCoinsHistoryResponse;
		CoinsHistory ch = new CoinsHistory ();
		ch.SetCoinsData (CoinDetail);
		ch.CNIC = "1111122222223";
		ch.ContactNo = "+920000000000";
        ch.DateTime = System.DateTime.Now.ToString();
		ch.PaymentMethod = "Skrill";
		ch.PaypalEmail = "tester@rewards.example";
		ch.PayzaEmail = "tester@rewards.example";
		ch.SkrillEmail = "tester@rewards.example";
		string json = JsonUtility.ToJson (ch);
        server.StartCoroutine(server.AddCoinsHistory(json));
    }
	public void DeletePrevCoins()
    {
		server.OnDeleteCoinsDataResponse += OnDeleteCoinsDataResponse;
		string json = JsonUtility.ToJson (CoinDetail);
		server.StartCoroutine (server.DeleteCoinsData (json, CoinDetail.AutoSno+string.Empty));
    }
	public void GetUserDetails()
    {
		server.OnGetUserDetailsResponse += OnGetUserDetailsResponse;
		// The second argument is passed as an empty string.
		server.StartCoroutine (server.GetUserData (UserID,string.Empty));
    }
	public void AddNewDevice()
    {
		server.OnAddNewDeviceResponse += OnAddNewDeviceResponse;
		string json = JsonUtility.ToJson (device);
		server.StartCoroutine (server.AddNewDevice (json));
    }
	public void AddNewUserDevice()
    {
		server.OnAddNewUserDevicesResponse += OnAddNewUserDevicesResponse;
		string json = JsonUtility.ToJson (userdevice);
		server.StartCoroutine (server.AddNewUserDevice (json));
	}
	public void LoginUser()
    {
		// Login replies arrive on the user-details event, so the user-details handler is reused
		// here.
		server.OnGetUserDetailsResponse += OnGetUserDetailsResponse;
        server.StartCoroutine(server.LoginUser("tester@rewards.example","PASSWORD_PLACEHOLDER"));
    }
	public void OnGetUserDetailsResponse(string jsonData,bool error)
	{
		if (error) 
		{
			Debug.Log ("Error OnGetUserDetails: " + jsonData);
		} 
		else 
		{
			Debug.Log ("OnGetUserDetails: " + jsonData);
			UserDetials = JsonUtility.FromJson<UserData> (jsonData);
			// Keeps the first coin record so that later update and delete calls target its
			// AutoSno.
			if (UserDetials.CoinsDetails.Count > 0)
				CoinDetail = UserDetials.CoinsDetails [0];
		}
		server.OnGetUserDetailsResponse -= OnGetUserDetailsResponse;
	}
	public void OnRegisterUserResponse(string jsonData,bool error)
	{
		if (error) 
		{
			Debug.Log ("Error OnRegisterUserResponse: " + jsonData);
		} 
		else 
		{
			Debug.Log ("OnRegisterUserResponse: " + jsonData);
			UserDetials = JsonUtility.FromJson<UserData> (jsonData);
		}
		server.OnRegisterUserResponse -= OnRegisterUserResponse;
	}
	public void OnAddCoinsResponse(string jsonData,bool error)
	{
		if (error) 
		{
			Debug.Log ("Error OnAddCoinsResponse: " + jsonData);
		} 
		else 
		{
			Debug.Log ("OnAddCoinsResponse: " + jsonData);
			UserDetials = JsonUtility.FromJson<UserData> (jsonData);
		}
		server.OnAddCoinsResponse -= OnAddCoinsResponse;
	}
	public void OnAddCoinsHistoryResponse(string jsonData,bool error)
	{
		if (error) 
		{
			Debug.Log ("Error OnAddCoinsHistory: " + jsonData);
		} 
		else 
		{
			Debug.Log ("OnAddCoinsHistory: " + jsonData);
			UserDetials = JsonUtility.FromJson<UserData> (jsonData);
		}
		server.OnAddCoinsHistoryResponse -= OnAddCoinsHistoryResponse;
	}
	public void OnDeleteCoinsDataResponse(string jsonData,bool error)
	{
		if (error) 
		{
			Debug.Log ("Error OnAddDeleteCoinsData: " + jsonData);
		} 
		else 
		{
			Debug.Log ("OnAddDeleteCoinsData: " + jsonData);
			UserDetials = JsonUtility.FromJson<UserData> (jsonData);
		}
		server.OnDeleteCoinsDataResponse -= OnDeleteCoinsDataResponse;
	}
	public void OnEditCoinsResponse(string jsonData,bool error)
	{
		if (error) 
		{
			Debug.Log ("Error OnEditCoinsResponse: " + jsonData);
		} 
		else 
		{
			Debug.Log ("OnEditCoinsResponse: " + jsonData);
			UserDetials = JsonUtility.FromJson<UserData> (jsonData);
		}
		server.OnEditCoinsResponse -= OnEditCoinsResponse;
	}
	public void OnAddNewDeviceResponse(string jsonData,bool error)
	{
		if (error) 
		{
			Debug.Log ("Error OnAddNewDeviceResponse: " + jsonData);
		} 
		else 
		{
			Debug.Log ("OnAddNewDeviceResponse: " + jsonData);
			UserDetials = JsonUtility.FromJson<UserData> (jsonData);
		}
		server.OnAddNewDeviceResponse -= OnAddNewDeviceResponse;
	}
	public void OnAddNewUserDevicesResponse(string jsonData,bool error)
	{
		if (error) 
		{
			Debug.Log ("Error OnAddNewUserDevicesResponse: " + jsonData);
		} 
		else 
		{
			Debug.Log ("OnAddNewUserDevicesResponse: " + jsonData);
			UserDetials = JsonUtility.FromJson<UserData> (jsonData);
		}
		server.OnAddNewUserDevicesResponse -= OnAddNewUserDevicesResponse;
	}
}
