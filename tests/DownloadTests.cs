/*
 * Runs the asset download against a local AssetServer on a free port, both through the Initialize
 * scene's start button and through AssetDownloadManager.StartDownload directly. Age stamps every
 * local bundle file with a fixed old time, and Written lists the files whose time changed since
 * then, so a test can tell exactly which files a run rewrote. xUnit creates a new instance per
 * test, so each test gets its own port and server, stopped in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using CalbeTia;
using CalbeTia.Net;
using StandIn;
using StandIn.Player;
using UnityEngine;
using Xunit;

public class DownloadTests : IDisposable
{
    static readonly DateTime Old = new DateTime(2000, 1, 1);
    readonly int port = TestWorld.FreePort();
    readonly AssetServer server = new AssetServer();
    /// <summary>
    /// Passed to Play as a launch argument that points the game at the local server.
    /// </summary>
    string Host { get { return "asset_host=127.0.0.1:" + port; } }

    public void Dispose() { server.Stop(); }

    static string[] Files() { return Directory.GetFiles(AppConfig.assetBundlePath, "*", SearchOption.AllDirectories); }

    static void Age() { foreach (var f in Files()) File.SetLastWriteTimeUtc(f, Old); }

    /// <summary>The files written since Age().</summary>
    static string Written()
    {
        // Paths relative to the bundle folder, sorted ordinally and joined with spaces, e.g.
        // "asset_list.json data".
        return string.Join(" ", Files().Where(f => File.GetLastWriteTimeUtc(f) != Old)
            .Select(f => f.Substring(AppConfig.assetBundlePath.Length + 1)).OrderBy(f => f, StringComparer.Ordinal));
    }

    [Fact]
    public void FirstStartFetchesEveryBundleSecondStartNothingNew()
    {
        TestWorld.Fresh();
        server.Start(port, TestWorld.Bundles);
        var output = TestWorld.Play("click StartButton", "Initialize", Host);
        var listed = Directory.GetFiles(TestWorld.Bundles, "*", SearchOption.AllDirectories);
        // The progress counter ends at done/total, where total is one fewer than the number of
        // files served.
        Assert.Contains("(" + (listed.Length - 1) + "/" + (listed.Length - 1) + ")", output);
        Assert.Contains("-- scene loaded: LanguageSelect", output);
        foreach (var f in listed)
            Assert.Equal(File.ReadAllBytes(f), File.ReadAllBytes(AppConfig.assetBundlePath + f.Substring(TestWorld.Bundles.Length)));
        UserData.SaveGlobal();
        Age();
        TestWorld.Restart();
        output = TestWorld.Play("click StartButton", "Initialize", Host);
        // On the second start the bundles already match, so only the list itself is rewritten.
        Assert.Equal("asset_list.json", Written());
        Assert.Contains("-- scene loaded: Eula", output);
    }

    [Theory]
    [InlineData("reachable", "ダウンロードに失敗しました。")]
    [InlineData("unreachable", "ネットワークに接続できません。")]
    public void FailedStartShowsDialogAndRetryGoesOn(string network, string message)
    {
        TestWorld.Fresh();
        TestWorld.Play("", "Initialize", Host);
        // For unreachable, the server runs but the game is told the network is down. For
        // reachable, the network looks up but no server answers yet. Starting the server
        // afterwards lets the retry through DialogButton1 carry on.
        if (network == "unreachable") server.Start(port, TestWorld.Bundles);
        Assert.Contains(message, TestWorld.Play("click StartButton", null, Host, "network=" + network));
        if (network == "reachable") server.Start(port, TestWorld.Bundles);
        Assert.Contains("-- scene loaded: LanguageSelect", TestWorld.Play("click DialogButton1", null, Host, "network=reachable"));
    }

    [Theory]
    [InlineData("data", "", "complete", "asset_list.json data")]
    [InlineData("data", "gone/", "error", "")]
    public void KeptIsNotFetchedChangedIsMissingFails(string changed, string under, string result, string written)
    {
        TestWorld.Installed();
        server.Start(port, TestWorld.Bundles);
        var listFile = Path.Combine(AppConfig.assetBundlePath, "asset_list.json");
        var list = JsonUtility.FromJson<AssetDownloadManager.AssetList>(File.ReadAllText(listFile));
        // Setting one entry's hash to old makes that bundle differ from the server's list.
        foreach (var a in list.assets) if (a.name == changed) a.hash = "old";
        File.WriteAllText(listFile, JsonUtility.ToJson(list));
        Age();
        var url = "http://127.0.0.1:" + port + "/v/android/";
        string done = null;
        float progress = 0;
        // With under empty, only data and the list are rewritten. With gone/ the bundle URLs point
        // nowhere, so the download fails, writes nothing and leaves progress at 0.
        AssetDownloadManager.StartDownload(url + "asset_list.json", url + under, AppConfig.assetBundlePath,
            (o, e) => done = "complete", p => progress = p, (o, e) => done = "error", false);
        Engine.RunUntil(() => done != null, 10);
        Assert.Equal(result, done);
        Assert.Equal(written, Written());
        Assert.Equal(result == "complete" ? 1f : 0f, progress);
    }
}
