// Each test: the server replacement on a free port of 127.0.0.1, the game started through the player's scene
// setup, driven with the player's commands; the game's statics start anew as in a new process.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base for every test class; xUnit makes a new instance for each test, so the constructor and
/// Dispose run around every test.
/// </summary>
public abstract class Game : IDisposable
{
    /// <summary>
    /// Captured once, so Dispose can hand the real console back after each test has redirected it.
    /// </summary>
    static readonly TextWriter console = Console.Out;
    /// <summary>
    /// Without UseProxy = false, this client would also be routed through the DefaultProxy that
    /// StartServer points at the server.
    /// </summary>
    static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false });
    readonly StringWriter output = new StringWriter();
    protected ApiServer server;

    protected Game()
    {
        // TimeZoneInfo caches the local zone, so the cache is dropped after TZ changes; this also
        // undoes a test that set another zone.
        Environment.SetEnvironmentVariable("TZ", "UTC");
        TimeZoneInfo.ClearCachedData();
        // Everything the game prints lands in output, which Output and the asserts read.
        Console.SetOut(output);
        StartServer("United States");
    }

    public void Dispose()
    {
        server.Stop();
        Console.SetOut(console);
    }

    protected void StartServer(string country)
    {
        // This is null on the first call from the constructor; a replaced server is stopped before
        // the next one takes a port.
        server?.Stop();
        server = ApiServer.Start(0, country);
        // Every request the game makes goes through this proxy, so whatever host it names is
        // answered by this server.
        HttpClient.DefaultProxy = new WebProxy(server.Url);
        // A new server starts the game on an empty device, without saved prefs.
        Start(false);
    }

    // The game's statics as a new process holds them, taken before any test ran.
    static readonly (FieldInfo, object)[] initial = typeof(GameObject).Assembly.GetTypes().Concat(typeof(ServerMethods).Assembly.GetTypes())
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

    // The app starts on the device; with keepPrefs, what it saved before is still there.
    protected void Start(bool keepPrefs = true)
    {
        foreach ((FieldInfo field, object value) in initial)
        {
            // PlayerPrefs statics hold the device's storage, so with keepPrefs they survive a
            // restart.
            if (keepPrefs && field.DeclaringType == typeof(PlayerPrefs))
                continue;
            Type type = value?.GetType();
            // Objects of the game's own types and generic collections are built new, because
            // earlier tests may have changed the captured instance; a collection filled by its
            // initializer comes back empty. Strings, value types, null and other objects go back
            // as captured.
            bool fresh = type != null && !(value is string) && !type.IsValueType && (type.Assembly == field.DeclaringType.Assembly || type.Namespace == "System.Collections.Generic");
            // CreateInstance with true needs a parameterless constructor, public or not, and
            // throws without one.
            field.SetValue(null, fresh ? Activator.CreateInstance(type, true) : value);
        }
        ClearOutput();
        // Set after the reset, which would otherwise put the captured value back.
        GlobalValues.ServerUrl = server.Url + "api/";
        Scenes.Register();
        SceneManager.LoadScene("Splash");
        Host.Settle();
    }

    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
            Commands.Run(command);
    }

    protected string Output { get { return output.ToString(); } }

    protected void ClearOutput()
    {
        output.GetStringBuilder().Clear();
    }
    protected string Scene { get { return SceneManager.GetActiveScene().name; } }

    /// <summary>
    /// First throws when no object has a T, so a missing component fails the test at once.
    /// </summary>
    protected static T Find<T>() where T : UnityEngine.Object
    {
        return Host.Objects.SelectMany(go => go.GetComponents<T>()).First();
    }

    /// <summary>
    /// Any non-success status gives null, which tests use to prove that a record is gone.
    /// </summary>
    protected JsonNode Api(string path, string body = null)
    {
        HttpResponseMessage response = body == null ? http.GetAsync(server.Url + "api/" + path).Result : http.PostAsync(server.Url + "api/" + path, new StringContent(body)).Result;
        string text = response.Content.ReadAsStringAsync().Result;
        return response.IsSuccessStatusCode ? JsonNode.Parse(text) : null;
    }

    protected int Register(string email = "ali@example.com", string password = "secret")
    {
        Do("click SplashScene.SignInOrRegister", "click SplashScene.RegisterUserMethod", "set SplashScene.UName Ali",
            "set SplashScene.UEmail " + email, "set SplashScene.UPass " + password, "click SplashScene.OnRegisterCalled");
        return MostUsedMethod.UserID;
    }

    // A user made on the server (e-mail sara@example.com, password pass1) with a coins row.
    protected int AddUser(string country, int coins = 0)
    {
        // The country goes into the JSON unescaped, so it must not hold a quote or backslash.
        JsonNode user = Api("Users/Add", "{\"Name\":\"Sara\",\"Email\":\"sara@example.com\",\"Password\":\"pass1\",\"Country\":\"" + country + "\"}");
        Api("CoinsDetails/Add", "{\"UserID\":" + user["UserID"] + ",\"VideoCoins\":" + coins + ",\"TotalCoins\":" + coins + "}");
        return (int)user["UserID"];
    }

    protected void SignIn(string password, string email = "sara@example.com")
    {
        Do("click SplashScene.SignInOrRegister", "set SplashScene.LoginEmail " + email, "set SplashScene.LoginPass " + password, "click SplashScene.LoginUser");
    }

    // Sets the user's coins on the server, then the app starts again and signs in by itself.
    protected void ServerCoins(int total, int donated = 0)
    {
        // Needs a signed-in user, since the row number comes from the app's own state.
        int sno = MostUsedMethod.CoinsAutoSno;
        // AmountInDollars takes the donated points; referral and other coins are cleared.
        Api("CoinsDetails/Edit/" + sno, "{\"AutoSno\":" + sno + ",\"VideoCoins\":" + total + ",\"ReferralCoins\":0,\"OtherCoins\":0,\"TotalCoins\":" + total + ",\"AmountInDollars\":" + donated + ",\"IsPayAble\":false}");
        Start();
    }

    protected void AddHistory(int coins, bool paid, int donated = 0)
    {
        Api("CoinsHistories/Add", "{\"UserID\":" + MostUsedMethod.UserID + ",\"TotalCoins\":" + coins + ",\"AmountInDollars\":" + donated + ",\"DateTime\":\"2026-11-02T10:00:00\",\"PaymentMethod\":\"PayPal\",\"IsPaid\":" + (paid ? "true" : "false") + "}");
    }

    protected void WatchVideo(int offer = 1)
    {
        // Lets repeated calls start either from the main menu or on the offer screen.
        if (Scene != "SelectOffer")
            Do("click MainMenu.OnVideoOffer");
        Do("click OfferSelection.ShowVideoPanel " + offer, "click OfferSelection.Show_Video_Ads");
    }
}
