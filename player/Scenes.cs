// The scenes as the Unity editor held them, in their plainest form: each builder makes the objects a scene
// holds, with the game's components on them and their fields wired as the inspector wired them.
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register hands each scene name and its builder to Host; Program starts with Splash, and the
/// scene command takes these same names.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.RegisterScene("Splash", Splash);
        Host.RegisterScene("MainMenu", MainMenu);
        Host.RegisterScene("SelectOffer", SelectOffer);
        Host.RegisterScene("Balloon", Balloon);
        Host.RegisterScene("AdminPanel", AdminPanel);
    }

    /// <summary>
    /// The parent is set before SetActive, so the new object already belongs to the parent's scene
    /// when its active state changes; a child made with active false stays hidden along with
    /// anything added under it.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent == null ? null : parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The object gets its active state before the component is added, so when active is false the
    /// component goes onto an object that is already inactive.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    static void Splash()
    {
        // The managers are root objects outside the canvas; SplashScene receives the ServerMethods
        // component made here rather than finding one.
        ServerMethods server = Add<ServerMethods>("ServerMethods");
        Add<UserManager>("UserManager");
        Add<CoinsPrefs>("CoinsPrefs").prefsEncryptionKey = "wtc-coins-2018";
        Add<MostUsedMethod>("MostUsedMethod");
        Add<OneSignalController>("OneSignalController");
        Add<AndroidAdsScript>("AndroidAdsScript");
        Add<BranchControl>("BranchControl");
        Add<DownloadBannerAdData>("DownloadBannerAdData");
        Add<TimeManager>("TimeManager");
        Add<Toast>("Toast");

        // Every panel starts inactive, so its inputs stay hidden, and out of show's listing, until
        // the splash code activates the panel.
        GameObject canvas = Obj("Canvas");
        SplashScene splash = canvas.AddComponent<SplashScene>();
        splash.server = server;
        splash.loading = Label("Loading", canvas, "LOADING");
        splash.StartPanel = Obj("StartPanel", canvas, false);
        splash.loginPanel = Obj("LoginPanel", canvas, false);
        splash.LoginEmail = Add<InputField>("LoginEmail", splash.loginPanel);
        splash.LoginPass = Add<InputField>("LoginPass", splash.loginPanel);
        splash.RegisterPanel = Obj("RegisterPanel", canvas, false);
        splash.UName = Add<InputField>("UName", splash.RegisterPanel);
        splash.UEmail = Add<InputField>("UEmail", splash.RegisterPanel);
        splash.UPass = Add<InputField>("UPass", splash.RegisterPanel);
        splash.UCountry = Add<InputField>("UCountry", splash.RegisterPanel);
        splash.LatestVersionPanel = Obj("LatestVersionPanel", canvas, false);
    }

    static void MainMenu()
    {
        GameObject canvas = Obj("Canvas");
        MainMenu menu = canvas.AddComponent<MainMenu>();
        menu.useID = Label("MemberID", canvas);
        menu.noticBoard = Label("NoticeBoard", canvas);
        menu.helpPanel = Obj("HelpPanel", canvas, false);
        menu.TermsPanel = Obj("TermsPanel", canvas, false);
        menu.OffersPanel = Obj("OffersPanel", canvas, false);
        menu.rewardPanel = Obj("RewardPanel", canvas, false);
        menu.watchandEarnPanel = Obj("InviteAndEarnPanel", canvas, false);
        menu.upatePanel = Obj("UpdatePanel", canvas, false);
        // Object names need not match field names: show prints InviteAndEarnPanel and
        // UpdatingPanel, while set and click address MainMenu's fields watchandEarnPanel and
        // loadingPanel.
        menu.loadingPanel = Obj("UpdatingPanel", canvas, false);

        // One RegisterUserScript shares objects with MainMenu: its LoadingPanel is menu.LoadinReg
        // (AccountPanel), its UpdateloadingPanel is menu.loadingPanel, and its login and register
        // panels are also the menu's.
        RegisterUserScript register = menu.register = canvas.AddComponent<RegisterUserScript>();
        register.LoadingPanel = menu.LoadinReg = Obj("AccountPanel", canvas, false);
        register.UpdateloadingPanel = menu.loadingPanel;
        // The login and register panels sit inside AccountPanel, so they show only when both
        // AccountPanel and their own panel are active.
        register.loginPanel = menu.loginPanel = Obj("LoginPanel", register.LoadingPanel, false);
        register.LoginEmail = Add<InputField>("LoginEmail", register.loginPanel);
        register.LoginPass = Add<InputField>("LoginPass", register.loginPanel);
        register.RegisterPanel = menu.RegisterPanel = Obj("RegisterPanel", register.LoadingPanel, false);
        register.UName = Add<InputField>("UName", register.RegisterPanel);
        register.UEmail = Add<InputField>("UEmail", register.RegisterPanel);
        register.UPass = Add<InputField>("UPass", register.RegisterPanel);
        register.UCountry = Add<InputField>("UCountry", register.RegisterPanel);

        // The language list is filled before the panel is built; the stub's CurrentLanguage falls
        // back to its first entry, English, until it is set.
        LocalizationManager.Languages = new List<string> { "English", "Urdu", "Hindi", "Arabic" };
        menu.languagePanel = Obj("LanguagePanel", canvas, false);
        GameObject content = Obj("Content", menu.languagePanel);
        menu.languagePanel.AddComponent<LanguagePanelScript>().content = content.transform;
        // One row per language goes under Content, in list order, each with a Name label and a
        // Tick label; LanguagePanelScript gets Content's transform to reach them.
        foreach (string language in LocalizationManager.Languages)
        {
            GameObject row = Obj(language, content);
            Label("Name", row, language);
            Label("Tick", row, "(ticked)");
        }

        BannerAdControllerDalrera banner = Add<BannerAdControllerDalrera>("BannerAd", canvas);
        banner.img = Add<Image>("BannerImage", banner.gameObject);

        // Both wheel states start inactive, and the parts under DailyWheelAvailable appear only
        // once that object is activated.
        DailyWheelManager wheel = Add<DailyWheelManager>("DailyWheel", canvas);
        wheel.dailyWheelAvailable = Obj("DailyWheelAvailable", wheel.gameObject, false);
        wheel.dailyWheelUnavailable = Obj("DailyWheelUnavailable", wheel.gameObject, false);
        // The cast holds because every GameObject here gets a RectTransform as its transform when
        // constructed.
        wheel.rectWheel = (RectTransform)Obj("Wheel", wheel.dailyWheelAvailable).transform;
        wheel.rectArrow = (RectTransform)Obj("Arrow", wheel.dailyWheelAvailable).transform;
        wheel.firstDot = Obj("Dot", wheel.rectWheel.gameObject);
        wheel.firstObjectToWin = Obj("Prize", wheel.rectWheel.gameObject);
        wheel.firstObjectToWin.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 324));
        Label("Amount", wheel.firstObjectToWin, "50");
        wheel.stopTheWheelBtn = Obj("StopButton", wheel.dailyWheelAvailable);
        wheel.rays = Obj("Rays", wheel.dailyWheelAvailable);
        wheel.claimBtn = Obj("ClaimButton", wheel.dailyWheelAvailable);
        // The curve runs from 1 at time 0 down to 0 at time 1.
        wheel.decelerationCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        wheel.AS = wheel.gameObject.AddComponent<AudioSource>();
    }

    static void SelectOffer()
    {
        GameObject canvas = Obj("Canvas");
        OfferSelection offers = canvas.AddComponent<OfferSelection>();
        offers.noticBoard = Label("NoticeBoard", canvas);
        offers.MemberIdtxt = Label("MemberID", canvas);
        offers.coinTotal1 = Label("Points", canvas);
        offers.usdTotal1 = Label("Dollars", canvas);
        offers.moreofferButton = Obj("MoreOffersButton", canvas);
        offers.installOfferButton = Obj("InstallOfferButton", canvas);
        // ClickAndEarnButton is the only one of these buttons that starts hidden.
        offers.clickAndEarnButton = Obj("ClickAndEarnButton", canvas, false);
        offers.offer1 = Obj("Offer1", canvas);
        offers.offer2 = Obj("Offer2", canvas);
        offers.offer3 = Obj("Offer3", canvas);
        offers.LoadingPanel = Obj("LoadingPanel", canvas, false);

        offers.my_earningsPanel = Obj("EarningsPanel", canvas, false);
        offers.coinVideo = Label("VideoPoints", offers.my_earningsPanel);
        offers.coinReferal = Label("ReferralPoints", offers.my_earningsPanel);
        offers.otherCoins = Label("OtherPoints", offers.my_earningsPanel);
        offers.coinTotal = Label("TotalPoints", offers.my_earningsPanel);
        offers.usdTotal = Label("TotalDollars", offers.my_earningsPanel);
        // This scene has three labels named MemberID (on the canvas, in the earnings panel and in
        // the history panel), so show can print that name at up to three places, told apart by
        // their parents.
        offers.MemberIds = new[] { Label("MemberID", offers.my_earningsPanel) };

        offers.Watch_videoPanel = Obj("WatchVideoPanel", canvas, false);
        offers.Videobtn = Add<Button>("VideoButton", offers.Watch_videoPanel);
        offers.clickAndOfferText = Obj("ClickAndEarnHelp", offers.Watch_videoPanel, false);
        offers.Help4 = Obj("InstallHelp", offers.Watch_videoPanel, false);
        offers.Watch_OfferPanel = Obj("WatchOfferPanel", canvas, false);

        // GetPaymentPanel and get_payment are the same object.
        offers.GetPaymentPanel = offers.get_payment = Obj("PaymentPanel", canvas, false);
        SendMail mail = offers.GetPaymentPanel.AddComponent<SendMail>();
        mail.payment_type = Add<Dropdown>("PaymentMethod", offers.GetPaymentPanel);
        // The order fixes the dropdown indices 0 to 5, and set on a Dropdown takes an index: set
        // SendMail.payment_type 4 selects Easy Paisa.
        foreach (string method in new[] { "PayPal", "Skrill", "Payza", "Jazz Cash", "Easy Paisa", "Bank Transfer (CNIC)" })
            mail.payment_type.options.Add(new Dropdown.OptionData(method));
        mail.ContactNumber = Add<InputField>("ContactNumber", offers.GetPaymentPanel);
        mail.PaypalAddress = Add<InputField>("Email", offers.GetPaymentPanel);
        mail.cnic_number = Add<InputField>("CNIC", offers.GetPaymentPanel);
        // Each input gets a CanvasGroup in its group array; while that group's alpha is 0, show
        // skips the input and everything under it.
        mail.toEnable = new[] { mail.ContactNumber.gameObject.AddComponent<CanvasGroup>() };
        mail.toEnableForCNIC = new[] { mail.cnic_number.gameObject.AddComponent<CanvasGroup>() };
        mail.toEnableInterNational = new[] { mail.PaypalAddress.gameObject.AddComponent<CanvasGroup>() };
        // These listeners take the place of the inspector's events: the dropdown handler ignores
        // the new index, and each input handler passes its own field rather than the text.
        mail.payment_type.onValueChanged += value => mail.On_dropdown();
        mail.ContactNumber.onValueChanged += text => mail.ValueChangedContact(mail.ContactNumber);
        mail.PaypalAddress.onValueChanged += text => mail.ValueChangedEmail(mail.PaypalAddress);
        mail.cnic_number.onValueChanged += text => mail.ValueChangedCnic(mail.cnic_number);

        offers.donationPanel = Obj("DonationPanel", canvas, false);
        DonationPanel donation = offers.donationPanel.AddComponent<DonationPanel>();
        donation.totalearnings = Label("TotalEarnings", offers.donationPanel);
        donation.donatedamount = Label("Donated", offers.donationPanel);

        offers.History_panel = Obj("HistoryPanel", canvas, false);
        HistoryPanel history = offers.History_panel.AddComponent<HistoryPanel>();
        history.userID = Label("MemberID", offers.History_panel);
        history.unPaidInvoices = Label("UnpaidInvoices", offers.History_panel);
        history.unPaidEarning = Label("UnpaidEarning", offers.History_panel);
        history.LastInvoiceSend = Label("LastInvoice", offers.History_panel);
        history.totalDonation = Label("LifetimeDonation", offers.History_panel);
        history.totalEarning = Label("LifetimeEarning", offers.History_panel);
    }

    static void Balloon()
    {
        Add<Camera>("Main Camera").transform.position = new Vector3(0, 0, -10);
        Obj("TopEnd");
        GameObject canvas = Obj("Canvas");
        BalloonManager manager = Add<BalloonManager>("BalloonManager");
        manager.countText = Label("Count", canvas);
        manager.audio_source = manager.gameObject.AddComponent<AudioSource>();
        manager.PooledObjects = new List<GameObject>();
        manager.controllers = new[] { new RuntimeAnimatorController { name = "Red" }, new RuntimeAnimatorController { name = "Blue" }, new RuntimeAnimatorController { name = "Green" } };

        // The Balloon component's fields point at components of the object Host.Prefab returns;
        // Instantiate remaps such references in a copy, so each clone's Balloon uses its own
        // Animator, Rigidbody2D, collider and Points label.
        GameObject prefab = manager.prefab = Host.Prefab(Obj("Balloon"));
        global::Balloon balloon = prefab.AddComponent<global::Balloon>();
        balloon.anim = prefab.AddComponent<Animator>();
        balloon.rig = prefab.AddComponent<Rigidbody2D>();
        balloon.myCollider = prefab.AddComponent<CircleCollider2D>();
        balloon.myText = Label("Points", prefab);
    }

    static void AdminPanel()
    {
        AdminPanel admin = Add<AdminPanel>("AdminPanel");
        // The admin panel takes whatever ServerMethods.server holds when this builder runs,
        // because this scene makes no ServerMethods of its own; the four data objects start as new
        // instances.
        admin.server = ServerMethods.server;
        admin.UserToRegister = new User();
        admin.CoinDetail = new CoinsDetail();
        admin.device = new Device();
        admin.userdevice = new UserDevice();
    }
}
