/*
 * Builds the two menu scenes in code. LoadingScreen creates the object tagged GameManager, which
 * carries the app-wide scripts: fading, sharing, ads, audio with one source per clip, stats,
 * project settings, purchases, social, RunOnStart and DontDestroyOnLoad. MainMenu builds the start
 * menu, settings popup, credits panel, level select with one UILevel entry per level, the intro,
 * the native dialog scripts and the backgrounds. It then hands those objects by reference to
 * LevelInfo, LevelLocker, FadeOutMenu and UIMainMenuButtonPlacer. The settings button looks up
 * GameManager by tag at click time, so it needs that object to exist when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>Scene 0, the loading screen with the GameManager prefab, and scene 1, the Main Menu.</summary>
static class MenuScenes
{
    public static void LoadingScreen()
    {
        Camera();
        // The loading text sits at Text's default position, the screen centre.
        Text("LoadingText", Make("Canvas").transform, "Loading...");

        GameObject prefab = Make("GameManager", null, "GameManager");
        prefab.AddComponent<GameManager>();
        // The fade overlay is a full-screen child of the GameManager object. It starts as fully
        // transparent black.
        Image overlay = Ui("FadeOverlay", prefab.transform, 960, 540, 1920, 1080).AddComponent<Image>();
        overlay.color = new Color(0, 0, 0, 0);
        prefab.AddComponent<Fading>().overlay = overlay;
        prefab.AddComponent<ShareManager>();
        prefab.AddComponent<AdsManager>();

        AudioManager audio = prefab.AddComponent<AudioManager>();
        audio.audioBackground = Make("BackgroundMusic", prefab.transform);
        // The music object gets the non-looping 8-long intro source first, then six looping
        // 60-long sources in the order listed.
        Audio(audio.audioBackground, "IntroMusic", 8);
        foreach (string clip in new[] { "MenuMusic", "EgyptMusic", "JapanMusic", "FranceMusic", "ItalyMusic", "BritainMusic" })
            Audio(audio.audioBackground, clip, 60, true);
        audio.audioEffects = Make("SoundEffects", prefab.transform);
        // The effects object gets eight non-looping half-second sources.
        foreach (string clip in new[] { "PlayerDeath", "PlayerTeleport", "LevelComplete", "LevelUnlock", "LevelLock", "ButtonClick", "CollectiblePickup", "Notification" })
            Audio(audio.audioEffects, clip, 0.5f);

        prefab.AddComponent<GameStats>();
        ProjectInitialiser settings = prefab.AddComponent<ProjectInitialiser>();
        // The store, ad unit and link settings are set here. secondsToShowInterstitial and
        // secondsToShowVideo get 10 and 30.
        settings.packageName = "com.example.mirrorrunner";
        settings.iosAppID = "0000000000";
        settings.banner_ADUnit_Android = "banner-android-unit";
        settings.banner_ADUnit_IOS = "banner-ios-unit";
        settings.interstitial_ADUnit_Android = "interstitial-android-unit";
        settings.interstitial_ADUnit_IOS = "interstitial-ios-unit";
        settings.facebookLink = "https://www.facebook.com/example.mirrorrunner";
        settings.otherGameStoreLink = "market://details?id=com.example.othergame";
        settings.secondsToShowInterstitial = 10;
        settings.secondsToShowVideo = 30;
        prefab.AddComponent<Purchaser>();
        prefab.AddComponent<SocialIntegration>();
        prefab.AddComponent<RunOnStart>();
        prefab.AddComponent<DontDestroyOnLoad>();
    }

    public static void MainMenu()
    {
        Camera();
        Transform canvas = Make("Canvas").transform;

        // The start menu fills the screen. Its Image, together with the menu buttons' Images,
        // later goes to FadeOutMenu.
        GameObject startMenu = Ui("StartMenu", canvas, 960, 540, 1920, 1080);
        Image startMenuImage = startMenu.AddComponent<Image>();
        Button play = Button("PlayButton", startMenu.transform, 960, 540);
        Button like = Button("LikeButton", startMenu.transform, 300, 150);
        Button removeAds = Button("RemoveAdsButton", startMenu.transform, 630, 150);
        Button achievements = Button("AchievementsButton", startMenu.transform, 960, 150);
        Button rateUs = Button("RateUsButton", startMenu.transform, 1290, 150);
        Button moreGames = Button("MoreGamesButton", startMenu.transform, 1620, 150);
        Button settingsButton = Button("SettingsButton", startMenu.transform, 1800, 950);

        // The settings popup is a hidden child of the start menu. Nothing here opens it directly:
        // the settings button calls GameManager.mainMenuToSettings, while the close button only
        // hides the popup.
        GameObject settings = Ui("SettingsPopup", startMenu.transform, 960, 540, 800, 600, false);
        settings.AddComponent<Image>();
        Button credits = Button("CreditsButton", settings.transform, 960, 540);
        Button settingsClose = Button("SettingsCloseButton", settings.transform, 1300, 800);
        settingsButton.onClick.AddPersistentListener(() => GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().mainMenuToSettings());
        settingsClose.onClick.AddPersistentListener(() => settings.SetActive(false));

        GameObject creditsMenu = Ui("CreditsPanel", canvas, 960, 540, 1920, 1080, false);
        Text("CreditsText", creditsMenu.transform, "Credits: history, audio and graphics");
        Button creditsBack = Button("CreditsBackButton", creditsMenu.transform, 150, 950);

        // The exit notification starts hidden near the bottom of the screen.
        GameObject exitNotification = Text("ExitNotification", canvas, "Press Back again to exit", 960, 100, false).gameObject;

        GameObject levelSelect = Ui("LevelSelect", canvas, 960, 540, 1920, 1080, false);
        Button levelSelectBack = Button("LevelSelectBackButton", levelSelect.transform, 150, 950);
        string[] levels = { "Egypt", "Japan", "France", "Italy", "Britain" };
        // Collectables needed to unlock each level: 0 for Egypt, then 50 more per level, up to 200
        // for Britain.
        int[] needed = { 0, 50, 100, 150, 200 };
        var entries = new UILevel[5];
        for (int i = 0; i < 5; i++)
        {
            // Columns start at x 300 and step by 330: 300, 630, 960, 1290, 1620.
            float x = 300 + 330 * i;
            var entry = new UILevel { levelName = levels[i] + "Level", collectiblesToUnlockLevel = needed[i] };
            entry.levelButton = Button(levels[i] + "Button", levelSelect.transform, x, 540);
            // The Animator added here is what the clips below are added to through the button's
            // animator property. The lock and the button get the same Unlockable and Unlock clips.
            entry.levelButton.gameObject.AddComponent<Animator>();
            // The lock is a hidden 100 by 100 image, a child of the button at the same spot.
            GameObject levelLock = Ui(levels[i] + "Lock", entry.levelButton.transform, x, 540, 100, 100, false);
            entry.levelLock = levelLock.AddComponent<Image>();
            Animator lockAnimator = levelLock.AddComponent<Animator>();
            lockAnimator.AddClip("Unlockable", 1);
            lockAnimator.AddClip("Unlock", 0.5f);
            entry.levelButton.animator.AddClip("Unlockable", 1);
            entry.levelButton.animator.AddClip("Unlock", 0.5f);
            entry.levelPercentageText = Text(levels[i] + "Percentage", levelSelect.transform, "0 %", x, 420);
            entry.collectiblesText = Text(levels[i] + "Collectables", levelSelect.transform, "0", x, 360);
            entry.infoButton = Button(levels[i] + "InfoButton", levelSelect.transform, x, 250);
            // Popup already wires each close button to hide its popup, so the close buttons are
            // discarded here. They are also left out of the click-sound list.
            entry.lockedLevelPopup = Popup(levels[i] + "LockedPopup", levelSelect.transform, out entry.lockedLevelPopupText, out _);
            entry.infoStatsPopup = Popup(levels[i] + "InfoPopup", levelSelect.transform, out entry.infoStatsPopupText, out _);
            entries[i] = entry;
        }

        Button skipIntro = Button("SkipIntroButton", canvas, 1800, 100, false);

        GameObject levelScripts = Make("LevelScripts", null, "LevelScripts");
        // Panels come first, then buttons, with the five level buttons in level order.
        levelScripts.AddComponent<LevelInfo>().levelObjectReferences = new[]
        {
            startMenu, levelSelect, settings, creditsMenu, play.gameObject, like.gameObject, achievements.gameObject,
            rateUs.gameObject, moreGames.gameObject, levelSelectBack.gameObject,
            entries[0].levelButton.gameObject, entries[1].levelButton.gameObject, entries[2].levelButton.gameObject,
            entries[3].levelButton.gameObject, entries[4].levelButton.gameObject,
            credits.gameObject, creditsBack.gameObject, exitNotification, removeAds.gameObject,
        };
        LevelLocker locker = levelScripts.AddComponent<LevelLocker>();
        locker.egypt = entries[0]; locker.japan = entries[1]; locker.france = entries[2]; locker.italy = entries[3]; locker.britain = entries[4];

        Button[] menuButtons = { play, like, removeAds, achievements, rateUs, moreGames, settingsButton };
        FadeOutMenu fader = levelScripts.AddComponent<FadeOutMenu>();
        // FadeOutMenu's list holds the start menu image followed by the seven menu buttons'
        // images, and all of them start fully clear.
        fader.images = new System.Collections.Generic.List<Image> { startMenuImage };
        foreach (Button b in menuButtons) fader.images.Add(b.GetComponent<Image>());
        foreach (Image image in fader.images) image.color = Color.clear;

        UIMainMenuButtonPlacer placer = levelScripts.AddComponent<UIMainMenuButtonPlacer>();
        placer.removeAds = removeAds;
        placer.rowButtons = new[] { like, removeAds, achievements, rateUs, moreGames };
        // The row buttons are spread between x 135 and 1785. The remove-ads button is also passed
        // on its own.
        placer.rowStart = 135;
        placer.rowEnd = 1785;

        GameObject intro = Make("Intro");
        intro.AddComponent<IntroManager>().skipIntroButton = skipIntro;
        // The 8-long PlayIntro clip fires three events at 7 and introEnd at 8.
        intro.AddComponent<Animator>().AddClip("PlayIntro", 8,
            (7, "disableSkipIntroButton"), (7, "fadeMenu"), (7, "playMenuMusic"), (8, "introEnd"));

        GameObject dialogs = Make("NativeDialogManager", null, "NativeDialogManager");
        dialogs.AddComponent<RateNotifier>();
        dialogs.AddComponent<NativePopupManager>();
        dialogs.AddComponent<NativeController>();

        // Passes true for movingOnGamePause, where LevelScene passes false.
        Backgrounds(true);

        GameObject clickSound = Make("UIClickSound");
        // The click sound covers the menu buttons, credits, settings close, both back buttons,
        // skip intro and every info button, but not the level buttons or the popup close buttons.
        var clickable = new System.Collections.Generic.List<Button>(menuButtons) { credits, settingsClose, creditsBack, levelSelectBack, skipIntro };
        foreach (UILevel entry in entries) clickable.Add(entry.infoButton);
        clickSound.AddComponent<UIAddClickSound>().buttons = clickable.ToArray();
    }
}
