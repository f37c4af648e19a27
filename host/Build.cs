/*
 * Static helpers that create GameObjects with chosen components and placeholder art, so the scene
 * builders can assemble every scene in code. Make and Ui are the base constructors. Button, Text
 * and Popup stack components onto Ui objects, while Sprite, Box and Audio each attach one
 * component to an existing object. Backgrounds assembles a whole environment: two looping clouds,
 * three hidden buildings, their pool settings and a collector placed to the left.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>Makes scene objects the way a scene file would hold them: art is blank placeholders.</summary>
static class Build
{
    /// <summary>
    /// Parent, tag and the inactive state are applied only when given, so an object made with
    /// active false is deactivated before any caller gets it.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, string tag = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent;
        if (tag != null) g.tag = tag;
        if (!active) g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Extension method, so a chained call can place a newly made object. The z is always 0, in
    /// front of the camera that Camera puts at z -10.
    /// </summary>
    public static GameObject At(this GameObject g, float x, float y)
    {
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>A UI object: screen pixels, an overlay canvas.</summary>
    public static GameObject Ui(string name, Transform parent, float x, float y, float width = 200, float height = 100, bool active = true)
    {
        // RectTransform is requested in the constructor so the cast below holds. Position is in
        // screen pixels: 960, 540 is the centre of the 1920 x 1080 screen that Program sets.
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.parent = parent;
        g.transform.position = new Vector3(x, y, 0);
        ((RectTransform)g.transform).sizeDelta = new Vector2(width, height);
        if (!active) g.SetActive(false);
        return g;
    }

    public static Button Button(string name, Transform parent, float x, float y, bool active = true)
    {
        // Every button is 200 by 100 and gets an Image. Program.Show reads that Image's colour
        // without a null check.
        GameObject g = Ui(name, parent, x, y, 200, 100, active);
        g.AddComponent<Image>();
        return g.AddComponent<Button>();
    }

    public static Text Text(string name, Transform parent, string text, float x = 960, float y = 540, bool active = true)
    {
        Text t = Ui(name, parent, x, y, 400, 80, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static GameObject Popup(string name, Transform parent, out Text text, out Button close)
    {
        // Popups start hidden. Their text sits at Text's default centre position, and the close
        // button's persistent listener hides the popup again.
        GameObject popup = Ui(name, parent, 960, 540, 800, 600, false);
        popup.AddComponent<Image>();
        text = Text(name + "Text", popup.transform, "");
        close = Button(name + "Close", popup.transform, 1300, 800);
        close.onClick.AddPersistentListener(() => popup.SetActive(false));
        return popup;
    }

    public static Camera Camera()
    {
        // The MainCamera tag lets tag lookups find this camera. z -10 keeps it behind the z 0
        // plane that every other object uses.
        GameObject g = Make("Main Camera", null, "MainCamera");
        g.transform.position = new Vector3(0, 0, -10);
        return g.AddComponent<Camera>();
    }

    public static SpriteRenderer Sprite(GameObject g, float width, float height)
    {
        SpriteRenderer r = g.AddComponent<SpriteRenderer>();
        r.sprite = new Sprite(g.name, width, height);
        return r;
    }

    public static BoxCollider2D Box(GameObject g, float width, float height, bool trigger = false)
    {
        BoxCollider2D c = g.AddComponent<BoxCollider2D>();
        c.size = new Vector2(width, height);
        c.isTrigger = trigger;
        return c;
    }

    public static AudioSource Audio(GameObject g, string clip, float length, bool loop = false)
    {
        AudioSource s = g.AddComponent<AudioSource>();
        s.clip = new AudioClip(clip, length);
        s.loop = loop;
        return s;
    }

    /// <summary>Background pools: pieces that move left and wrap at the left edge, and the collector.</summary>
    public static EnvironmentManager Backgrounds(bool movingOnGamePause)
    {
        // The background image is handed to ScreenSizeAdapter as the object it works on.
        GameObject root = Make("Environment");
        EnvironmentManager environment = root.AddComponent<EnvironmentManager>();
        GameObject background = Make("Background", root.transform).At(0, 0);
        Sprite(background, 10, 10);
        root.AddComponent<ScreenSizeAdapter>().bgImage = background;

        GameObject clouds = Make("Clouds", root.transform);
        for (int i = 0; i < 2; i++)
        {
            // -4 + 9 * i puts the clouds at x -4 and 5. They start active and are tagged for
            // continuous scrolling.
            GameObject cloud = Make("Cloud" + i, clouds.transform, "ContinuousBackgroundObject").At(-4 + 9 * i, 3.5f);
            Sprite(cloud, 2, 1);
            Box(cloud, 2, 1, true);
        }
        GameObject buildings = Make("Buildings", root.transform);
        for (int i = 0; i < 3; i++)
        {
            // All three buildings wait inactive at x 11. Each is tagged BackgroundObject.
            GameObject building = Make("Building" + i, buildings.transform, "BackgroundObject", false).At(11, 2.5f);
            Sprite(building, 2, 3);
            Box(building, 2, 3, true);
        }
        // Both pools move left. Clouds move at speed 1 and continuously. Buildings move at speed 3
        // with a delay range of 3 to 6 and a start delay range of 1 to 3. MainMenu passes true for
        // movingOnGamePause and levels pass false.
        environment.backgroundPools = new[]
        {
            new BackgroundPool { pool = clouds, objectSpeed = 1, direction = new Vector3(-1, 0, 0), continuousBackground = true, movingOnGamePause = movingOnGamePause },
            new BackgroundPool { pool = buildings, objectSpeed = 3, direction = new Vector3(-1, 0, 0), minDelay = 3, maxDelay = 6, minStartDelay = 1, maxStartDelay = 3, movingOnGamePause = movingOnGamePause },
        };

        // The collector is a tall trigger at x -12. Its resetToPositionX of 11 matches the
        // buildings' starting x.
        GameObject collector = Make("BackgroundGarbageCollector", root.transform).At(-12, 0);
        Box(collector, 1, 20, true);
        collector.AddComponent<BackgroundGarbageCollector>().resetToPositionX = 11;
        return environment;
    }
}
