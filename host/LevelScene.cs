/*
 * Builds one level scene in code: the camera, the floor, four obstacle chunks made from the chunks
 * table, and the triggers that activate and reset those chunks. It also builds the runner with its
 * particles and animator, the HUD, the tutorial, the completion and pause UI, the backgrounds, and
 * the LevelControl that is wired to all of them. Build stores the runner, the LevelManager and the
 * two touch areas in static fields. Program reads jumpArea and teleportArea to aim simulated
 * touches, and Show reads runner and level. Show therefore prints nothing until some level has
 * been built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Scenes 2 to 6, the five levels, on one layout of four obstacle chunks (about 20 s of running).
/// From the run's start: three squares at 3.1 s and a triangle at 4.6 s on top, a spike at 7.3 s
/// and a square at 8.8 s on top, three squares at 12 s and a spike at 13.5 s below, a triangle at
/// 16.6 s below, the end at 19.7 s; collectables on top at 1.5 s and 17.4 s, below at 1.9 s.
/// </summary>
static class LevelScene
{
    /// <summary>
    /// Program registers these after the two menu scenes, so Egypt is scene 2 and Britain scene 6.
    /// Each name also becomes the name of the level's root object.
    /// </summary>
    public static readonly string[] Names = { "EgyptLevel", "JapanLevel", "FranceLevel", "ItalyLevel", "BritainLevel" };
    /// <summary>
    /// Set on every Build. Program moves the simulated touch to these areas' positions for tap and
    /// hold commands.
    /// </summary>
    public static RectTransform jumpArea, teleportArea;
    static Player runner;
    static LevelManager level;

    /// <summary>
    /// chunkStart is both the x of every chunk object and the offset added to each piece's x.
    /// chunkLength places the end marker, and top is how far a piece sits above or below y 0. For
    /// example, the first chunk's Triangle at 45 lands at 9.5 + 45 = 54.5, y 0.85.
    /// </summary>
    const float chunkStart = 9.5f, chunkLength = 60, top = 0.85f;

    // Pieces of each chunk: kind, x in the chunk, and the side (1 top, -1 below).
    static readonly (string kind, float x, int side)[][] chunks =
    {
        new[] { ("Collectable", 5f, 1), ("Collectable", 10f, -1), ("Square", 25f, 1), ("Square", 26f, 1), ("Square", 27f, 1), ("Triangle", 45f, 1) },
        new[] { ("Spike", 20f, 1), ("Square", 40f, 1) },
        new[] { ("Square", 20f, -1), ("Square", 21f, -1), ("Square", 22f, -1), ("Spike", 40f, -1) },
        new[] { ("Triangle", 20f, -1), ("Collectable", 30f, 1) },
    };

    public static void Build(string levelName)
    {
        Camera camera = Camera();
        // Screen.width / 7 is integer division, 1920 / 7 = 274 pixels, converted to a world x for
        // the percentage object.
        float runnerX = camera.ScreenToWorldPoint(new Vector3(Screen.width / 7, 0)).x;
        Transform canvas = Make("Canvas").transform;

        // The floor is 40 by 0.7 at y 0. It gets a solid collider and layer 8.
        GameObject floor = Make("Floor").At(0, 0);
        floor.layer = 8;
        Sprite(floor, 40, 0.7f);
        Box(floor, 40, 0.7f);

        GameObject level = Make(levelName);
        // The manager goes into the static field used by Show and into a local used for wiring
        // below.
        LevelManager manager = LevelScene.level = level.AddComponent<LevelManager>();
        var obstacles = new List<Obstacle>();
        for (int i = 0; i < chunks.Length; i++)
        {
            // Every chunk object sits at x 9.5. Pieces are placed by world position with the same
            // offset, so each one lands at chunkStart + x.
            GameObject chunk = Make("Obstacle" + (i + 1), level.transform).At(chunkStart, 0);
            obstacles.Add(chunk.AddComponent<Obstacle>());
            foreach (var (kind, x, side) in chunks[i]) Piece(kind, chunk.transform, chunkStart + x, side);
            // Only the last chunk gets a LevelEnd marker, a 0.5 by 10 trigger. The others get a
            // 0.2 square ObstacleEnd trigger. Both sit at 9.5 + 60 = 69.5.
            bool last = i == chunks.Length - 1;
            GameObject end = Make(last ? "LevelEnd" : "ObstacleEnd", chunk.transform, last ? "LevelEnd" : "ObstacleEnd").At(chunkStart + chunkLength, 0);
            Box(end, last ? 0.5f : 0.2f, last ? 10 : 0.2f, true);
        }
        // The array follows the table order, so obstacles[0] is the first chunk.
        manager.obstacles = obstacles.ToArray();

        // Two ObstacleActivatorResetor components share the manager. The one at x 8.9 leaves
        // resetor false, and the one at x -10.5 sets it true.
        GameObject activator = Make("ObstacleActivator").At(8.9f, 0);
        Box(activator, 0.2f, 10, true);
        activator.AddComponent<ObstacleActivatorResetor>().levelManager = manager;
        GameObject resetor = Make("ObstacleResetor").At(-10.5f, 0);
        Box(resetor, 0.2f, 10, true);
        ObstacleActivatorResetor reset = resetor.AddComponent<ObstacleActivatorResetor>();
        reset.levelManager = manager;
        reset.resetor = true;
        // These two tagged triggers get no script and no position, so they sit at the origin.
        Box(Make("ObstacleDisabler", null, "ObstacleAnimatorDisable"), 0.2f, 10, true);
        Box(Make("ObstacleEnabler", null, "ObstacleAnimatorEnable"), 0.2f, 10, true);

        runner = Runner(out PlayerParticleManager particles);
        GameObject hud = Make("HUD", canvas);
        // The screen is split in halves: x 960 to 1920 (centre 1440) for jump, and 0 to 960
        // (centre 480) for teleport.
        jumpArea = (RectTransform)Ui("JumpArea", hud.transform, 1440, 540, 960, 1080).transform;
        teleportArea = (RectTransform)Ui("TeleportArea", hud.transform, 480, 540, 960, 1080).transform;
        runner.jumpDetector = jumpArea;
        runner.teleportDetector = teleportArea;

        Text attempts = Text("AttemptsText", hud.transform, "", 960, 800);
        attempts.tag = "UIAttempts";
        // The attempts text starts fully transparent.
        attempts.color = Color.clear;
        attempts.gameObject.AddComponent<UIAttempts>();
        GameObject newBest = Make("NewBest", hud.transform, "UINewBest");
        newBest.AddComponent<UINewBest>().newBestDisplay = Text("NewBestText", newBest.transform, "New best!", 960, 700, false).gameObject;
        Ui("CollectableImage", hud.transform, 100, 1000).tag = "UICollectableImage";
        Text count = Text("CollectableCount", hud.transform, "0", 180, 1000);
        count.gameObject.AddComponent<UICollectableCount>();
        GameObject notice = Make("UnlockNotice", hud.transform);
        notice.AddComponent<UINotificationLevelUnlock>().notification = Text("UnlockNoticeText", notice.transform, "You can unlock the next level!", 960, 950, false).gameObject;

        // Placed at runnerX. The same component also holds the percentage text and the activator
        // object.
        GameObject percentageObject = Make("LevelPercentage").At(runnerX, 0);
        LevelPercentage percentage = percentageObject.AddComponent<LevelPercentage>();
        percentage.percentageText = Text("PercentageText", hud.transform, "0 %", 960, 1030);
        percentage.obstacleActivator = activator;
        Make("LevelPercentageTarget", null, "LevelPercentageTarget");

        GameObject tutorialObject = Make("Tutorial");
        TutorialManager tutorial = tutorialObject.AddComponent<TutorialManager>();
        // Both tutorial halves start hidden and cover the same halves as the touch areas.
        tutorial.leftTutorialBG = Ui("LeftTutorialBG", hud.transform, 480, 540, 960, 1080, false);
        tutorial.leftTutorialIndicator = Text("LeftTutorialHint", hud.transform, "Tap the left side to teleport", 480, 540, false).gameObject;
        tutorial.rightTutorialBG = Ui("RightTutorialBG", hud.transform, 1440, 540, 960, 1080, false);
        tutorial.rightTutorialIndicator = Text("RightTutorialHint", hud.transform, "Tap the right side to jump", 1440, 540, false).gameObject;

        // The completion popup starts hidden, so its texts and two buttons, being its children,
        // are hidden with it.
        GameObject popup = Ui("LevelCompletePopup", canvas, 960, 540, 1000, 800, false);
        LevelComplete complete = Make("LevelComplete").AddComponent<LevelComplete>();
        complete.levelCompletePopup = popup;
        complete.levelAttempts = Text("CompleteAttempts", popup.transform, "");
        complete.collectiblesCountText = count;
        complete.collectiblesCollectedPopupText = Text("CompleteCollected", popup.transform, "0");
        complete.totalCollectiblesText = Text("CompleteTotal", popup.transform, "0");
        Button completeButton = Button("LevelCompleteButton", popup.transform, 760, 300);
        Button share = Button("ShareButton", popup.transform, 1160, 300);

        // The pause panel covers the whole screen and starts hidden. The pause button itself lives
        // in the HUD.
        GameObject pausePanel = Ui("PausePanel", canvas, 960, 540, 1920, 1080, false);
        Button pause = Button("PauseButton", hud.transform, 1820, 1000);
        Button resume = Button("ResumeButton", pausePanel.transform, 960, 540);
        Button back = Button("BackToMenuButton", pausePanel.transform, 960, 350);
        Text countdown = Text("ResumeCountdown", canvas, "3", 960, 540, false);

        GameObject sky = Make("BackgroundSky").At(0, 0);
        Sprite(sky, 20, 10);
        GameObject hills = Make("BackgroundHills").At(0, -2);
        Sprite(hills, 20, 4);
        // Only the hills follow the camera. Sky and hills are both handed to LevelControl as
        // scaleBackgroundImages.
        hills.AddComponent<Follow>().followObj = camera.gameObject;
        // Passes false for movingOnGamePause, where MainMenu passes true.
        Backgrounds(false);

        GameObject levelScripts = Make("LevelScripts", null, "LevelScripts");
        levelScripts.AddComponent<LevelInfo>().levelObjectReferences = new[] { back.gameObject, completeButton.gameObject, share.gameObject };
        LevelControl control = levelScripts.AddComponent<LevelControl>();
        control.player = runner;
        control.tutorialManager = tutorial;
        control.level = manager;
        control.levelPercentage = percentage;
        control.levelComplete = complete;
        control.resumeCountdownText = countdown;
        control.scaleBackgroundImages = new[] { sky, hills };

        // Pause shows the panel before calling pause. Resume hides the panel, then calls
        // resume(true).
        pause.onClick.AddPersistentListener(() => { pausePanel.SetActive(true); control.pause(); });
        resume.onClick.AddPersistentListener(() => { pausePanel.SetActive(false); control.resume(true); });
        GameObject clickSound = Make("UIClickSound");
        // Only these five buttons get the click sound.
        clickSound.AddComponent<UIAddClickSound>().buttons = new[] { pause, resume, back, completeButton, share };
    }

    static void Piece(string kind, Transform chunk, float x, int side)
    {
        // side is 1 or -1, so the piece's y is +0.85 or -0.85.
        GameObject piece = Make(kind, chunk).At(x, side * top);
        if (kind == "Collectable")
        {
            piece.tag = "Collectable";
            Sprite(piece, 0.6f, 0.6f);
            Box(piece, 0.6f, 0.6f, true);
            piece.AddComponent<CollectablePickup>();
            return;
        }
        Sprite(piece, 1, 1);
        if (kind == "Triangle")
        {
            // The triangle itself stays untagged and has no collider. Its child sits at y ±0.75
            // (top - 0.1) and carries the Triangle tag, a solid 0.5 by 0.6 box and the
            // ObstacleAnimator.
            GameObject collider = Make("TriangleCollider", piece.transform, "Triangle").At(x, side * (top - 0.1f));
            Box(collider, 0.5f, 0.6f);
            collider.AddComponent<ObstacleAnimator>();
            return;
        }
        piece.tag = kind;
        // Only squares get layer 9 and a full 1 by 1 solid box. Any other kind, in the table only
        // Spike, is moved to y ±0.6 with a flat 0.8 by 0.4 box.
        if (kind == "Square") { piece.layer = 9; Box(piece, 1, 1); }
        else { piece.transform.position = new Vector3(x, side * 0.6f); Box(piece, 0.8f, 0.4f); }
        piece.AddComponent<ObstacleAnimator>();
    }

    static Player Runner(out PlayerParticleManager particles)
    {
        GameObject g = Make("Player", null, "Player");
        Player player = g.AddComponent<Player>();
        player.topCharacter = new Sprite("RunnerTop", 1, 1);
        player.bottomCharacter = new Sprite("RunnerBottom", 1, 1);
        particles = g.AddComponent<PlayerParticleManager>();
        particles.topParticleMaterial = new Material("TopParticles");
        particles.bottomParticleMaterial = new Material("BottomParticles");
        GameObject holder = Make("PlayerParticles");
        // Trail and jump particles start active, while death and teleport start inactive. All four
        // share one holder with no parent, and each has a duration of 0.3.
        particles.trailParticle = Particles("TrailParticle", holder, true);
        particles.jumpParticle = Particles("JumpParticle", holder, true);
        particles.deathParticle = Particles("DeathParticle", holder, false);
        particles.teleportParticle = Particles("TeleportParticle", holder, false);
        g.AddComponent<Rigidbody2D>().gravityScale = 10;
        // The runner starts showing the top sprite. Gravity scale is 10, and the 0.5-long Dead
        // clip gets an event named disablePlayerAnimationEvent at 0.5.
        g.AddComponent<SpriteRenderer>().sprite = player.topCharacter;
        Animator animator = g.AddComponent<Animator>();
        animator.AddClip("Shrink", 0.05f);
        animator.AddClip("Expand", 0.15f);
        animator.AddClip("Dead", 0.5f, (0.5f, "disablePlayerAnimationEvent"));
        Box(g, 1, 1);
        return player;
    }

    static ParticleSystem Particles(string name, GameObject holder, bool active)
    {
        GameObject g = Make(name, holder.transform, null, active);
        g.AddComponent<ParticleSystemRenderer>();
        ParticleSystem system = g.AddComponent<ParticleSystem>();
        system.duration = 0.3f;
        return system;
    }

    /// <summary>The runner's side and state, in a level.</summary>
    public static void Show()
    {
        // Returns when no level has been built, since runner is set only by Build.
        if (runner == null) return;
        Vector3 p = runner.transform.position;
        // The side is judged by the sign of y, so y 0 counts as top.
        string side = p.y >= 0 ? "top" : "bottom";
        string shown = runner.GetComponent<SpriteRenderer>().enabled ? "" : ", hidden";
        // Lists only chunks that are active themselves, with their current x.
        foreach (Obstacle chunk in level.obstacles)
            if (chunk.gameObject.activeSelf) Console.WriteLine($"obstacles {chunk.name} at x {chunk.transform.position.x:0.0}");
        Console.WriteLine($"runner on the {side} side at ({p.x:0.00}, {p.y:0.00}){shown}{(runner.dead ? ", dead" : "")}, run {(LevelControl.gameRunning ? "moving" : "stopped")}");
    }
}
