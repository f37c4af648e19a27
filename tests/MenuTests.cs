/*
 * Drives the game through scripted launches: each test makes a device folder with Launch.Device,
 * passes Launch.Run a semicolon-separated command script, and checks the returned transcript.
 * Between, After and Before cut the transcript at the echoed "> command" lines, so each assertion
 * only sees what happened around particular commands. A device can be seeded with saved
 * preferences. Tests that reuse one folder across runs depend on what the earlier run wrote into
 * it.
 */
using Xunit;

/// <summary>Boot and menus: jobs 1 to 6 and the menu's screen fitting (26).</summary>
public class MenuTests
{
    [Fact]
    public void LaunchFadesIntoTheMainMenuOrTheSavedScene()
    {
        // Waits add up, so the three screens fall at 0.9, 1.6 and 2.6 seconds. They catch the
        // loading scene before its fade, the menu part way through fading in, and the menu fully
        // shown with its volume back to 1.
        string menu = Launch.Run(Launch.Device(), "wait 0.9;screen;wait 0.7;screen;wait 1;screen");
        Assert.Contains("scene 0 LoadingScreen, fade 0.00", menu.Between("> wait 0.9", "> wait 0.7"));
        Assert.Contains("scene 1 MainMenu, fade 0.4", menu.Between("> wait 0.7", "> wait 1"));
        Assert.Contains("scene 1 MainMenu, fade 0.00, volume 1.00", menu.After("> wait 1"));

        // A saved scene index in the preferences makes the launch open that scene instead of the
        // menu; by 1.6 seconds the loading screen has passed.
        string saved = Launch.Run(Launch.Device("{\"savedScene\":\"3\"}"), "wait 1.6;screen");
        Assert.Contains("scene 3 JapanLevel", saved.After("> screen"));
    }

    [Fact]
    public void IntroPlaysOnTheFirstVisitAndSkippingSpeedsItUp()
    {
        // The first two seconds fall inside the intro, so the intro music must start before the
        // skip. After the skip, the menu music plays and the skip button is gone from the dump.
        string output = Launch.Run(Launch.Device(), "wait 2;click SkipIntroButton;wait 2;screen");
        Assert.Contains("sound: play IntroMusic", output.Between("> wait 2", "> click"));
        string afterSkip = output.After("> click SkipIntroButton");
        Assert.Contains("sound: play MenuMusic", afterSkip);
        Assert.DoesNotContain("SkipIntroButton", afterSkip.After("> screen"));
        Assert.Contains("button PlayButton at (960, 540)\n", afterSkip.After("> screen"));

        // Without a skip, nine seconds lets the intro end by itself, with the same menu music and
        // no skip button.
        string unskipped = Launch.Run(Launch.Device(), "wait 9;screen");
        Assert.Contains("sound: play MenuMusic", unskipped);
        Assert.DoesNotContain("SkipIntroButton", unskipped.After("> screen"));
    }

    [Fact]
    public void LaterVisitsFadeTheMenuInWithoutTheIntro()
    {
        // Launch.InEgypt seeds a device that starts inside the Egypt level, so going back to the
        // menu counts as a later visit and must not replay the intro music.
        string output = Launch.Run(Launch.Device(Launch.InEgypt), "wait 2;click PauseButton;click BackToMenuButton;wait 1.5;screen");
        string menu = output.After("> click BackToMenuButton");
        Assert.DoesNotContain("IntroMusic", menu);
        Assert.Contains("sound: play MenuMusic", menu);
        Assert.Contains("button EgyptButton", menu.After("> screen"));
    }

