/*
 * Registers the seven scene builders with Engine in build-index order, loads scene 0, then reads
 * input lines and turns each one into simulated frames. Each command sets Input fields or calls a
 * button, banner or dialog, runs frames through Engine.RunFrame, and then clears the input, so the
 * input exists only during those frames. Command returns false once Engine.quitRequested is set,
 * which ends the loop. Show prints the active texts, buttons, images, animations and background
 * sprites, then the level and dialog state.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine's part. It loads scene 0, runs frames of simulated time and takes a
/// player's typed input, one command a line, printing what a player would see and hear.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int data = Array.IndexOf(args, "--data");
        // --data followed by a folder picks the save folder. If the value is missing, device-data
        // in the current directory is used.
        string folder = data >= 0 && data + 1 < args.Length ? args[data + 1] : Path.Combine(Directory.GetCurrentDirectory(), "device-data");
        Run(folder, Console.In);
        return 0;
    }

    public static void Run(string dataFolder, TextReader input)
    {
        // Invariant culture keeps a dot as the decimal sign for parsed seconds and printed
        // numbers.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Directory.CreateDirectory(dataFolder);
        Application.persistentDataPath = Path.GetFullPath(dataFolder);
        // The platform is fixed to Android and the screen to 1920 x 1080, the size that all UI
        // positions in the scene builders assume.
        Application.platform = RuntimePlatform.Android;
        Screen.width = 1920;
        Screen.height = 1080;
        Engine.scenes.Add(("LoadingScreen", MenuScenes.LoadingScreen));
        Engine.scenes.Add(("MainMenu", MenuScenes.MainMenu));
        foreach (string level in LevelScene.Names)
            Engine.scenes.Add((level, () => LevelScene.Build(level)));
        Engine.LoadScene(0);

        string line;
        while ((line = input.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            // The loop stops on quit, on a command that reports quitting, or on a quit request.
            // Engine.Quit runs afterwards in every case, including at end of input.
            if (words[0] == "quit" || !Command(words) || Engine.quitRequested) break;
        }
        Engine.Quit();
        Console.WriteLine("game closed");
    }

    static bool Command(string[] words)
    {
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                return Frames(Seconds(argument));
            case "click":
                // Takes the last active button with that name, so when two share a name, the later
                // one in ActiveObjects order is clicked.
                Button button = Engine.ActiveObjects().Select(g => g.GetComponent<Button>()).LastOrDefault(b => b != null && b.name == argument);
                if (button == null) Console.WriteLine("no active button " + argument);
                else button.onClick.Invoke();
                return Frames(1);
            case "key":
                if (!Enum.TryParse(argument, out KeyCode key)) { Console.WriteLine("no key " + argument); return true; }
                // The key counts as released for exactly one frame, then the set is cleared.
                Input.keysReleased.Add(key);
                bool running = Frames(1);
                Input.keysReleased.Clear();
                return running;
            case "tap" when argument == "banner":
                if (BannerView.shown == null) { Console.WriteLine("no banner on screen"); return true; }
                BannerView.shown.Tap();
                return Frames(1);
            case "tap":
            case "hold":
                RectTransform area = argument == "jump" ? LevelScene.jumpArea : argument == "teleport" ? LevelScene.teleportArea : null;
                if (area == null) { Console.WriteLine("no " + argument + " area on screen"); return true; }
                Input.mousePosition = area.position;
                Input.touching = true;
                // Hold keeps the touch for the given seconds, or 0 if none are given. Tap keeps it
                // only until one fixed step has run.
                running = words[0] == "hold" ? Frames(Seconds(words.Length > 2 ? words[2] : "0")) : FramesUntilFixedStep();
                Input.touching = false;
                return running;
            case "dialog":
                if (!AndroidDialog.Answer(argument == "yes")) Console.WriteLine("no dialog on screen");
                return Frames(1);
            case "screen":
                Show();
                return true;
            default:
                Console.WriteLine("commands: wait S, click NAME, key NAME, tap jump|teleport|banner, hold jump|teleport S, dialog yes|no, screen, quit");
                return true;
        }
    }

    /// <summary>
    /// Seconds to frames, rounded. For example, with a frameTime of 0.02, 1.5 s gives 75. A
    /// non-numeric argument makes double.Parse throw.
    /// </summary>
    static int Seconds(string s) => (int)Math.Round(double.Parse(s, CultureInfo.InvariantCulture) / Engine.frameTime);

    static bool Frames(int count)
    {
        // Stops early once a quit is requested.
        for (int i = 0; i < count && !Engine.quitRequested; i++) Engine.RunFrame();
        return !Engine.quitRequested;
    }

    /// <summary>A touch for a moment: held until one fixed step has seen it.</summary>
    static bool FramesUntilFixedStep()
    {
        // Runs frames until the fixed-step counter moves past its starting value.
        long start = Engine.fixedSteps;
        while (Engine.fixedSteps == start && !Engine.quitRequested) Engine.RunFrame();
        return !Engine.quitRequested;
    }

    /// <summary>
    /// Alpha is printed only when it is below 1.
    /// </summary>
    static string Alpha(Color c) => c.a < 1 ? $" (alpha {c.a:0.00})" : "";

    /// <summary>What a player sees: the scene, the fade, the texts, the buttons, the runner.</summary>
    static void Show()
    {
        Scene scene = SceneManager.GetActiveScene();
        // The fade prints as 0 when there is no GameManager or no Fading component.
        Image overlay = GameObject.FindGameObjectWithTag("GameManager")?.GetComponent<Fading>()?.overlay;
        Console.WriteLine($"scene {scene.buildIndex} {scene.name}, fade {(overlay == null ? 0 : overlay.color.a):0.00}, volume {AudioListener.volume:0.00}");
        // ToList takes a snapshot of the active objects before printing.
        foreach (GameObject g in Engine.ActiveObjects().ToList())
        {
            if (g.GetComponent<Text>() is Text t) Console.WriteLine($"text {g.name}: {t.text.Replace("\n", " | ")}{Alpha(t.color)}");
            if (g.GetComponent<Button>() is Button b)
                Console.WriteLine($"button {g.name} at ({g.transform.position.x:0}, {g.transform.position.y:0}){Alpha(b.GetComponent<Image>().color)}");
            else if (g.GetComponent<Image>() is Image i && g.name != "FadeOverlay") Console.WriteLine($"image {g.name}{Alpha(i.color)}");
            if (g.GetComponent<Animator>() is Animator a && a.state != null) Console.WriteLine($"animation {g.name}: {a.state}");
            // Sprite sizes are printed only for objects whose names start with Background.
            if (g.name.StartsWith("Background") && g.GetComponent<SpriteRenderer>() is SpriteRenderer r)
                Console.WriteLine($"sprite {g.name} {r.bounds.size.x:0.00} x {r.bounds.size.y:0.00}");
        }
        LevelScene.Show();
        if (AndroidDialog.shown != null) Console.WriteLine("dialog on screen: " + AndroidDialog.shown);
    }
}
