using System.Diagnostics;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Launches the host as a player starts the game, on a device data folder of its own.</summary>
static class Launch
{
    static string Bin => AppContext.BaseDirectory;

    /// <summary>A new device data folder, with saved preferences and files as earlier play would leave them.</summary>
    public static string Device(string prefs = null, string stats = null)
    {
        string folder = Path.Combine(Path.GetTempPath(), "device-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        if (prefs != null) File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"), prefs);
        if (stats != null) File.WriteAllText(Path.Combine(folder, "GameStats.dat"), stats);
        return folder;
    }

    /// <summary>A fresh process of the host, fed the typed lines; date sets the device's clock.</summary>
    public static string Run(string device, string input, string date = null)
    {
        var start = new ProcessStartInfo(date == null ? "dotnet" : "faketime")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
        };
        if (date != null) { start.ArgumentList.Add(date); start.ArgumentList.Add("dotnet"); }
        foreach (string a in new[] { Path.Combine(Bin, "Host.dll"), "--data", device }) start.ArgumentList.Add(a);
        using Process p = Process.Start(start);
        p.StandardInput.Write(input.Replace(";", "\n") + "\nquit\n");
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        string errors = p.StandardError.ReadToEnd();
        p.WaitForExit();
        Assert.True(p.ExitCode == 0, errors);
        return output;
    }

    /// <summary>
    /// A fresh launch of the host inside this test process, in a load context of its own, so the
    /// test can make its own calls to the stand-ins between typed lines (steps are lines or calls).
    /// </summary>
    public static string InProcess(string device, params object[] steps)
    {
        var context = new Isolated();
        var reader = new Steps(steps, (type, method, args) =>
            context.LoadFromAssemblyName(new AssemblyName("Stubs")).GetType(type).GetMethod(method).Invoke(null, args));
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            reader.RunCalls();
            context.LoadFromAssemblyName(new AssemblyName("Host")).GetType("Program").GetMethod("Run").Invoke(null, new object[] { device, reader });
        }
        finally { Console.SetOut(console); context.Unload(); }
        return output.ToString();
    }

    public delegate object Call(string type, string method, params object[] args);

    class Isolated : AssemblyLoadContext
    {
        public Isolated() : base(isCollectible: true) { }
        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(Bin, name.Name + ".dll");
            return name.Name is "Host" or "Assembly-CSharp" or "Stubs" or "BigGustave" ? LoadFromAssemblyPath(path) : null;
        }
    }

    class Steps : TextReader
    {
        readonly Queue<object> steps;
        readonly Call call;
        public Steps(object[] steps, Call call) { this.steps = new Queue<object>(steps); this.call = call; }

        public void RunCalls()
        {
            while (steps.Count > 0 && steps.Peek() is Action<Call> a) { steps.Dequeue(); a(call); }
        }

        public override string ReadLine()
        {
            RunCalls();
            return steps.Count > 0 ? (string)steps.Dequeue() : null;
        }
    }

    /// <summary>The lines after the first one that contains the marker.</summary>
    public static string After(this string output, string marker)
    {
        int i = output.IndexOf(marker, StringComparison.Ordinal);
        Assert.True(i >= 0, "missing: " + marker + "\n" + output);
        return output.Substring(i + marker.Length);
    }

    /// <summary>The lines before the first one that contains the marker.</summary>
    public static string Before(this string output, string marker)
    {
        int i = output.IndexOf(marker, StringComparison.Ordinal);
        Assert.True(i >= 0, "missing: " + marker + "\n" + output);
        return output.Substring(0, i);
    }

    /// <summary>The lines between one marker and the next.</summary>
    public static string Between(this string output, string from, string to)
    {
        string rest = output.After(from);
        int i = rest.IndexOf(to, StringComparison.Ordinal);
        return i < 0 ? rest : rest.Substring(0, i);
    }

    public const string LevelStart = "Tutorial\":\"1\",\"savedScene\":\"2\"";
    /// <summary>Preferences of a player who did the tutorial and last left the game in Egypt.</summary>
    public static string InEgypt => "{\"" + LevelStart + "}";
}
