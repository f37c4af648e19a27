/*
 * Covers ads, the remove-ads purchase, the rate prompt, analytics and the obstacle spacing helper.
 * Most tests run scripted launches, and Launch.InProcess mixes script commands with calls into the
 * purchasing layer so that a completed or owned product arrives at a chosen point. A few tests
 * build scenes by hand: they clear Engine.scenes, add components and step frames with
 * Engine.RunFrame. Afterwards they reset static state (ads flag, platform, console writer) and
 * destroy their objects so later tests are unaffected.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Ads, the remove-ads purchase, the rate prompt, analytics and the level design helper.</summary>
public class ServiceTests
{
    /// <summary>
    /// Product id of the remove-ads purchase, used both to complete it and to mark it owned.
    /// </summary>
    const string RemoveAds = "dash_remove_ads";

    [Fact]
    public void DeathsBringAnInterstitialThenAVideoAndTheLevelRestartsOnceAfterEach()
    {
        // Each teleport tap ends in a death, and the waits of about 16 seconds or more let each ad
        // close and the level restart before the next tap. With the launched pacing, the first two
        // deaths bring interstitials and the third a rewarded video.
        string output = Launch.Run(Launch.Device(Launch.InEgypt), "wait 1.55;tap teleport;wait 17.5;tap teleport;wait 16;tap teleport;wait 16;click PauseButton;click BackToMenuButton;wait 1.5");
        Assert.Contains("ad: banner shown at Bottom", output.Before("> tap teleport"));
        // Splitting on the GameOver event and dropping the text before the first one gives one
        // chunk per death, each running up to the next death or the end.
        string[] deaths = output.Split("analytics: GameOver")[1..];
        Assert.Equal(3, deaths.Length);
        foreach (string death in deaths[..2])
            Assert.Contains("ad: interstitial shown\nanalytics: AdShown {Ad Type: Interstitial}\n", death);
        // The restart lines must appear once and be followed directly by the next echoed command,
        // so a second restart would break the match.
        Assert.Contains("ad: interstitial closed\nlog: Interstitial Closed\nanalytics: AdFinished {Ad Type: Interstitial, Completed: True}\nlog: Restarting the game.\nlog: Starting the game.\n> ", deaths[0]);
        Assert.Contains("ad: rewarded video shown\nanalytics: AdShown {Ad Type: Video}\n", deaths[2]);
        Assert.Contains("log: Video Closed\nanalytics: AdFinished {Ad Type: Video, Completed: True}\nlog: Restarting the game.\nlog: Starting the game.\n", deaths[2]);
        Assert.Contains("ad: banner hidden", output.After("> click BackToMenuButton"));
    }

    [Fact]
    public void TappingTheBannerInALevelOpensThenClosesItsAdAndTheMenuHasNone()
    {
        // In the level, a banner tap opens its ad and later finishes it. On the menu there is no
        // banner to tap, and entering the level again destroys the old banner and loads a new one.
        string output = Launch.Run(Launch.Device(Launch.InEgypt), "wait 1.55;tap banner;wait 4;click PauseButton;click BackToMenuButton;wait 1.5;tap banner;click EgyptButton;wait 1");
        Assert.Matches("> tap banner\nanalytics: AdOpened {Ad Type: Banner}\n(.|\n)*analytics: AdFinished {Ad Type: Banner, Completed: True}", output.Before("> click PauseButton"));
        Assert.Contains("> tap banner\nno banner on screen\n", output.After("> click BackToMenuButton"));
        Assert.Contains("ad: banner destroyed\nad: banner banner-android-unit loaded", output.After("> click EgyptButton"));
    }

    [Fact]
    public void AdPacingFollowsPlayTimeAndRestartsOnTheMainMenu()
    {
        // Builds a three-scene game by hand so the pacing clock can be stepped frame by frame,
        // with 40 seconds between interstitials and 120 between videos.
        Engine.scenes.Clear();
        var settings = new GameObject("Settings").AddComponent<ProjectInitialiser>();
        // Kept across scene loads so the same AdsManager sees the later menu loads.
        Object.DontDestroyOnLoad(settings);
        settings.secondsToShowInterstitial = 40;
        settings.secondsToShowVideo = 120;
        AdsManager ads = settings.gameObject.AddComponent<AdsManager>();
        foreach (string scene in new[] { "Loading", "Menu", "Level" }) Engine.scenes.Add((scene, () => { }));
        Engine.LoadScene(2);
        LevelControl.gameRunning = true;
        // Steps 60 frames for each second of play.
        void Play(double seconds) { for (int i = 0; i < seconds * 60; i++) Engine.RunFrame(); }

        // The first interstitial is allowed at once and the second refused. After 40.05 seconds an
        // interstitial is allowed again, but a video is not until 120.05 seconds (40.05 + 80).
        // Once the video is shown, both a second video and an interstitial are refused.
        Assert.True(ads.showInterstitial());
        Assert.False(ads.showInterstitial());
        Play(40.05);
        Assert.True(ads.showInterstitial());
        Assert.False(ads.showRewardedVideo());
        Play(80);
        Assert.True(ads.showRewardedVideo());
        Assert.False(ads.showRewardedVideo());
        Assert.False(ads.showInterstitial());
        // Loading the menu scene restarts pacing so an interstitial is allowed again, but not
        // while adsEnabled is false.
        Engine.LoadScene(1);
        Assert.True(ads.showInterstitial());
        AdsManager.adsEnabled = false;
        Engine.LoadScene(1);
        Assert.False(ads.showInterstitial());
        AdsManager.adsEnabled = true;
        // Puts back the static flags and destroys the kept object, then runs a frame so the
        // destroy is carried out before the next test.
        LevelControl.gameRunning = false;
        Object.Destroy(settings.gameObject);
        Engine.RunFrame();
    }

    [Fact]
    public void RemoveAdsIsDeclinedByTheStoreAndAdsStayOn()
    {
        // With no completion injected, the purchasing layer declines the purchase. Analytics
        // reports Complete False, and the remove-ads button stays.
        string output = Launch.Run(Launch.Device(), "wait 10;click RemoveAdsButton;screen");
        Assert.Contains("store: initialized with dash_remove_ads", output);
        Assert.Contains("analytics: IAPStarted_remove_ads", output);
        Assert.Contains("store: purchase of dash_remove_ads declined", output);
        Assert.Contains("analytics: IAPComplete_dash_remove_ads {ProductID: dash_remove_ads, Complete: False}", output);
        Assert.Contains("button RemoveAdsButton", output.After("> screen"));
    }

    [Fact]
    public void CompletedPurchaseTurnsAdsOffAndReplacesTheButtonsForTheNextLaunch()
    {
        string device = Launch.Device("{\"Tutorial\":\"1\"}");
        // The completion is injected after the ten-second wait, while the menu is open.
        string output = Launch.InProcess(device, "wait 10", (Action<Launch.Call>)(call => call("UnityEngine.Purchasing.UnityPurchasing", "Complete", RemoveAds)), "screen");
        string menu = output.After("store: purchase completed");
        Assert.Contains("analytics: IAPComplete_dash_remove_ads {ProductID: dash_remove_ads, Complete: True}", menu);
        Assert.DoesNotContain("RemoveAdsButton", menu);
        // Without the remove-ads button, the four remaining row buttons are spread out about 412
        // pixels apart.
        Assert.Contains("button LikeButton at (341, 150)\nbutton AchievementsButton at (754, 150)\nbutton RateUsButton at (1166, 150)\nbutton MoreGamesButton at (1579, 150)", menu);
        // The chosen layout is saved in the preferences so the next launch uses it.
        Assert.Contains("\"Buttons-NoAds\":\"1\"", File.ReadAllText(Path.Combine(device, "PlayerPrefs.json")));

        // On the next launch the product is owned before startup, so ads are off from the start:
        // the Egypt level runs to a game over with no ad output.
        string next = Launch.InProcess(device, (Action<Launch.Call>)(call => call("UnityEngine.Purchasing.UnityPurchasing", "Own", RemoveAds)),
            "wait 10", "screen", "click PlayButton", "wait 0.5", "click EgyptButton", "wait 5");
        Assert.Contains("log: IAP Product with ID dash_remove_ads has been bought: True", next);
        Assert.DoesNotContain("RemoveAdsButton", next.Between("> screen", "> click"));
        Assert.Contains("button LikeButton at (341, 150)", next);
        string level = next.After("> click EgyptButton");
        Assert.Contains("analytics: GameOver", level);
        Assert.DoesNotContain("ad:", level);
    }

    [Fact]
    public void UnknownProductChangesNothing()
    {
        // An unknown product id is rejected with a log, and the remove-ads button keeps its usual
        // place.
        string output = Launch.InProcess(Launch.Device(), "wait 10", (Action<Launch.Call>)(call => call("UnityEngine.Purchasing.UnityPurchasing", "Complete", "coins")), "screen");
        Assert.Contains("log: IAP - ProcessPurchase: FAIL. Unrecognized product with ProductID: coins", output);
        Assert.Contains("button RemoveAdsButton at (630, 150)", output.After("> screen"));
    }

    [Fact]
    public void RestoreRunsOnAppleOnly()
    {
        // Minimal store setup with a button placer that holds only the remove-ads button; console
        // output is captured to read the purchaser's logs.
        Engine.scenes.Clear();
        var g = new GameObject("Store");
        g.AddComponent<ProjectInitialiser>();
        Purchaser purchaser = g.AddComponent<Purchaser>();
        var scripts = new GameObject("LevelScripts") { tag = "LevelScripts" };
        UIMainMenuButtonPlacer placer = scripts.AddComponent<UIMainMenuButtonPlacer>();
        placer.removeAds = new GameObject("RemoveAdsButton").AddComponent<Button>();
        placer.rowButtons = new[] { placer.removeAds };
        Application.persistentDataPath = Launch.Device();
        UnityPurchasing.Own(RemoveAds);
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            // On Android, restore refuses and ads stay enabled. On iPhone it restores the owned
            // product, which hides the remove-ads button.
            Application.platform = RuntimePlatform.Android;
            purchaser.RestorePurchases();
            Assert.True(AdsManager.adsEnabled);
            Application.platform = RuntimePlatform.IPhonePlayer;
            purchaser.RestorePurchases();
        }
        finally
        {
            // Reset in finally so a failed assertion cannot leave the console writer, platform or
            // ads flag changed for other tests.
            Console.SetOut(console);
            Application.platform = RuntimePlatform.Android;
            AdsManager.adsEnabled = true;
            Object.Destroy(g);
            Object.Destroy(scripts);
            Engine.RunFrame();
        }
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", output.ToString());
        Assert.Contains("RestorePurchases started ...", output.ToString());
        Assert.Contains("IAP - ProcessPurchase: PASS. ProductID: dash_remove_ads", output.ToString());
        Assert.False(placer.removeAds.gameObject.activeSelf);
    }

    /// <summary>
    /// Builds preferences JSON with the rate notifier's last play day in month/day/year form, its
    /// play count and optional extra fields.
    /// </summary>
    static string Prefs(string lastDate, int plays, string extra = "") =>
        "{\"RateNotifier-LastDate\":\"" + lastDate + "\",\"RateNotifier-TotalPlays\":\"" + plays + "\"" + extra + "}";

    [Fact]
    public void RatePromptLeadsToTheRateDialogAndOkEndsItForGood()
    {
        string device = Launch.Device(Prefs("1/30/2026", 4));
        // The third argument sets the device clock to the day after the last recorded play. The 4
        // stored plays plus this launch make 5 within three days, which brings up the prompt.
        string output = Launch.Run(device, "wait 10;screen;dialog yes;dialog yes", "2026-01-31 12:00:00");
        Assert.Contains("Total plays in last 3 days: 5", output);
        Assert.Contains("dialog on screen: Mirror Dash | Enjoying Mirror Dash? | [Yes!] [Not Really]", output.Before("> dialog yes"));
        string rate = output.Between("> dialog yes", "> dialog yes");
        Assert.Contains("analytics: EnjoyDialog {Response: True}", rate);
        Assert.Contains("dialog: Mirror Dash | How about a rating on the AppStore, then ? | [Ok, sure] [No, thanks]", rate);
        Assert.Contains("log: Native Dialog - Yes button pressed", rate);
        // Taking After twice skips past both answers to the text after the second one.
        string ok = output.After("> dialog yes").After("> dialog yes");
        Assert.Contains("analytics: RateDialog {Response: True}\nopen url: market://details?id=com.example.mirrorrunner", ok);
        Assert.Contains("\"RateNotifier-Finished\":\"1\"", File.ReadAllText(Path.Combine(device, "PlayerPrefs.json")));
        // Once the prompt is finished, a later launch on the same device shows no dialog.
        Assert.DoesNotContain("dialog:", Launch.Run(device, "wait 10", "2026-01-31 12:00:00"));
    }

    [Fact]
    public void NoToTheRateDialogDelaysThePromptSevenDays()
    {
        string device = Launch.Device(Prefs("1/30/2026", 4));
        Launch.Run(device, "wait 10;dialog yes;dialog no", "2026-01-31 12:00:00");
        // Answering no stores the current day as the delay day.
        Assert.Contains("\"RateNotifier-DelayDate\":\"1/31/2026\"", File.ReadAllText(Path.Combine(device, "PlayerPrefs.json")));
        // Each row makes today the last play day, with 9 plays and a delay day. The prompt shows
        // only once a week has passed since the delay day: 5 and 6 days stay silent, and 7 days
        // prompts.
        foreach (var (today, delayed, shown) in new[] { ("2026-02-10", "2/5/2026", false), ("2026-02-12", "2/5/2026", true), ("2026-02-06", "1/31/2026", false), ("2026-02-07", "1/31/2026", true) })
        {
            // today[5..7] and today[8..] take the month and day from the timestamp, and int.Parse
            // drops leading zeros to match the stored format.
            string prefs = Prefs(int.Parse(today[5..7]) + "/" + int.Parse(today[8..]) + "/2026", 9, ",\"RateNotifier-DelayDate\":\"" + delayed + "\"");
            Assert.Equal(shown, Launch.Run(Launch.Device(prefs), "wait 10", today + " 12:00:00").Contains("Enjoying"));
        }
    }

    [Fact]
    public void NotEnjoyingLeadsToFeedbackAndEitherAnswerEndsThePrompt()
    {
        string device = Launch.Device(Prefs("1/30/2026", 4));
        string output = Launch.Run(device, "wait 10;dialog no;dialog no", "2026-01-31 12:00:00");
        Assert.Contains("analytics: EnjoyDialog {Response: False}\ndialog: Mirror Dash | Would you mind giving us some feedback? | [Ok, sure] [No, thanks]\nlog: Native Dialog - No button pressed", output);
        Assert.Contains("analytics: FeedbackDialog {Response: False}", output);
        Assert.DoesNotContain("open url", output);
        Assert.Contains("\"RateNotifier-Finished\":\"1\"", File.ReadAllText(Path.Combine(device, "PlayerPrefs.json")));
    }

    [Fact]
    public void PlaysAreCountedInAThreeDayWindowAcrossAMonthsEnd()
    {
        // The window crosses a month's end. Three stored plays two days earlier plus this launch
        // give 4, one short of the prompt, and a second launch that day reaches 5 and prompts. On
        // the next day the count starts again at 1, as it also does after a three-day gap.
        string device = Launch.Device(Prefs("1/30/2026", 3));
        string fourth = Launch.Run(device, "wait 10", "2026-02-01 12:00:00");
        Assert.Contains("Total plays in last 3 days: 4", fourth);
        Assert.DoesNotContain("Enjoying", fourth);
        Assert.Contains("Enjoying", Launch.Run(device, "wait 10", "2026-02-01 12:00:00"));
        Assert.Contains("Total plays in last 3 days: 1", Launch.Run(device, "wait 2", "2026-02-02 12:00:00"));
        Assert.Contains("Total plays in last 3 days: 1", Launch.Run(Launch.Device(Prefs("2/3/2026", 8)), "wait 2", "2026-02-06 12:00:00"));
    }

    [Fact]
    public void AnalyticsEventsCarryTheirProperties()
    {
        string output = Launch.Run(Launch.Device(Launch.InEgypt), "wait 2;click PauseButton;click BackToMenuButton;wait 2");
        // Leaving a level reports which level was left, and the exit event follows when the run
        // closes the game on the menu.
        Assert.Contains("analytics: Click_BackToMainMenu {Level: EgyptLevel}", output);
        Assert.Contains("analytics: GameExit {Scene: MainMenu}\ngame closed", output);
    }

    [Fact]
    public void DistanceTesterLaysOutCopiesAtTheirSpacing()
    {
        // The tester builds its copies under LevelParent when the scene loads and runs its first
        // frame.
        Engine.scenes.Clear();
        GameObject parent = null;
        Engine.scenes.Add(("Design", () =>
        {
            parent = new GameObject("LevelParent");
            var first = new GameObject("Square");
            first.AddComponent<BoxCollider2D>();
            var second = new GameObject("Spike");
            second.transform.position = new Vector3(0, 2);
            ObstacleDistanceTester tester = new GameObject("Tester").AddComponent<ObstacleDistanceTester>();
            tester.levelParent = parent;
            tester.firstTestObstacle = first;
            tester.secondTestObstacle = second;
            tester.firstObstacleDistance = new Vector3(5, 0.5f);
            tester.secondObstacleDistance = new Vector3(3, 0);
            tester.obstaclesNumber = 3;
        }));
        Engine.LoadScene(0);
        Engine.RunFrame();
        var copies = parent.transform.Cast<Transform>().Select(t => $"{t.name} {t.position.x} {t.position.y}");
        // Expected layout: three Square copies advancing 5 in x and 0.5 in y, then four Spike
        // copies that carry the Spike's own height of 2 and advance 3 in x.
        Assert.Equal(new[] { "Square 5 0", "Square 10 0.5", "Square 15 1", "Spike 20 3.5", "Spike 23 3.5", "Spike 26 3.5", "Spike 29 3.5" }, copies);
        // Copies keep their source's components, shown by the first Square still having its
        // collider.
        Assert.NotNull(parent.transform.Cast<Transform>().First().GetComponent<BoxCollider2D>());
    }
}
