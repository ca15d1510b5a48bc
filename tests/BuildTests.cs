/*
 * Checks storage round trips: user data saved to encrypted files and read back, and asset bundles
 * loaded with the app's path, password and salt.
 */
using System;
using System.IO;
using System.Text;
using CalbeTia;
using UnityEngine;
using Xunit;

public class BuildTests
{
    [Fact]
    public void SaveOfGlobalAndSlotReadsBackFromEncryptedFiles()
    {
        TestWorld.Fresh();
        UserData.Initialize();
        UserData.global.userName = "葵";
        UserData.global.AddGoods("story_0c_01");
        UserData.global.character[2].AddSteel("1_01");
        UserData.game.Character(3).Story(1).Scenario(2).AddReadLine(7);
        UserData.SaveGlobal();
        UserData.Save(4);
        // Neither file may contain the field name charId as plain UTF-8, so both must be stored
        // encoded.
        foreach (var file in new[] { "gamedata_global", "gamedata_004" })
            Assert.DoesNotContain("charId", Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(AppConfig.dataPath, file))));
        // Initialize clears the in-memory data first, so the asserts below see only what Load read
        // from disk.
        UserData.Initialize();
        UserData.Load(4);
        Assert.Equal("葵", UserData.global.userName);
        Assert.Equal("story_0c_01", UserData.global.goods["story_0c_01"].goods);
        Assert.Equal(new[] { "1_01" }, UserData.global.character[2].steelId);
        Assert.Equal(new[] { 7 }, UserData.game.character[3].story[1].scenario[2].readLines.lines);
    }

    [Fact]
    public void BundleBuiltFromAssetsLoadsAndAMissingOneFails()
    {
        TestWorld.Installed();
        AssetBundleManager.assetBundlePath = AppConfig.assetBundlePath;
        AssetBundleManager.password = AppConfig.assetBundlePassword;
        AssetBundleManager.salt = AppConfig.assetBundleSalt;
        Assert.Equal(File.ReadAllText(Path.Combine(TestWorld.Assets, "data", "text.txt")), AssetBundleManager.LoadAsset<TextAsset>("data", "text").text);
        // Asking for a bundle name with no file throws a plain Exception.
        var e = Assert.Throws<Exception>(() => AssetBundleManager.LoadAssetBundle("ui/none"));
        Assert.Contains("not found asset bundle", e.Message);
    }
}
