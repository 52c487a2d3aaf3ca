// The rules, branches and error paths that those tests rest on.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Pins down the rules behind the user flows: point values per country and ad network, guest
/// limits, milestone events, retry of refused uploads, payout and donation thresholds, wheel
/// timing, balloon recovery, version checks and form validation. Theories feed each rule its
/// boundary cases, usually one value either side of a limit. Server data is set up through Api,
/// AddUser, AddHistory or ServerCoins before the app is driven with Do. Results are read from
/// UserManager, MostUsedMethod, Find and Output. ServerTotal lets a test compare the stored balance
/// with the pending one.
/// </summary>
public class RuleTests : Game
{
    /// <summary>
    /// Reads the first coin row of MostUsedMethod.UserID, so it needs a signed-in user who has a
    /// coin row.
    /// </summary>
    int ServerTotal()
    {
        return (int)Api("Users/Get/" + MostUsedMethod.UserID)["CoinsDetails"][0]["TotalCoins"];
    }

    [Theory]
    [InlineData("United States", 5)]
    [InlineData("France", 4)]
    [InlineData("Saudi Arabia", 3)]
    [InlineData("Brazil", 2)]
    public void VideoPoints_FollowTheSettingsCountryLists(string country, int points)
    {
        StartServer(country);
        // Coin row 1 is rewritten before the guest enters, and the guest's video reward then
        // depends only on the country passed in: 5, 4, 3 or 2 from its list.
        Api("CoinsDetails/Edit/1", "{\"VideoCoins\":1200,\"ReferralCoins\":2700,\"OtherCoins\":2,\"TotalCoins\":1000,\"AmountInDollars\":5000,\"IsPayAble\":true}");
        Do("click SplashScene.ContinueWithoutSignIn");
        WatchVideo();
        Assert.Equal(points, UserManager.CoinsPending.VideoCoins);
    }

    [Fact]
    public void VideoRewards_PointsPerNetwork_HourlyCapSavedAndReadBack_EveryFourthUploaded()
    {
        Register();
        WatchVideo();
        Do("set AndroidAdsScript.source unity");
        WatchVideo();
        Do("set AndroidAdsScript.source applovin");
        WatchVideo();
        // Nothing reaches the server during the first three videos.
        Assert.Equal(0, ServerTotal());
        WatchVideo();
        // The fourth video uploads all four rewards: default 5, unity 3, and applovin 5 twice,
        // giving 18.
        Assert.Equal(5 + 3 + 5 + 5, ServerTotal());
        WatchVideo();
        // MyExpectedCoins keeps counting after the upload: 18 + 5 = 23.
        Assert.Equal(23, UserManager.MyExpectedCoins.VideoCoins);
        string saved = (string)Api("Users/Get/" + MostUsedMethod.UserID)["Question1"];
        // The applovin entry carries a ten-digit Unix stamp with its count reset to 0, which is
        // how the hourly cap is saved.
        Assert.Matches(@"^,adcolony_0_1,applovin_\d{10}_0$", saved);
        Start();
        // After Start reloads, TimeList formatted again must equal the saved string exactly.
        Assert.Equal(saved, TimeData.toStringFormat(UserManager.Instance.TimeList));
    }

    [Fact]
    public void Guests_CanWatchUntilNinePoints_ThenMustSignIn()
    {
        Do("click SplashScene.ContinueWithoutSignIn");
        WatchVideo();
        WatchVideo();
        // Two videos give a guest 10 points. The third is refused once the guest is past nine, and
        // the total stays 10.
        Assert.Equal(10, UserManager.CoinsPending.TotalCoins);
        WatchVideo();
        Assert.Equal(10, UserManager.CoinsPending.TotalCoins);
        Assert.Contains("[toast] Your'e not logged in!\nPlease signin or signup for unlimited earning and more offers.", Output);
    }

    [Theory]
    [InlineData(1998, false, true)]
    [InlineData(1998, true, false)]
    public void Milestones400And2000_SentOnceForUsersWithoutPayouts(int videoCoins, bool paidBefore, bool sent)
    {
        Register();
        if (paidBefore)
            AddHistory(6000, true);
        // 1998 sits just under 2000, so two videos cross 2000. A paid invoice suppresses both
        // events; otherwise reach2000 is logged exactly once.
        ServerCoins(videoCoins);
        WatchVideo();
        WatchVideo();
        Assert.Equal(sent, Output.Contains("[branch] reach400"));
        Assert.Equal(sent ? 1 : 0, Output.Split("[branch] reach2000").Length - 1);
    }

