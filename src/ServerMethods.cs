/*
 * Sends HTTP requests from a persistent Unity component and reports each outcome through a C#
 * event that carries the reply text and an error flag. Start keeps the GameObject across scene
 * loads and publishes the instance in the static server field; callers subscribe to the matching
 * event, then run a method with StartCoroutine. Methods that send a JSON body encode it as UTF-8
 * and add an X-HTTP-Method-Override header naming the verb. A reply counts as failed when WWW
 * reports an error or, in most methods, when IsValidJson rejects the text; with no subscriber the
 * outcome is dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public class ServerMethods : MonoBehaviour
{
    /// <summary>
    /// Set by Start to the last instance that started, and null before any Start has run, so it is
    /// still null during other components' Awake in the same scene.
    /// </summary>
    public static ServerMethods server;

    /// <summary>
    /// data holds the reply body, the WWW error message, or, for the time requests, the literal
    /// "Error"; error is true in each failure case, so handlers must check it before parsing data.
    /// </summary>
    public delegate void ServerResponse(string data, bool error);

    /// <summary>
    /// Each request method raises at most its own event, except that GetUserData and LoginUser both
    /// raise OnGetUserDetailsResponse, so a handler cannot tell which call produced a reply.
    /// Handlers run inside the coroutine on Unity's main thread, after the request finishes.
    /// </summary>
    public event ServerResponse OnGetUserDetailsResponse,
        OnEditCoinsResponse,
        OnAddCoinsResponse,
        OnAddCoinsHistoryResponse,
        OnDeleteCoinsDataResponse,
        OnRegisterUserResponse,
        OnEditUserResponse,
        OnDeleteUserResponse,
        OnAddNewDeviceResponse,
        OnAddNewUserDevicesResponse,
        OnUpdatePendingCoinsResponse,
        onTimeFromServer,
        onTimeFromServerBasit,
        OnGetUserLocation,
        GetUserID2Response,
        GetUserDeviceResponse;

    /// <summary>
    /// Fetches the server time from the configured server's Users/datetime route and reports it on
    /// onTimeFromServerBasit. Unlike the user and coin methods, the body is not passed through
    /// IsValidJson, so any reply without a WWW error is reported as success.
    /// </summary>
    public IEnumerator GetServerTimeBasit()
    {
        string url = GlobalValues.ServerUrl + "Users/datetime";

        WWW www = new WWW(url);
        // Yielding the WWW suspends the coroutine until the transfer ends, successfully or not;
        // only then are error and text read.
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Error Submitting Data " + www.error);

            // The one-second wait before reporting failure uses scaled time, so with
            // Time.timeScale at zero the failure event is never raised.
            yield return new WaitForSeconds(1f);

            if (onTimeFromServerBasit != null)
            {
                // Handlers get the literal "Error" here instead of the WWW error message that the
                // other methods forward.
                onTimeFromServerBasit("Error", true);
            }
        }
        else
        {
            string serverData = www.text;
            Debug.Log("TimeIs " + www.error);

            if (onTimeFromServerBasit != null)
            {
                onTimeFromServerBasit(serverData, false);
            }
        }
    }

    /// <summary>
    /// Same flow as GetServerTimeBasit, but against a fixed absolute URL that does not use
    /// GlobalValues.ServerUrl, reporting on onTimeFromServer.
    /// </summary>
    public IEnumerator GetServerTime()
    {
        string url = "http://timeserver.example/coloringApps/getCurrentTimeInSeconds.php";

        WWW www = new WWW(url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Error Submitting Data " + www.error);

            yield return new WaitForSeconds(1f);

            if (onTimeFromServer != null)
            {
                onTimeFromServer("Error", true);
            }
        }
        else
        {
            string serverData = www.text;
            Debug.Log("TimeIs " + www.error);

            if (onTimeFromServer != null)
            {
                onTimeFromServer(serverData, false);
            }
        }
    }

    void Start()
    {
        // DontDestroyOnLoad acts on the whole GameObject, so this component and any coroutines it
        // is running survive scene changes; a copy placed in a scene that loads again would add
        // another instance and take over server.
        DontDestroyOnLoad(this.gameObject);
        server = this;
    }

    /// <summary>
    /// Looks up a user by numeric ID or, when userID is left at -1, by email, and reports on
    /// OnGetUserDetailsResponse.
    /// </summary>
    public IEnumerator GetUserData(int userID = -1, string userEmail = "")
    {
        string strToAppend = userID != -1 ? userID + string.Empty : WWW.EscapeURL(userEmail) + "/";
        string Url = GlobalValues.ServerUrl + "Users/Get/" + strToAppend;

        WWW www = new WWW(Url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (OnGetUserDetailsResponse != null)
            {
                OnGetUserDetailsResponse(www.error, true);
            }
        }
        else
        {
            string serverData = www.text;

            // A reply that arrives without a WWW error but fails the bracket check is still
            // reported as an error, with the raw body as data; every method that calls IsValidJson
            // follows this rule.
            if (!IsValidJson(serverData))
            {
                if (OnGetUserDetailsResponse != null)
                {
                    OnGetUserDetailsResponse(serverData, true);
                }
            }
            else
            {
                if (OnGetUserDetailsResponse != null)
                {
                    OnGetUserDetailsResponse(serverData, false);
                }
            }
        }
    }

    /// <summary>
    /// Queries the same Users/Get/ route as GetUserData, appending deviceID without URL escaping,
    /// and reports on GetUserDeviceResponse; both outcomes are also written to the console.
    /// </summary>
    public IEnumerator GetDeviceUser(string deviceID)
    {
        string Url = GlobalValues.ServerUrl + "Users/Get/" + deviceID;

        WWW www = new WWW(Url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("ErrorGetDeviceUser: " + www.error);
            if (GetUserDeviceResponse != null)
            {
                GetUserDeviceResponse(www.error, true);
            }
        }
        else
        {
            string serverData = www.text;
            Debug.Log("GetDeviceUser: " + www.text);

            if (!IsValidJson(serverData))
            {
                if (GetUserDeviceResponse != null)
                {
                    GetUserDeviceResponse(serverData, true);
                }
            }
            else
            {
                if (GetUserDeviceResponse != null)
                {
                    GetUserDeviceResponse(serverData, false);
                }
            }
        }
    }

    /// <summary>
    /// Sends the email and password as request headers rather than in a body, with an override
    /// header naming PUT, and reports on OnGetUserDetailsResponse just as GetUserData does.
    /// </summary>
    public IEnumerator LoginUser(string Email, string pass)
    {
        string Url = GlobalValues.ServerUrl + "Login";

        // Dictionary.Add throws on a repeated key, so each header name may appear only once.
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("X-HTTP-Method-Override", "PUT");
        headers.Add("username", Email);
        headers.Add("password", pass);

        // postData is null here, so the only request data the server receives are these headers.
        WWW www = new WWW(Url, null, headers);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (OnGetUserDetailsResponse != null)
            {
                OnGetUserDetailsResponse(www.error, true);
            }
        }
        else
        {
            string serverData = www.text;

            if (!IsValidJson(serverData))
            {
                if (OnGetUserDetailsResponse != null)
                {
                    OnGetUserDetailsResponse(serverData, true);
                }
            }
            else
            {
                if (OnGetUserDetailsResponse != null)
                {
                    OnGetUserDetailsResponse(serverData, false);
                }
            }
        }
    }

    /// <summary>
    /// Posts a JSON user record to Users/Add and reports on OnRegisterUserResponse; the write
    /// methods below share this shape and differ mainly in route, path suffix, logging and event.
    /// </summary>
    public IEnumerator RegisterNewUser(string jsonData)
    {
        // Waits about 0.01 s of scaled time before building the request, so the request never
        // starts in the frame that called StartCoroutine, and it stalls while Time.timeScale is
        // zero.
        yield return new WaitForSeconds(0.01f);
        string putDataUrl = GlobalValues.ServerUrl + "Users/Add";

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("X-HTTP-Method-Override", "POST");

        // jsonData is sent as given; a null string makes GetBytes throw, which ends the coroutine
        // without raising any event.
        byte[] body = Encoding.UTF8.GetBytes(jsonData);

        // A non-null body makes WWW send a POST; the override header carries the verb the server
        // should apply.
        WWW www = new WWW(putDataUrl, body, headers);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (OnRegisterUserResponse != null)
            {
                OnRegisterUserResponse(www.error, true);
            }
        }
        else
        {
            string serverData = www.text;

            if (!IsValidJson(serverData))
            {
                if (OnRegisterUserResponse != null)
                {
                    OnRegisterUserResponse(serverData, true);
                }
            }
            else
            {
                if (OnRegisterUserResponse != null)
                {
                    OnRegisterUserResponse(serverData, false);
                }
            }
        }
    }

    /// <summary>
    /// Removes a user by appending userID to Users/Delete/ and still sends jsonData as the body;
    /// reports on OnDeleteUserResponse.
    /// </summary>
    public IEnumerator DeleteExistingUser(string jsonData, string userID)
    {
        yield return new WaitForSeconds(0.01f);
        string putDataUrl = GlobalValues.ServerUrl + "Users/Delete/" + userID;

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("X-HTTP-Method-Override", "POST");

        byte[] body = Encoding.UTF8.GetBytes(jsonData);

        WWW www = new WWW(putDataUrl, body, headers);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (OnDeleteUserResponse != null)
            {
                OnDeleteUserResponse(www.error, true);
            }
        }
        else
        {
            string serverData = www.text;

            if (!IsValidJson(serverData))
            {
                if (OnDeleteUserResponse != null)
                {
                    OnDeleteUserResponse(serverData, true);
                }
            }
            else
            {
                if (OnDeleteUserResponse != null)
                {
                    OnDeleteUserResponse(serverData, false);
                }
            }
        }
    }

    /// <summary>
    /// Same as DeleteExistingUser but against Users/Edit/, with the result going to
    /// OnEditUserResponse.
    /// </summary>
    public IEnumerator EditUser(string jsonData, string userID)
    {
        yield return new WaitForSeconds(0.01f);
        string putDataUrl = GlobalValues.ServerUrl + "Users/Edit/" + userID;

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("X-HTTP-Method-Override", "POST");

        byte[] body = Encoding.UTF8.GetBytes(jsonData);

        WWW www = new WWW(putDataUrl, body, headers);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (OnEditUserResponse != null)
            {
                OnEditUserResponse(www.error, true);
            }
        }
        else
        {
            string serverData = www.text;

            if (!IsValidJson(serverData))
            {
                if (OnEditUserResponse != null)
                {
                    OnEditUserResponse(serverData, true);
                }
            }
            else
            {
                if (OnEditUserResponse != null)
                {
                    OnEditUserResponse(serverData, false);
                }
            }
        }
    }

    /// <summary>
    /// Posts jsonData to CoinsDetails/Add; the outcome goes to OnAddCoinsResponse.
    /// </summary>
    public IEnumerator AddNewCoins(string jsonData)
    {
        yield return new WaitForSeconds(0.01f);
        string putDataUrl = GlobalValues.ServerUrl + "CoinsDetails/Add";

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("X-HTTP-Method-Override", "POST");

        byte[] body = Encoding.UTF8.GetBytes(jsonData);

        WWW www = new WWW(putDataUrl, body, headers);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (OnAddCoinsResponse != null)
            {
                OnAddCoinsResponse(www.error, true);
            }
        }
        else
        {
            string serverData = www.text;

            if (!IsValidJson(serverData))
            {
                if (OnAddCoinsResponse != null)
                {
                    OnAddCoinsResponse(serverData, true);
                }
            }
            else
            {
                if (OnAddCoinsResponse != null)
                {
                    OnAddCoinsResponse(serverData, false);
                }
            }
        }
    }

    /// <summary>
    /// Posts jsonData to CoinsHistories/Add and reports on OnAddCoinsHistoryResponse.
    /// </summary>
    public IEnumerator AddCoinsHistory(string jsonData)
    {
        yield return new WaitForSeconds(0.01f);
        string putDataUrl = GlobalValues.ServerUrl + "CoinsHistories/Add";

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("X-HTTP-Method-Override", "POST");

        byte[] body = Encoding.UTF8.GetBytes(jsonData);

        WWW www = new WWW(putDataUrl, body, headers);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (OnAddCoinsHistoryResponse != null)
            {
                OnAddCoinsHistoryResponse(www.error, true);
            }
        }
        else
        {
            string serverData = www.text;

            if (!IsValidJson(serverData))
            {
                if (OnAddCoinsHistoryResponse != null)
                {
                    OnAddCoinsHistoryResponse(serverData, true);
                }
            }
            else
            {
                if (OnAddCoinsHistoryResponse != null)
                {
                    OnAddCoinsHistoryResponse(serverData, false);
                }
            }
        }
    }

    /// <summary>
    /// Posts jsonData to CoinsDetails/Edit/ followed by coinsId, logging the full URL first, and
    /// reports on OnEditCoinsResponse.
    /// </summary>
    public IEnumerator EditUserCoins(string jsonData, string coinsId)
    {
        yield return new WaitForSeconds(0.01f);
        string putDataUrl = GlobalValues.ServerUrl + "CoinsDetails/Edit/" + coinsId;
        Debug.Log(putDataUrl);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("X-HTTP-Method-Override", "POST");

        byte[] body = Encoding.UTF8.GetBytes(jsonData);

        WWW www = new WWW(putDataUrl, body, headers);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (OnEditCoinsResponse != null)
            {
                OnEditCoinsResponse(www.error, true);
            }
        }
        else
        {
            string serverData = www.text;

            if (!IsValidJson(serverData))
            {
                if (OnEditCoinsResponse != null)
                {
                    OnEditCoinsResponse(serverData, true);
                }
            }
            else
            {
                if (OnEditCoinsResponse != null)
                {
                    OnEditCoinsResponse(serverData, false);
                }
            }
        }
    }

    /// <summary>
    /// Targets CoinsDetails/Sum/ plus coinsId instead of the Edit route, logs the URL, any WWW
    /// error and the reply, and reports on OnUpdatePendingCoinsResponse.
    /// </summary>
    public IEnumerator UpdatePendingCoins(string jsonData, string coinsId)
    {
        yield return new WaitForSeconds(0.01f);
        string putDataUrl = GlobalValues.ServerUrl + "CoinsDetails/Sum/" + coinsId;
        Debug.Log(putDataUrl);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("X-HTTP-Method-Override", "POST");

        byte[] body = Encoding.UTF8.GetBytes(jsonData);

        WWW www = new WWW(putDataUrl, body, headers);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Error Submitting Data " + www.error);

            if (OnUpdatePendingCoinsResponse != null)
            {
                OnUpdatePendingCoinsResponse(www.error, true);
            }
        }
        else
        {
            string serverData = www.text;
            Debug.Log("serverData " + serverData);
            if (!IsValidJson(serverData))
            {
                if (OnUpdatePendingCoinsResponse != null)
                {
                    OnUpdatePendingCoinsResponse(serverData, true);
                }
            }
            else
            {
                if (OnUpdatePendingCoinsResponse != null)
                {
                    OnUpdatePendingCoinsResponse(serverData, false);
                }
            }
        }
    }

    /// <summary>
    /// Posts to CoinsDetails/Delete/ plus coinsID with jsonData as the body, logs the URL, and
    /// reports on OnDeleteCoinsDataResponse.
    /// </summary>
    public IEnumerator DeleteCoinsData(string jsonData, string coinsID)
    {
        yield return new WaitForSeconds(0.01f);
        string putDataUrl = GlobalValues.ServerUrl + "CoinsDetails/Delete/" + coinsID;
        Debug.Log(putDataUrl);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("X-HTTP-Method-Override", "POST");

        byte[] body = Encoding.UTF8.GetBytes(jsonData);

        WWW www = new WWW(putDataUrl, body, headers);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (OnDeleteCoinsDataResponse != null)
            {
                OnDeleteCoinsDataResponse(www.error, true);
            }
        }
        else
        {
            string serverData = www.text;

            if (!IsValidJson(serverData))
            {
                if (OnDeleteCoinsDataResponse != null)
                {
                    OnDeleteCoinsDataResponse(serverData, true);
                }
            }
            else
            {
                if (OnDeleteCoinsDataResponse != null)
                {
                    OnDeleteCoinsDataResponse(serverData, false);
                }
            }
        }
    }

    /// <summary>
    /// Posts jsonData to Devices/Add and reports on OnAddNewDeviceResponse.
    /// </summary>
    public IEnumerator AddNewDevice(string jsonData)
    {
        yield return new WaitForSeconds(0.01f);
        string putDataUrl = GlobalValues.ServerUrl + "Devices/Add";

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("X-HTTP-Method-Override", "POST");

        byte[] body = Encoding.UTF8.GetBytes(jsonData);

        WWW www = new WWW(putDataUrl, body, headers);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (OnAddNewDeviceResponse != null)
            {
                OnAddNewDeviceResponse(www.error, true);
            }
        }
        else
        {
            string serverData = www.text;

            if (!IsValidJson(serverData))
            {
                if (OnAddNewDeviceResponse != null)
                {
                    OnAddNewDeviceResponse(serverData, true);
                }
            }
            else
            {
                if (OnAddNewDeviceResponse != null)
                {
                    OnAddNewDeviceResponse(serverData, false);
                }
            }
        }
    }

    /// <summary>
    /// Posts jsonData to UserDevices/Add; the event raised is the plural
    /// OnAddNewUserDevicesResponse.
    /// </summary>
    public IEnumerator AddNewUserDevice(string jsonData)
    {
        yield return new WaitForSeconds(0.01f);
        string putDataUrl = GlobalValues.ServerUrl + "UserDevices/Add";

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("X-HTTP-Method-Override", "POST");

        byte[] body = Encoding.UTF8.GetBytes(jsonData);

        WWW www = new WWW(putDataUrl, body, headers);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (OnAddNewUserDevicesResponse != null)
            {
                OnAddNewUserDevicesResponse(www.error, true);
            }
        }
        else
        {
            string serverData = www.text;

            if (!IsValidJson(serverData))
            {
                if (OnAddNewUserDevicesResponse != null)
                {
                    OnAddNewUserDevicesResponse(serverData, true);
                }
            }
            else
            {
                if (OnAddNewUserDevicesResponse != null)
                {
                    OnAddNewUserDevicesResponse(serverData, false);
                }
            }
        }
    }

    public IEnumerator GetDevice(int DeviceID)
    {
        string Url = GlobalValues.ServerUrl + "Devices/Get/" + DeviceID;

        WWW www = new WWW(Url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("ErrorGettingUser: " + www.error);
        }
        else
        {
            string serverData = www.text;
            Debug.Log("User: " + www.text);
        }
    }

    /// <summary>
    /// Checks only that the trimmed text starts with { and ends with }, or starts with [ and ends
    /// with ]; it does not parse. So "[]" and "{x}" pass, while "null", a bare number or an HTML
    /// error page fail.
    /// </summary>
    bool IsValidJson(string strInput)
    {
        // Trimming lets replies padded with whitespace or a trailing newline pass; a null argument
        // would throw here.
        strInput = strInput.Trim();
        if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || //For object
            (strInput.StartsWith("[") && strInput.EndsWith("]"))) //For array
        {
            return true;
        }
        return false;
    }

    #region GetIPAddressLocation
    /// <summary>
    /// Requests JSON from a fixed external address rather than GlobalValues.ServerUrl and reports
    /// on OnGetUserLocation, with the same error rules as the user lookups.
    /// </summary>
    public IEnumerator GetUserInfo()
    {
        string Url = @"http://freegeoip.net/json/";

        WWW www = new WWW(Url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (OnGetUserLocation != null)
            {
                OnGetUserLocation(www.error, true);
            }
        }
        else
        {
            string serverData = www.text;

            if (!IsValidJson(serverData))
            {
                if (OnGetUserLocation != null)
                {
                    OnGetUserLocation(serverData, true);
                }
            }
            else
            {
                if (OnGetUserLocation != null)
                {
                    OnGetUserLocation(serverData, false);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Fetches one fixed Users/Get/ path with no parameters and reports on GetUserID2Response under
    /// the usual bracket check.
    /// </summary>
    public IEnumerator GetUserID2Data()
    {
        string Url = GlobalValues.ServerUrl + "Users/Get/34";

        WWW www = new WWW(Url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (GetUserID2Response != null)
            {
                GetUserID2Response(www.error, true);
            }
        }
        else
        {
            string serverData = www.text;

            if (!IsValidJson(serverData))
            {
                if (GetUserID2Response != null)
                {
                    GetUserID2Response(serverData, true);
                }
            }
            else
            {
                if (GetUserID2Response != null)
                {
                    GetUserID2Response(serverData, false);
                }
            }
        }
    }
}
