// One test for each thing a user does, done from the player.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the app end to end through the Game base. The tests call helpers such as Register,
/// SignIn, AddUser, ServerCoins and WatchVideo, and pass Do string commands such as click, key,
/// wait, set, tap and answer. They then check the scene name, UI objects reached through Host or
/// Find, the log text in Output, and the stored user read back with Api. Coin state is read
/// straight from the UserManager and MostUsedMethod singletons after each player action. Inside a
/// test the order of commands matters, because a later click often needs the panel or scene that an
/// earlier one opened.
/// </summary>
public class JobTests : Game
{
    [Fact]
    public void Start_ShowsStartPanel_ThenSavedLoginSignsInByItself()
    {
        // This is checked before Register, so it reflects the app as launched rather than after
        // sign-in.
        Assert.True(Host.Find("StartPanel").activeSelf);
        // A unique temp path means the file read back below holds only what this test saved.
        string device = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        PlayerPrefs.Load(device);
        int id = Register();
        PlayerPrefs.Save();
        // The saved prefs must not contain the account password in plain text; the anti-cheat test
        // below shows this password with SignIn("secret", ...).
        Assert.DoesNotContain("secret", File.ReadAllText(device));
        File.Delete(device);
        // Start relaunches, and the saved login alone must reach MainMenu as the same user id that
        // Register returned.
        Start();
        Assert.Contains("Login Success", Output);
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(id, UserManager.MyUser.UserID);
        // ServerTime is Unix seconds and may lag the test clock by at most 60; uint.MaxValue only
        // leaves the upper bound open.
        Assert.InRange(MostUsedMethod.Instance.ServerTime, (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, uint.MaxValue);
        // The leading yyyy-MM-dd of ServerTimeBasit must match today's local date.
        Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), MostUsedMethod.Instance.ServerTimeBasit);
        // a login saved in plain text by an earlier version still signs in, and is then kept obscured
        PlayerPrefs.DeleteKey("PasswardOBS");
        // The obscured key is removed first so that Start can only find the plain key. Afterwards
        // the plain key must be gone.
        PlayerPrefs.SetString("Passward", "secret");
        Start();
        Assert.Equal("MainMenu", Scene);
        Assert.False(PlayerPrefs.HasKey("Passward"));
    }

    [Fact]
    public void ContinueWithoutSignIn_LoadsLocationPushIdAndSettings_ThenMainMenu()
    {
        // A guest still gets location, push id and settings from the test server before MainMenu.
        Do("click SplashScene.ContinueWithoutSignIn");
        Assert.Equal("MainMenu", Scene);
        Assert.Equal("United States", UserManager.Instance.userinfo.country_name);
        // The expected push id is the device identifier with an "os-" prefix.
        Assert.Equal("os-" + SystemInfo.deviceUniqueIdentifier, OneSignalController.Instance.PlayerID);
        Assert.Contains("france", UserManager.Instance.Country4);
        // Index 1 is the second announcement in the settings list.
        Assert.Equal("Earn points by watching videos", UserManager.Instance.announcements[1]);
    }

    [Fact]
    public void Register_OnSplash_CreatesUserAndCoinsAndSignsIn()
    {
        int id = Register();
        var user = Api("Users/Get/" + id);
        Assert.Equal("ali@example.com", (string)user["Email"]);
        // Answer1 keeps the device identifier, which the one-account-per-device rule in RuleTests
        // checks against.
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, (string)user["Answer1"]);
        // The user's first coin row must be the one the app cached in CoinsAutoSno, so later coin
        // updates go to that row.
        Assert.Equal(MostUsedMethod.CoinsAutoSno, (int)user["CoinsDetails"][0]["AutoSno"]);
        Assert.Equal("MainMenu", Scene);
        Assert.True(UserManager.Instance.isUserLogedIn());
    }

    [Fact]
    public void SignIn_RefusesWrongPassword_ThenLoadsCoinsAndKeepsPushIdAndCountry()
    {
        // AddUser creates a server-side user in Canada with 700 points; "pass1" is that user's
        // password.
        int id = AddUser("Canada", 700);
        SignIn("wrong");
        // A wrong password shows the server's 401 in a toast and keeps the login panel open.
        Assert.Contains("[toast] Login Failed: Please try again. 401 Unauthorized", Output);
        Assert.True(Host.Find("LoginPanel").activeSelf);
        SignIn("pass1");
        Assert.Equal(700, UserManager.MyCoins.TotalCoins);
        Assert.Equal("MainMenu", Scene);
        var user = Api("Users/Get/" + id);
        // After sign-in the server record holds the current push id in Answer2, and Country
        // becomes the chosen country joined by an underscore to a time zone name.
        Assert.Equal(OneSignalController.Instance.PlayerID, (string)user["Answer2"]);
        Assert.Equal("Canada_Coordinated Universal Time", (string)user["Country"]);
    }

    [Fact]
    public void MainMenu_MemberIdTickerPanelsToastsLinksAndBackKey()
    {
        int id = Register();
        Do("wait 4");
        MainMenu menu = Find<MainMenu>();
        Assert.Equal("Member ID: " + id, menu.useID.text);
        // The ticker reads "n. text" with a 1-based n, so n is parsed from before the first dot;
        // for example n = 2 must be followed by announcements[1].
        int n = int.Parse(menu.noticBoard.text.Split('.')[0]);
        Assert.Equal(n + ". " + UserManager.Instance.announcements[n - 1], menu.noticBoard.text);
        Do("click MainMenu.OpenHelpPanel");
        Assert.True(menu.helpPanel.activeSelf);
        // Escape closes the help panel first. Each later click leaves a toast, a url or an Android
        // call in Output.
        Do("key Escape", "click MainMenu.OnOfferWall", "click MainMenu.RateUs", "click MainMenu.FacebookLike", "click MainMenu.shareUs");
        Assert.False(menu.helpPanel.activeSelf);
        Assert.Contains("[toast] This Feature Will Be Enabled In Next Version...", Output);
        Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.wtc.pro", Output);
        Assert.Contains("[url] fb://group/1000000000000002/", Output);
        // The share action is expected to log a startActivity call rather than a url.
        Assert.Contains("startActivity", Output);
        // With no panel left open, Escape moves the app to the background instead of quitting.
        Do("key Escape");
        Assert.Contains("moveTaskToBack(True)", Output);
    }

    [Fact]
    public void UpdatePoints_UploadsPendingPointsAndClearsThem()
    {
        Register();
        // One rewarded video adds 5 pending points, which exist only on the device until
        // UpdatePendingCoins uploads them.
        WatchVideo();
        Do("key Escape", "key Escape", "click MainMenu.UpdatePendingCoins");
        // After the upload the server total is 5 and the pending total is reset to 0.
        Assert.Equal(5, (int)Api("Users/Get/" + MostUsedMethod.UserID)["CoinsDetails"][0]["TotalCoins"]);
        Assert.Equal(0, UserManager.CoinsPending.TotalCoins);
        Assert.Contains("[toast] Successfully Updated!", Output);
    }

    [Fact]
    public void InviteAndEarn_SharesLinkAndRedeemsCreditsOnEnteringOffers()
    {
        Register();
        // Branch.credits is set directly to stand for earned referral credits. Entering the offers
        // screen, leaving it and entering again redeems them and leaves the counter at 0.
        Do("click MainMenu.InviteAndEarn", "click MainMenu.InviteAndEarnButton", "set Branch.credits 40", "click MainMenu.OnVideoOffer", "key Escape", "click MainMenu.OnVideoOffer");
        Assert.Contains("Branch.shareLink: https://wtc.app.link/watchtocash?feature=invite&channel=Twitter", Output);
        Assert.Contains("[branch] redeemed 40 coins", Output);
        Assert.Equal(0, Branch.credits);
    }

    [Fact]
    public void OffersScreen_ShowsEarnings_AndRefreshesOnceInTenMinutes()
    {
        int id = Register();
        // The server gets 2500 points, and the Sum call adds 500 behind the app's back, so the
        // screen shows 3000 only after a real refresh.
        ServerCoins(2500);
        Api("CoinsDetails/Sum/" + MostUsedMethod.CoinsAutoSno, "{\"TotalCoins\":500}");
        // A refresh 60 seconds after entering is refused. After 540 more seconds, 600 in all, it
        // fetches again.
        Do("click MainMenu.OnVideoOffer", "wait 60", "click OfferSelection.RefreshCoinsData");
        Assert.Contains("[toast] Already Fetched Data!", Output);
        Do("wait 540", "click OfferSelection.RefreshCoinsData", "click OfferSelection.ShowEarnings");
        OfferSelection offers = Find<OfferSelection>();
        Assert.Equal("3000", offers.coinTotal.text);
        // 3000 points show as 3 dollars, so 1000 points make one dollar.
        Assert.Equal(3, float.Parse(offers.usdTotal.text), 3);
        Assert.Equal("Member ID : " + id, offers.MemberIds[0].text);
        Assert.True(offers.installOfferButton.activeSelf);
        // Answering YES to the group popup opens the group link.
        Do("click OfferSelection.ShowPopupAboutGroup", "answer YES");
        Assert.Contains("[url] fb://group/1000000000000002/", Output);
    }

    [Fact]
    public void WatchVideo_EarnsPointsByCountryAndNetwork_AndSavesCountsWithUser()
    {
        Register();
        WatchVideo();
        // Changing the source network changes the reward: the default source pays 5 and admob pays
        // 3 here.
        Do("set AndroidAdsScript.source admob");
        WatchVideo();
        Assert.Equal(5 + 3, UserManager.CoinsPending.VideoCoins);
        Assert.Contains("[toast] Congrats! You have successfully earned 5 Coins.", Output);
        // Question1 keeps one ",network_stamp_count" entry per network used, here a count of 1
        // each with a zero stamp.
        Assert.Equal(",adcolony_0_1,admob_0_1", (string)Api("Users/Get/" + MostUsedMethod.UserID)["Question1"]);
        Do("set AndroidAdsScript.videoShows false");
        WatchVideo();
        // With no video available nothing is paid, and a toast suggests other offers.
        Assert.Contains("[toast] Sorry! no video available right now! plz try other offers!", Output);
        Do("set AndroidAdsScript.videoShows true");
        WatchVideo();
        // MyExpectedCoins counts only paid videos, so the failed attempt adds nothing: 5 + 3 + 3.
        Assert.Equal(5 + 3 + 3, UserManager.MyExpectedCoins.VideoCoins);
    }

    [Fact]
    public void ClickAndEarn_GivesOnePointPerClickedAd_ThenWaits()
    {
        Register();
        // With 1500 points on the server the click-and-earn button is expected to show.
        ServerCoins(1500);
        Do("click MainMenu.OnVideoOffer");
        Assert.True(Find<OfferSelection>().clickAndEarnButton.activeSelf);
        // One clicked ad pays one pending point and sets LastAdTime within 5 seconds of
        // ServerTime. The button then hides.
        Do("click OfferSelection.ShowVideoPanel 10", "click OfferSelection.Show_Video_Ads");
        Assert.Equal(1, UserManager.CoinsPending.TotalCoins);
        Assert.InRange(MostUsedMethod.Instance.ServerTime - MostUsedMethod.Instance.LastAdTime, 0, 5);
        Assert.False(Find<OfferSelection>().clickAndEarnButton.activeSelf);
    }

    [Fact]
    public void Payout_MailsInvoiceAddsHistoryClearsCoins_AndNotifiesOnReturn()
    {
        Register();
        ServerCoins(6000);
        // 6000 points pass the payout threshold. EmailUs opens a mailto invoice with a URL-encoded
        // body, as the %20 and %3A in the checked text show.
        Do("click MainMenu.OnVideoOffer", "click OfferSelection.ShowPayment", "set SendMail.PaypalAddress ali@paypal.example", "click SendMail.EmailUs");
        Assert.Contains("[url] mailto:payouts@rewards.example?subject=WTCINVOICE&body=", Output);
        Assert.Contains("Payment%20Method%20%3A%20PayPal", Output);
        var user = Api("Users/Get/" + MostUsedMethod.UserID);
        // The whole balance moves into a new history row together with the payout address, and the
        // coin row total drops to 0.
        Assert.Equal(6000, (int)user["CoinsHistories"][0]["TotalCoins"]);
        Assert.Equal("ali@paypal.example", (string)user["CoinsHistories"][0]["PaypalEmail"]);
        Assert.Equal(0, (int)user["CoinsDetails"][0]["TotalCoins"]);
        // The payment notice shows when the app resumes from pause.
        Do("pause", "resume");
        Assert.Contains("[toast] You will receive your payment after verification in 72 hours.", Output);
    }

    [Fact]
    public void Donate_AfterConfirming_MovesPointsToDonationsOnServer()
    {
        Register();
        ServerCoins(1200);
        // Donating 1000 of 1200 points leaves 200 and records 1000 in AmountInDollars. The panel
        // shows 1, which is 1000 points at 1000 points per dollar.
        Do("click MainMenu.OnVideoOffer", "click OfferSelection.ShowDonations", "click DonationPanel.MakeDonations 1000", "answer YES");
        var coins = Api("Users/Get/" + MostUsedMethod.UserID)["CoinsDetails"][0];
        Assert.Equal(200, (int)coins["TotalCoins"]);
        Assert.Equal(1000, (int)coins["AmountInDollars"]);
        Assert.Contains("[toast] Success!\nYou have successfully donated.", Output);
        Assert.Equal("1", Find<DonationPanel>().donatedamount.text);
    }

    [Fact]
    public void History_ShowsUnpaidInvoicesEarningsAndLifetimeSums()
    {
        int id = Register();
        // One unpaid invoice of 6000 points with 500 donated, and one paid invoice of 12000; Start
        // reloads so that the panel reads both.
        AddHistory(6000, false, 500);
        AddHistory(12000, true);
        Start();
        Do("click MainMenu.OnVideoOffer", "click OfferSelection.ShowHistory");
        HistoryPanel history = Find<HistoryPanel>();
        Assert.Equal(id.ToString(), history.userID.text);
        Assert.Equal("1", history.unPaidInvoices.text);
        // Unpaid earning is 6000 plus the 500 donated, giving 6.5. Total earning adds both
        // invoices' points, 6000 + 12000, giving 18. Total donation is 500, giving 0.5.
        Assert.Equal(6.5, float.Parse(history.unPaidEarning.text), 3);
        Assert.Equal(18, float.Parse(history.totalEarning.text), 3);
        Assert.Equal(0.5, float.Parse(history.totalDonation.text), 3);
        Assert.Equal("2026-11-02", history.LastInvoiceSend.text);
    }

    [Fact]
    public void DailyWheel_ActivatesSpinsStopsPaysPrize_ThenLocksUntilTomorrow()
    {
        Register();
        // The wheel spins 3 seconds before being stopped, and the 12 second wait covers its stop
        // before Claim.
        Do("click DailyWheelManager.Open", "wait 3", "click DailyWheelManager.StopTheWheel", "wait 12", "click DailyWheelManager.Claim");
        int prize = UserManager.CoinsPending.OtherCoins;
        // The prize goes into OtherCoins and must be one of the five wheel values.
        Assert.Contains(prize, new[] { 5, 10, 15, 20, 50 });
        Assert.Contains("[toast] Congrats! Daily Reward Earned " + prize + " Points!", Output);
        string next = (string)Api("Users/Get/" + MostUsedMethod.UserID)["Question2"];
        // Question2 keeps the next allowed spin as local "HH:mm:ss dd/MM/yyyy", and its date must
        // be tomorrow.
        Assert.Equal(DateTime.Now.AddDays(1).Date, DateTime.ParseExact(next, "HH:mm:ss dd/MM/yyyy", CultureInfo.InvariantCulture).Date);
        Do("click DailyWheelManager.Open");
        DailyWheelManager wheel = Find<DailyWheelManager>();
        // Opening the wheel again the same day shows only the unavailable view.
        Assert.True(wheel.dailyWheelUnavailable.activeSelf);
        Assert.False(wheel.dailyWheelAvailable.activeSelf);
    }

    [Fact]
    public void BalloonGame_TapOffersVideoForPoints_PlainBalloonsBringInterstitial_MissedOnesEndIt()
    {
        Register();
        // Type 1 with value 4 makes the next balloon a video balloon worth 4 points, and tapping
        // it asks before the video plays.
        Do("scene Balloon", "wait 1", "set Balloon.type 1", "set Balloon.value 4", "tap Balloon(Clone)");
        Assert.Contains("[dialog] Watch Video?: Do you want to watch video to get 4 points?", Output);
        Do("answer YES", "trigger BalloonManager", "wait 1");
        Assert.Equal(4, UserManager.CoinsPending.VideoCoins);
        ClearOutput();
        // Type 0 with balloonsBeforeAd 1 makes a plain balloon due an interstitial. The balloon is
        // popped once through OnMouseDown and once by tap.
        Do("set Balloon.type 0", "set BalloonManager.balloonsBeforeAd 1");
        Host.Find("Balloon(Clone)").SendMessage("OnMouseDown");
        Do("tap Balloon(Clone)");
        Assert.Single(Find<BalloonManager>().PooledObjects);
        Assert.Contains("[ad] interstitial", Output);
        // Time.timeScale back at 1 shows the game was not left paused after the ad.
        Assert.Equal(1, Time.timeScale);
        // Setting count to 1 and colliding a balloon with TopEnd lets one balloon escape, and the
        // missed balloon ends the game at MainMenu.
        Do("trigger BalloonManager", "wait 1", "set BalloonManager.count 1", "collide Balloon(Clone) TopEnd", "trigger BalloonManager");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void HouseBanner_DownloadsListShowsImageAndOpensLink()
    {
        Do("click SplashScene.ContinueWithoutSignIn", "wait 3");
        // The banner list holds two entries, and the shown sprite's texture holds the 68 bytes
        // served for it.
        Assert.Equal(2, DownloadBannerAdData.Instance.BannerDataList.Count);
        Image img = Find<BannerAdControllerDalrera>().img;
        Assert.True(img.gameObject.activeSelf);
        Assert.Equal(68, img.sprite.texture.data.Length);
        Do("click BannerAdControllerDalrera.AdClicked");
        // Only the store link prefix is checked, so the check holds whichever banner is shown.
        Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.wtc.", Output);
    }

    [Fact]
    public void LanguagePanel_TicksCurrentLanguageOnly()
    {
        Do("click SplashScene.ContinueWithoutSignIn", "set I2.Loc.LocalizationManager.CurrentLanguage Hindi", "click MainMenu.ShowLanguagePanel");
        Text[] ticks = Host.Objects.Where(go => go.name == "Tick").Select(go => go.GetComponent<Text>()).ToArray();
        // With Hindi current, only the third of the four Tick texts, in Host.Objects order, is
        // enabled.
        Assert.Equal(new[] { false, false, true, false }, ticks.Select(t => t.enabled));
    }

    [Fact]
    public void AdminPanel_MakesTheNineServerCalls()
    {
        // ButtonAction takes an index from 0 to 8. Each step feeds ids to the next: the user id
        // from action 0 goes into action 1, and the AutoSno from action 1 goes into action 2.
        Do("scene AdminPanel", "set AdminPanel.UserToRegister {\"Name\":\"Tester\",\"Email\":\"tester@rewards.example\",\"Password\":\"PASSWORD_PLACEHOLDER\"}", "click AdminPanel.ButtonAction 0");
        AdminPanel admin = Find<AdminPanel>();
        int id = admin.UserDetials.UserID;
        Do("set AdminPanel.CoinDetail {\"UserID\":" + id + ",\"TotalCoins\":100}", "click AdminPanel.ButtonAction 1");
        int sno = admin.UserDetials.CoinsDetails[0].AutoSno;
        Do("set AdminPanel.CoinDetail {\"AutoSno\":" + sno + ",\"UserID\":" + id + ",\"TotalCoins\":300}", "click AdminPanel.ButtonAction 2", "click AdminPanel.ButtonAction 3");
        // After action 3 the history row holds 300, the total written by action 2.
        Assert.Equal(300, admin.UserDetials.CoinsHistories[0].TotalCoins);
        Do("set AdminPanel.UserID " + id, "click AdminPanel.ButtonAction 5", "click AdminPanel.ButtonAction 4");
        // Actions 5 and 4 leave the user with no coin rows.
        Assert.Empty(admin.UserDetials.CoinsDetails);
        Do("set AdminPanel.device {\"DeviceNo\":\"phone-1\",\"OS\":\"Android\"}", "click AdminPanel.ButtonAction 6",
            "set AdminPanel.userdevice {\"UserID\":" + id + ",\"DeviceID\":1}", "click AdminPanel.ButtonAction 7", "click AdminPanel.ButtonAction 8");
        Assert.Contains("OnGetUserDetails: {\"UserID\":" + id, Output);
        Assert.Contains("OnAddNewDeviceResponse: {\"DeviceID\":1,\"DeviceNo\":\"phone-1\"", Output);
        Assert.Contains("OnAddNewUserDevicesResponse: {\"AutoSno\":1", Output);
        Assert.Equal("tester@rewards.example", admin.UserDetials.Email);
        // Exactly two user-detail responses are logged across the nine actions; Split returns one
        // more piece than there are matches.
        Assert.Equal(2, Output.Split("OnGetUserDetails: ").Length - 1);
    }

    [Fact]
    public void AntiCheat_AlteredSavedCoinsLockAccountSignOutAndQuit()
    {
        int id = Register();
        // A TotalCoins value that the app did not save itself is what Start must detect.
        PlayerPrefs.SetString("TotalCoins", "OTk5OTk5:0000");
        Start();
        // On detection the server password gains a "_trytohack" suffix, the local user id becomes
        // -1, and the app quits with a toast.
        Assert.Equal("secret_trytohack", (string)Api("Users/Get/" + id)["Password"]);
        Assert.Equal(-1, MostUsedMethod.UserID);
        Assert.Contains("[toast] You have been terminated (finger)", Output);
        Assert.True(Host.quit);
        // Signing in with the old password now fails, so the lock holds on the server.
        Start();
        SignIn("secret", "ali@example.com");
        Assert.Contains("[toast] Login Failed: Please try again. 401 Unauthorized", Output);
    }

    [Fact]
    public void OtherServerCalls_DeleteUserAndGetDeviceReachServer()
    {
        int id = Register();
        // The device is added straight through Api so that GetDevice has an id to fetch.
        // DeleteExistingUser takes an empty JSON body and the user id.
        int device = (int)Api("Devices/Add", "{\"DeviceNo\":\"phone-9\",\"OS\":\"Android\"}")["DeviceID"];
        Do("click ServerMethods.GetDevice " + device, "click ServerMethods.DeleteExistingUser {} " + id);
        Assert.Contains("User: {\"DeviceNo\":\"phone-9\"", Output);
        Assert.Null(Api("Users/Get/" + id));
    }
}