    [Fact]
    public void VideoCounts_RefusedByTheServer_AreSentAgainLaterNotAtOnce()
    {
        Register();
        // Deleting the user makes the next count upload fail with 404.
        Api("Users/Delete/" + MostUsedMethod.UserID, "{}");
        WatchVideo();
        Assert.Single(Output.Split("user: 404 Not Found").Skip(1));
        Do("wait 30");
        // The failure is logged once at first and once more after 30 seconds, not retried at once.
        Assert.Equal(2, Output.Split("user: 404 Not Found").Skip(1).Count());
    }

    [Theory]
    [InlineData(60000, false, "[ad] AdColony rewarded video")]
    [InlineData(60000, true, "[ad] rewarded video from adcolony")]
    public void UnpaidEarningsOverTheLimit_SendVideosToAdColony(int coins, bool paid, string ad)
    {
        Register();
        // 60000 unpaid points go over the limit and route the video to the AdColony call by name.
        // Once the invoice is paid the usual path logs it. Both pay 5.
        AddHistory(coins, paid);
        Start();
        WatchVideo();
        Assert.Contains(ad, Output);
        Assert.Equal(5, UserManager.CoinsPending.VideoCoins);
    }

    [Theory]
    [InlineData("Pakistan Standard Time", "fb://group/1000000000000001/", "Jazz Cash")]
    [InlineData("India Standard Time", "fb://group/1000000000000001/", "PayPal")]
    [InlineData("Canada", "fb://group/1000000000000002/", "PayPal")]
    [InlineData("Uzbekistan Standard Time", "fb://group/1000000000000002/", "PayPal")]
    public void PakistaniAndIndianUsers_GetTheirGroupAndPaymentMethods(string country, string group, string firstMethod)
    {
        AddUser(country);
        SignIn("pass1");
        Do("click MainMenu.OnVideoOffer", "click OfferSelection.ShowPopupAboutGroup", "answer YES", "click OfferSelection.ShowPayment");
        // The Pakistan and India zone names get the first group link, and Canada and Uzbekistan
        // the second. Only the Pakistan zone puts Jazz Cash first, and each case offers three
        // methods.
        Assert.Contains("[url] " + group, Output);
        Assert.Equal(firstMethod, Find<SendMail>().payment_type.options[0].text);
        Assert.Equal(3, Find<SendMail>().payment_type.options.Count);
    }

    [Fact]
    public void Guests_AreTakenForPakistaniByTheirTimeZone()
    {
        // TimeZoneInfo.Local reads TZ again only after its cache is cleared. A guest has no stored
        // country, so the zone alone decides.
        Environment.SetEnvironmentVariable("TZ", "Asia/Karachi");
        TimeZoneInfo.ClearCachedData();
        Do("click SplashScene.ContinueWithoutSignIn", "click MainMenu.OnVideoOffer", "click OfferSelection.ShowPayment");
        Assert.Equal("Jazz Cash", Find<SendMail>().payment_type.options[0].text);
    }

    [Theory]
    [InlineData("Canada", false, 4999, "You must earn $5 before request payment.")]
    [InlineData("Canada", true, 9999, "You must earn $10 before request payment.")]
    [InlineData("Pakistan Standard Time", false, 6000, "Enter Your Jazz Cash/ Easy Paisa number to request payment")]
    public void Payout_NeedsThresholdAndContact(string country, bool returning, int coins, string toast)
    {
        AddUser(country);
        SignIn("pass1");
        if (returning)
            AddHistory(1000, true);
        ServerCoins(coins);
        Do("click MainMenu.OnVideoOffer", "click OfferSelection.ShowPayment", "set SendMail.PaypalAddress sara@paypal.example", "click SendMail.EmailUs");
        // 4999 is one short of the first $5 payout. A user with a paid history needs $10, and 9999
        // is one short. A Pakistani user must give a phone number, so a mail address is refused.
        Assert.Contains("[toast] " + toast, Output);
        Assert.DoesNotContain("mailto:", Output);
        // No new history row is added; only the one from AddHistory exists.
        Assert.Equal(returning ? 1 : 0, Api("Users/Get/" + MostUsedMethod.UserID)["CoinsHistories"].AsArray().Count);
    }

    [Fact]
    public void Payout_SavesContactAndMethodForNextTime()
    {
        AddUser("Pakistan Standard Time");
        SignIn("pass1");
        ServerCoins(6000);
        // Option 2 in the Pakistani list is the CNIC bank transfer.
        Do("click MainMenu.OnVideoOffer", "click OfferSelection.ShowPayment", "set SendMail.payment_type 2", "set SendMail.cnic_number 3520212345671", "set SendMail.PaypalAddress sara@example.com", "click SendMail.EmailUs");
        Assert.Contains("Payment%20Method%20%3A%20Bank%20Transfer%20(CNIC)", Output);
        Assert.Equal("3520212345671", (string)Api("Users/Get/" + MostUsedMethod.UserID)["CoinsHistories"][0]["CNIC"]);
        Start();
        Do("click MainMenu.OnVideoOffer", "click OfferSelection.ShowPayment");
        // Both the method and the CNIC number come back after Start.
        Assert.Equal(2, Find<SendMail>().payment_type.value);
        Assert.Equal("3520212345671", Find<SendMail>().cnic_number.text);
    }

