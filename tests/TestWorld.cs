using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using CalbeTia;
using StandIn;
using StandIn.Player;
using UnityEngine;
using Xunit;

// The engine and the game keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Lets a test boot the game again on a new device.</summary>
public class TestBootstrap : Bootstrap
{
    public static void Forget() { Initialized = false; }
}

/// <summary>
/// The device a test plays on: the engine stand-in reset, an empty data folder, the bundles built from
/// assets/ into StreamingAssets/Android, and the console player run on a typed script.
/// </summary>
public static class TestWorld
{
    static readonly string root = Path.Combine(Path.GetTempPath(), "calbetia-tests-" + Process.GetCurrentProcess().Id);
    static bool built;

    /// <summary>The built bundles (the player's StreamingAssets/Android).</summary>
    public static string Bundles { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets", "Android"); } }

    /// <summary>The assets/ folder beside tests/ (where this file was compiled from).</summary>
    public static string Assets { get { return AssetsOf(); } }

    static string AssetsOf([CallerFilePath] string source = "")
    {
        return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(source)), "assets");
    }

    /// <summary>A new device: nothing saved, nothing downloaded, the game not booted yet.</summary>
    public static void Fresh()
    {
        if (!built)
        {
            BundleBuilder.Build(Assets, Bundles);
            built = true;
        }
        Restart();
        Settings.dataPath = AppDomain.CurrentDomain.BaseDirectory;
        Settings.persistentDataPath = Path.Combine(root, "persistent");
        if (Directory.Exists(Settings.persistentDataPath)) Directory.Delete(Settings.persistentDataPath, true);
        Settings.systemLanguage = SystemLanguage.Japanese;
        Settings.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Settings.platform = RuntimePlatform.Android;
    }

    /// <summary>The same device started again: the engine reset, no bundle loaded, the game not booted yet.</summary>
    public static void Restart()
    {
        Engine.Reset();
        AssetBundleManager.Destroy();
        TestBootstrap.Forget();
    }

    /// <summary>A new device after a complete download: every bundle in the data folder.</summary>
    public static void Installed()
    {
        Fresh();
        foreach (var file in Directory.GetFiles(Bundles, "*", SearchOption.AllDirectories))
        {
            var to = Path.Combine(AppConfig.assetBundlePath, file.Substring(Bundles.Length + 1));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to, true);
        }
    }

    /// <summary>
    /// Runs the console player on the script (one command a line) from the scene (null: go on with the
    /// scenes loaded) and returns what it printed. settings are player.ini lines ("network=unreachable").
    /// </summary>
    public static string Play(string script, string scene = "Initialize", params string[] settings)
    {
        var player = new ConsolePlayer { firstScene = scene, quiet = true };
        player.settings.file = Path.Combine(root, "player.ini");
        player.settings.overrides["data"] = Settings.persistentDataPath;
        player.settings.overrides["language"] = Settings.systemLanguage.ToString();
        player.settings.overrides["network"] = Settings.internetReachability == NetworkReachability.NotReachable ? "unreachable" : "reachable";
        foreach (var line in settings)
        {
            var eq = line.IndexOf('=');
            player.settings.overrides[line.Substring(0, eq)] = line.Substring(eq + 1);
        }
        var output = new StringWriter();
        player.Run(new StringReader(script), output);
        return output.ToString();
    }

    /// <summary>An installed device booted to Home, the player named userName.</summary>
    public static void Home(string userName)
    {
        Installed();
        Play("", "Home");
        UserData.global.userName = userName;
    }

    /// <summary>What the player printed for one command (the first one given so).</summary>
    public static string At(string o, string cmd)
    {
        var i = o.IndexOf("> " + cmd + "\n");
        Assert.True(i >= 0, cmd);
        var j = o.IndexOf("\n> ", i + 2);
        return j < 0 ? o.Substring(i) : o.Substring(i, j - i);
    }

    /// <summary>The last screen the player showed.</summary>
    public static string Screen(string o) { return o.Substring(o.LastIndexOf("== screen")); }

    /// <summary>A text of the text table in Japanese.</summary>
    public static string Jp(string id) { return Localization.GetText(id, SystemLanguage.Japanese); }

    /// <summary>A free port on this machine for an asset server.</summary>
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