    [Fact]
    public void MenuPanelsSwapBehindAFade()
    {
        // The slices are keyed on the echoed commands. A fade value from 0.3 up, read 0.1 seconds
        // after Play, shows the panels are swapped behind a fade rather than at once. Settings and
        // Credits then replace each other without a wait.
        string output = Launch.Run(Launch.Device(), "wait 10;click PlayButton;wait 0.1;screen;wait 0.5;screen;click LevelSelectBackButton;wait 0.5;" +
            "click SettingsButton;screen;click CreditsButton;wait 0.5;screen;click CreditsBackButton;wait 0.5;screen");
        Assert.Contains("analytics: Click_PlayButton", output);
        Assert.Contains("sound: play ButtonClick", output.Between("> click PlayButton", "> wait"));
        Assert.Matches("fade 0\\.[3-9]", output.Between("> wait 0.1", "> wait 0.5"));
        Assert.Contains("button EgyptButton", output.Between("> wait 0.5", "> click LevelSelectBackButton"));
        Assert.Contains("image SettingsPopup", output.Between("> click SettingsButton", "> click CreditsButton"));
        string credits = output.Between("> click CreditsButton", "> click CreditsBackButton");
        Assert.Contains("analytics: Click_CreditsButton", credits);
        Assert.Contains("text CreditsText", credits);
        Assert.DoesNotContain("SettingsPopup", credits);
        string back = output.After("> click CreditsBackButton");
        Assert.Contains("button PlayButton", back);
        Assert.DoesNotContain("CreditsText", back);
    }

    [Fact]
    public void LinksOpenTheirPages()
    {
        // Ten seconds lets the intro finish so the link buttons respond; each After slice starts
        // at one click and checks the address that click opens.
        string output = Launch.Run(Launch.Device(), "wait 10;click LikeButton;click RateUsButton;click MoreGamesButton");
        Assert.Contains("open url: https://www.facebook.com/example.mirrorrunner", output.After("> click LikeButton"));
        Assert.Contains("open url: market://details?id=com.example.mirrorrunner", output.After("> click RateUsButton"));
        Assert.Contains("open url: market://details?id=com.example.othergame", output.After("> click MoreGamesButton"));
    }

    [Fact]
    public void BackShowsTheExitNoticeAndASecondBackQuits()
    {
        // The notice must be gone 2.1 seconds after the first Escape. The Escape after that
        // timeout is treated as a first press again, so the game is not expected to close.
        string timedOut = Launch.Run(Launch.Device(), "wait 10;key Escape;screen;wait 2.1;screen;key Escape;screen");
        Assert.Contains("text ExitNotification: Press Back again to exit", timedOut.Between("> key Escape", "> wait 2.1"));
        Assert.DoesNotContain("ExitNotification", timedOut.Between("> wait 2.1", "> key Escape"));
        Assert.DoesNotContain("game closed", timedOut.Between("> wait 2.1", "> quit"));

        // Two presses one second apart close the game before the final screen command, so the
        // transcript ends with the exit event and never echoes "> screen".
        string quit = Launch.Run(Launch.Device(), "wait 10;key Escape;wait 1;key Escape;screen");
        Assert.Contains("analytics: GameExit {Scene: MainMenu}\ngame closed", quit);
        Assert.DoesNotContain("> screen", quit);
    }

    [Fact]
    public void ReleasingTDeletesEverySavedPreference()
    {
        // The same folder is reused for the second run. Once releasing T has removed the
        // preferences file, that launch falls back to the main menu instead of the saved Egypt
        // scene.
        string device = Launch.Device(Launch.InEgypt);
        Launch.Run(device, "wait 0.5;key T");
        Assert.False(File.Exists(Path.Combine(device, "PlayerPrefs.json")));
        Assert.Contains("scene 1 MainMenu", Launch.Run(device, "wait 2;screen").After("> screen"));
    }

    [Fact]
    public void MenuBackgroundFillsTheScreenWidth()
    {
        // The width is 16/9 of the 10-unit height (10 × 16 / 9 ≈ 17.78).
        Assert.Contains("sprite Background 17.78 x 10.00", Launch.Run(Launch.Device(), "wait 2;screen"));
    }
}