    [Theory]
    [InlineData(1000, 0, "YES", "[toast] Failure!\nDonation Failed, plz try later.")]
    [InlineData(5000, 100, "YES", "[toast] Failure!\nDonation Failed, plz try later.")]
    [InlineData(5000, 0, "NO", "[ad] interstitial")]
    public void Donation_NeedsMorePointsThanGivenAndUnderAHundredDonated(int coins, int donated, string answer, string result)
    {
        Register();
        ServerCoins(coins, donated);
        Do("click MainMenu.OnVideoOffer", "click OfferSelection.ShowDonations");
        ClearOutput();
        Do("click DonationPanel.MakeDonations 1000", "answer " + answer);
        Assert.Contains(result, Output);
        // The balance stays the same in every case: 1000 points cannot give 1000, 100 already
        // donated blocks more, and NO skips the donation and shows an interstitial.
        Assert.Equal(coins, ServerTotal());
    }

    [Theory]
    [InlineData(null, false)]
    [InlineData(1, false)]
    [InlineData(-1, true)]
    public void DailyWheel_OnlyForSignedInUsersOnceTheirDayHasCome(int? daysToNext, bool available)
    {
        // A null value means a guest, who never gets the wheel.
        if (daysToNext == null)
            Do("click SplashScene.ContinueWithoutSignIn");
        else
        {
            AddUser("Canada");
            // The user is fetched by email and written back whole, with only Question2 changed.
            User user = JsonUtility.FromJson<User>(Api("Users/Get/sara@example.com/").ToJsonString());
            // The next spin is set to now plus the given days, so +1 is still locked and -1 has
            // passed.
            user.Question2 = DateTime.Now.AddDays(daysToNext.Value).ToString("HH:mm:ss dd/MM/yyyy");
            Api("Users/Edit/" + user.UserID, JsonUtility.ToJson(user));
            SignIn("pass1");
        }
        Do("click DailyWheelManager.Open");
        Assert.Equal(available, Find<DailyWheelManager>().dailyWheelAvailable.activeSelf);
        Assert.Equal(!available, Find<DailyWheelManager>().dailyWheelUnavailable.activeSelf);
    }

    [Fact]
    public void DailyWheel_OpenedAgainBeforeItsDayIsSaved_SpinsAndPaysOnce()
    {
        Register();
        // Open is clicked twice before the spin is saved, and the second click must not start
        // another spin.
        Do("click DailyWheelManager.Open", "click DailyWheelManager.Open", "wait 3", "click DailyWheelManager.StopTheWheel");
        DailyWheelManager wheel = Find<DailyWheelManager>();
        Assert.True(wheel.dailyWheelAvailable.activeSelf);
        // Frames are stepped until the claim button shows, so the test does not depend on how long
        // the spin takes.
        while (!wheel.claimBtn.activeSelf)
            Host.Frame();
        wheel.Claim();
        wheel.Open();
        Do("wait 12");
        Assert.True(wheel.dailyWheelUnavailable.activeSelf);
        // Only one reward toast may exist after claiming and reopening.
        Assert.Single(Output.Split("Daily Reward Earned").Skip(1));
    }

    [Theory]
    [InlineData(true, "videoShows", "YES")]
    [InlineData(true, "interstitialReady", "NO")]
    [InlineData(false, null, "YES")]
    public void Balloons_GoOnAfterAVideoThatIsNotWatched(bool signedIn, string missingAd, string answer)
    {
        if (signedIn)
            Register();
        else
        {
            Do("click SplashScene.ContinueWithoutSignIn");
            // A guest with two videos is past the guest limit, so a balloon video pays them
            // nothing.
            WatchVideo();
            WatchVideo();
        }
        int points = UserManager.CoinsPending.VideoCoins;
        Do("scene Balloon", "wait 1");
        // Turning off videos or interstitials makes the first video balloon fail, and the switch
        // is restored before the second balloon.
        if (missingAd != null)
            Do("set AndroidAdsScript." + missingAd + " false");
        Do("set Balloon.type 1", "set Balloon.value 4", "tap Balloon(Clone)", "answer " + answer);
        if (missingAd != null)
            Do("set AndroidAdsScript." + missingAd + " true");
        Do("trigger BalloonManager", "wait 1", "set Balloon.type 1", "set Balloon.value 4");
        ClearOutput();
        Do("tap Balloon(Clone)", "answer YES");
        Assert.Contains("[dialog] Watch Video?", Output);
        // The second balloon must still ask, and it pays 4 points only to a signed-in user.
        Assert.Equal(points + (signedIn ? 4 : 0), UserManager.CoinsPending.VideoCoins);
    }

