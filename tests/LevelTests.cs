/*
 * Drives the game end to end: each test gives Launch.Run a device folder from Launch.Device, built
 * from prefs and stats JSON, and a semicolon-separated script of commands (wait seconds, tap,
 * click a named button, screen). The test then checks the printed transcript of screen dumps,
 * logs, sounds, analytics and achievement reports. Between, After and Before cut that transcript
 * at markers such as "> wait 5", so each check sees only what followed one command. Tests that
 * read saved files or launch twice keep the device path themselves. One test skips the script and
 * builds a scene by hand.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a level: jobs 11 to 20, and the rules they rest on. Each launch boots into Egypt with
/// the tutorial done; "wait 1.55" reaches the start of the run.
/// </summary>
public class LevelTests
{
    const string Start = "wait 1.55;";
    /// <summary>
    /// Teleports to the bottom at once, back to the top 9.5 s later, then waits 10.5 s; the
    /// level-complete tests need this path to survive.
    /// </summary>
    const string RunToTheEnd = Start + "tap teleport;wait 9.5;tap teleport;wait 10.5;";

    /// <summary>
    /// Missing prefs fall back to Launch.InEgypt. Each call makes a new device, so nothing saved
    /// carries over between Play calls.
    /// </summary>
    static string Play(string input, string prefs = null, string stats = null) =>
        Launch.Run(Launch.Device(prefs ?? Launch.InEgypt, stats), input);

    [Fact]
    public void RunCountsAnAttemptAndMovesTheChunksInTurn()
    {
        // Right after the tap the screen shows attempt 1 and 0 %, with no Obstacle2. Five seconds
        // on, both chunks are present. Two seconds later Obstacle1 is gone, so each chunk arrives
        // before the old one leaves.
        string output = Play(Start + "tap teleport;screen;wait 5;screen;wait 2;screen");
        Assert.Contains("sound: play EgyptMusic", output);
        string first = output.Between("> tap teleport", "> wait 5");
        Assert.Contains("text AttemptsText: Attempt 1", first);
        Assert.Contains("text PercentageText: 0 %", first);
        Assert.DoesNotContain("Obstacle2", first);
        string second = output.Between("> wait 5", "> wait 2");
        Assert.Contains("obstacles Obstacle1 at x -56.2", second);
        Assert.Contains("obstacles Obstacle2 at x 4.3", second);
        Assert.Contains("text PercentageText: 23 %", second);
        string third = output.After("> wait 2");
        Assert.DoesNotContain("Obstacle1", third);
        Assert.Contains("text PercentageText: 33 %", third);
    }

    [Fact]
    public void TutorialHintsShowOnTheFirstRunOnly()
    {
        string device = Launch.Device("{\"savedScene\":\"2\"}");
        // Times add up from launch: the left hint shows by 2 s, the right hint by 5.5 s, and the
        // game starts only after 9.1 s.
        string first = Launch.Run(device, "wait 2;screen;wait 3.5;screen;wait 3.6;screen");
        Assert.Contains("text LeftTutorialHint", first.Between("> wait 2", "> wait 3.5"));
        Assert.Contains("text RightTutorialHint", first.Between("> wait 3.5", "> wait 3.6"));
        Assert.DoesNotContain("log: Starting the game.", first.Before("> wait 3.6"));
        Assert.Contains("log: Starting the game.", first.After("> wait 3.6"));
        Assert.DoesNotContain("Tutorial", first.After("> wait 3.6"));

        // Same device, so the finished tutorial was saved and the second launch goes straight into
        // a moving run.
        string second = Launch.Run(device, "wait 2;screen");
        Assert.DoesNotContain("Tutorial", second);
        Assert.Contains("run moving", second);
    }

    [Fact]
    public void JumpAndTeleportAreCounted()
    {
        string device = Launch.Device(Launch.InEgypt);
        // The jump comes at 4.4 s (1.55 + 2.85). The pattern accepts any height from 2.00 to 3.99,
        // and the teleport lands at y -0.85, mirroring the 0.85 rest height on top.
        string output = Launch.Run(device, Start + "wait 2.85;tap jump;wait 0.2;screen;wait 1.2;tap teleport;wait 0.3;screen");
        Assert.Matches("runner on the top side at \\(-6\\.35, [23]\\.\\d\\d\\), run moving", output.Between("> tap jump", "> wait 1.2"));
        Assert.Contains("sound: play PlayerTeleport", output.After("> tap teleport"));
        Assert.Contains("runner on the bottom side at (-6.35, -0.85)", output.After("> tap teleport"));
        string stats = File.ReadAllText(Path.Combine(device, "GameStats.dat"));
        Assert.Contains("\"egyptJumps\":1,", stats);
        Assert.Contains("\"egyptTeleports\":1,", stats);
    }

    [Fact]
    public void RunnerLandsOnSquaresButDiesOnTheirSideOnBothSides()
    {
        // A jump at 2.7 s ends on top of Obstacle1 at y 1.85, one unit above the usual 0.85.
        // Without the jump the runner dies there at 13 %.
        string top = Play(Start + "wait 2.7;tap jump;wait 0.6;screen");
        Assert.DoesNotContain("GameOver", top.Before("> screen"));
        Assert.Contains("runner on the top side at (-6.32, 1.85), run moving", top);
        Assert.Contains("GameOver {Level: EgyptLevel, Obstacle: Obstacle1, Percentage: 13,", Play(Start + "wait 3.2"));

        // Mirror case after an immediate teleport: it lands at y -1.85, or dies at Obstacle3 at 58
        // % without a jump.
        string bottom = Play(Start + "tap teleport;wait 11.6;tap jump;wait 0.6;screen");
        Assert.DoesNotContain("GameOver", bottom.Before("> screen"));
        Assert.Contains("runner on the bottom side at (-6.33, -1.85), run moving", bottom);
        Assert.Contains("GameOver {Level: EgyptLevel, Obstacle: Obstacle3, Percentage: 58,", Play(Start + "tap teleport;wait 12.2"));
    }

    [Fact]
    public void ResetAfterARunOnTheBottomSideAimsJumpBurstsUpAgain()
    {
        PlayerParticleManager particles = null;
        ParticleSystem Particles()
        {
            GameObject g = new GameObject("Particles");
            g.AddComponent<ParticleSystemRenderer>();
            return g.AddComponent<ParticleSystem>();
        }
        // Replaces the registered scenes with one built here, so particles is set by the scene
        // callback when LoadScene(0) runs it.
        Engine.scenes.Clear();
        Engine.scenes.Add(("Level", () =>
        {
            GameObject runner = new GameObject("Runner");
            runner.AddComponent<SpriteRenderer>().sprite = new Sprite("Runner", 1, 1);
            particles = runner.AddComponent<PlayerParticleManager>();
            particles.trailParticle = Particles();
            particles.jumpParticle = Particles();
            particles.deathParticle = Particles();
            particles.teleportParticle = Particles();
        }));
        Engine.LoadScene(0);

        particles.switchSide(false);
        particles.resetParticles();
        // Quaternion defines no Equals of its own, so the rotation must match Euler(-90, 0, 0)
        // float for float.
        Assert.Equal(Quaternion.Euler(-90, 0, 0), particles.jumpParticle.transform.rotation);
    }

    [Fact]
    public void CollectablesFlyToTheCountAndComeBackOnRestart()
    {
        string output = Play(Start + "wait 1.9;screen;wait 7.5;screen;wait 1.5;screen");
        // TrimEnd gives "wait 1.55", so the pickup sound must play between the run start and the
        // first screen.
        Assert.Contains("sound: play CollectiblePickup", output.Between(Start.TrimEnd(';'), "> screen"));
        Assert.Contains("text CollectableCount: 1", output.Between("> wait 1.9", "> wait 6"));
        Assert.Contains("text CollectableCount: 0", output.Between("> wait 7.5", "> wait 1.5"));
        // After the restart the count is back to 1, so the collectable can be taken again on the
        // next attempt.
        Assert.Contains("text CollectableCount: 1", output.After("log: Restarting the game.").After("> wait 1.5"));
    }

    [Fact]
    public void DeathSavesReportsAndRestartsTheLevelOnce()
    {
        string device = Launch.Device(Launch.InEgypt);
        string output = Launch.Run(device, Start + "wait 3.2;screen;wait 1;screen;wait 6;screen");
        string death = output.Between("> wait 3.2", "> wait 1");
        // Everything from the death at 13 % appears before the next command: analytics, sound,
        // save, achievement progress and new-best text.
        Assert.Contains("analytics: GameOver {Level: EgyptLevel, Obstacle: Obstacle1, Percentage: 13, Attempts: 1}", death);
        Assert.Contains("sound: play PlayerDeath", death);
        Assert.Contains("log: Data saved.", death);
        Assert.Contains("achievements: CgkIw4LhotQCEAIQEQ progress 20", death);
        Assert.Contains("text NewBestText: New best!", death);
        Assert.Contains("runner on the top side at (-6.37, 0.85), hidden, dead", output.Between("> wait 1", "> wait 6"));
        string restarted = output.After("> wait 6");
        // Split gives one more piece than there are matches, and [1..] drops the first, so
        // Assert.Single holds only for exactly one start log.
        Assert.Single(restarted.Split("log: Starting the game.")[1..]);
        Assert.Contains("text AttemptsText: Attempt 2", restarted);
        Assert.Contains("\"egyptComplete\":13.", File.ReadAllText(Path.Combine(device, "GameStats.dat")));
    }

    [Fact]
    public void NewBestShowsOnlyWhenTheRoundedPercentageBeatsTheStoredOne()
    {
        // Both runs die at 13 %: the first stores the best, and the second's rounded 13 does not
        // exceed it.
        string output = Play(Start + "wait 3.2;screen;wait 7;wait 3.2;screen");
        Assert.Contains("New best!", output.Before("> wait 7"));
        Assert.Contains("GameOver {Level: EgyptLevel, Obstacle: Obstacle1, Percentage: 13, Attempts: 2}", output);
        Assert.DoesNotContain("New best!", output.After("> wait 7"));
    }

    [Fact]
    public void LevelCompleteCountsTheCollectedIntoTheTotal()
    {
        // The stats already hold 5 collectables and the run adds 2, so the popup shows 2 collected
        // and a total of 7.
        string output = Play(RunToTheEnd + "screen", stats: "{\"egyptCollectibles\":5,\"japanUnlocked\":true}");
        Assert.Contains("sound: stop EgyptMusic\nsound: play LevelComplete", output);
        Assert.Contains("analytics: LevelComplete {Level: EgyptLevel, Attempts: 1, Collectibles collected: 2}", output);
        Assert.Contains("achievements: CgkIw4LhotQCEAIQAg progress 100", output);
        string popup = output.After("> screen");
        Assert.Contains("text PercentageText: 100 %", popup);
        Assert.Contains("text CompleteCollected: 2", popup);
        Assert.Contains("text CompleteTotal: 7", popup);
        Assert.Contains("run stopped", popup);
    }

    [Fact]
    public void UnlockNoticeShowsWhenTheNextLevelIsEarnedButLocked()
    {
        // With 60 collectables and the next level locked, the notice is absent at 2.55 s and shows
        // with its sound by 3.15 s. Once the level is unlocked it never shows.
        string output = Play(Start + "wait 1;screen;wait 0.6;screen", stats: "{\"egyptCollectibles\":60}");
        Assert.DoesNotContain("UnlockNoticeText", output.Between("> wait 1", "> wait 0.6"));
        string shown = output.After("> wait 0.6");
        Assert.Contains("sound: play Notification", shown);
        Assert.Contains("text UnlockNoticeText: You can unlock the next level!", shown);

        Assert.DoesNotContain("UnlockNoticeText", Play(Start + "wait 2;screen", stats: "{\"egyptCollectibles\":60,\"japanUnlocked\":true}"));
    }

    [Fact]
    public void PauseStopsTheRunAndResumeRestartsItAfterTheCountdown()
    {
        // The pause comes at 2.55 s. After Resume the run is still stopped at 1.9 s and moving by
        // 2.1 s, so the countdown ends between the two.
        string output = Play(Start + "wait 1;click PauseButton;wait 1;screen;click ResumeButton;wait 1.9;screen;wait 0.2;screen");
        Assert.Contains("log: Pausing the game.", output);
        string paused = output.Between("> click PauseButton", "> click ResumeButton");
        Assert.Contains("run stopped", paused.After("> screen"));
        Assert.Contains("obstacles Obstacle1 at x -3.9", paused);
        string counting = output.Between("> click ResumeButton", "> wait 0.2");
        Assert.Contains("text ResumeCountdown: 3", counting);
        Assert.Contains("run stopped", counting);
        Assert.Contains("log: Resuming the game.", output.After("> wait 0.2"));
        Assert.Contains("run moving", output.After("> wait 0.2"));
    }

    [Fact]
    public void LevelCompleteButtonLandsOnTheLevelSelect()
    {
        string output = Play(RunToTheEnd + "click LevelCompleteButton;wait 1.5;screen");
        string menu = output.After("> click LevelCompleteButton");
        Assert.Contains("scene 1 MainMenu", menu);
        Assert.Contains("text EgyptPercentage: 100 %", menu);
        Assert.DoesNotContain("IntroMusic", menu);
    }

    [Fact]
    public void ShareSavesAScreenshotAndSharesIt()
    {
        string device = Launch.Device(Launch.InEgypt);
        string output = Launch.Run(device, RunToTheEnd + "click ShareButton");
        string png = Path.Combine(device, "Screenshot.png");
        Assert.Contains("share: Share Via action=android.intent.action.SEND type=image/png subject=Mirror Dash stream=file://" + png
            + " text=I've completed the Egypt Level in #mirrordash ! Can you beat that ?\\nplay.google.com/store/apps/details?id=com.example.mirrorrunner", output);
        // A PNG starts with an 8-byte signature whose bytes 1 to 3 spell PNG, followed by the IHDR
        // chunk with its big-endian width and height at offsets 16 and 20.
        byte[] bytes = File.ReadAllBytes(png);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, bytes[..4]);
        Assert.Equal(1920, System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)));
        Assert.Equal(1080, System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20)));
    }

    [Fact]
    public void LevelScreenFitsTheRunnerAndBackgrounds()
    {
        // 17.78 by 10 matches the 1920 by 1080 screen ratio (10 × 1920 / 1080 ≈ 17.78); the hills
        // share that width.
        string output = Play(Start + "screen");
        Assert.Contains("sprite BackgroundSky 17.78 x 10.00", output);
        Assert.Contains("sprite BackgroundHills 17.78 x 3.56", output);
        Assert.Contains("runner on the top side at (-6.35, 0.85)", output);
    }
}