    [Theory]
    [InlineData("1.1,com.wtc.pro2", "com.wtc.pro2")]
    [InlineData("1.1", "com.wtc.pro")]
    [InlineData("0.9", null)]
    public void VersionCheck_OlderAppShowsNewerVersionPanelAndStoreLink(string latest, string storeId)
    {
        User settings = JsonUtility.FromJson<User>(Api("Users/Get/34").ToJsonString());
        // User 34's UserName holds the latest version, optionally followed by a comma and a store
        // id. 1.1 counts as newer than the running app and 0.9 does not.
        settings.UserName = latest;
        Api("Users/Edit/34", JsonUtility.ToJson(settings));
        Do("click SplashScene.ContinueWithoutSignIn");
        Assert.Equal(storeId == null ? "MainMenu" : "Splash", Scene);
        if (storeId != null)
        {
            Assert.True(Host.Find("LatestVersionPanel").activeSelf);
            Do("click SplashScene.DownloadLatestVersion");
            // Without a store id the link uses the default package.
            Assert.Contains("[url] https://play.google.com/store/apps/details?id=" + storeId + "\n", Output);
        }
    }

    [Theory]
    [InlineData("ali@example", "Ali", "secret", "Error: Your Email is not Valid.")]
    [InlineData("ali@example.com", "", "secret", "Error: Please fill all required fields correctly.")]
    [InlineData("ali@example.com", "Ali", "ab", "Error: Password must contains 3 or more letters.")]
    public void MainMenuRegister_ChecksFields(string email, string name, string password, string toast)
    {
        Do("click SplashScene.ContinueWithoutSignIn", "click MainMenu.UpdatePendingCoins", "click RegisterUserScript.RegisterUserMethod",
            "set RegisterUserScript.UEmail " + email, "set RegisterUserScript.UName " + name, "set RegisterUserScript.UPass " + password, "click RegisterUserScript.OnRegisterCalled");
        // Each invalid form shows its toast and creates no server user.
        Assert.Contains("[toast] " + toast, Output);
        Assert.Null(Api("Users/Get/" + email + "/"));
    }

    [Theory]
    [InlineData("", "Error: Please fill all required fields correctly.")]
    [InlineData("ab", "Error: Password must contains 3 or more letters.")]
    public void SignIn_ChecksPasswordBeforeAsking(string password, string toast)
    {
        AddUser("Canada");
        Do("click SplashScene.ContinueWithoutSignIn", "click MainMenu.UpdatePendingCoins", "set RegisterUserScript.LoginEmail sara@example.com",
            "set RegisterUserScript.LoginPass " + password, "click RegisterUserScript.LoginUser");
        // Empty and two-letter passwords are refused, and the user stays signed out.
        Assert.Contains("[toast] " + toast, Output);
        Assert.False(UserManager.Instance.isUserLogedIn());
    }

    [Theory]
    [InlineData("SplashScene")]
    [InlineData("RegisterUserScript")]
    public void Register_OneAccountPerDevice_AndOneAccountPerEmail(string screen)
    {
        int id = Register();
        Start(false);
        Do(screen == "SplashScene" ? new[] { "click SplashScene.SignInOrRegister" } : new[] { "click SplashScene.ContinueWithoutSignIn", "click MainMenu.UpdatePendingCoins" });
        Do("click " + screen + ".RegisterUserMethod", "set " + screen + ".UName Bob", "set " + screen + ".UEmail bob@example.com", "set " + screen + ".UPass bobpass", "click " + screen + ".OnRegisterCalled");
        // A second registration on the same device is refused and names the existing member id.
        Assert.Contains("[toast] Error: This device already have a registered account with member ID " + id, Output);
        Do("set SystemInfo.deviceUniqueIdentifier second-phone", "set " + screen + ".UEmail ali@example.com", "click " + screen + ".OnRegisterCalled");
        // On a new device an email already taken gets the server's 409.
        Assert.Contains("[toast] Register Failed: Please try again. 409 Conflict", Output);
        Do("set " + screen + ".UEmail bob@example.com", "click " + screen + ".OnRegisterCalled");
        // A fresh email then succeeds with the next id, id + 1, and with the new device stored in
        // Answer1.
        Assert.Equal("second-phone", (string)Api("Users/Get/bob@example.com/")["Answer1"]);
        Assert.Equal(id + 1, MostUsedMethod.UserID);
    }
}
