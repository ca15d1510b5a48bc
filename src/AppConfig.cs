/*
 * Keeps fixed app-wide settings: identifiers, the inputs for decrypting asset bundles, base web
 * addresses, the version string, and two folders under Unity's persistentDataPath for game data
 * and for asset bundles.
 */
using System.IO;
using UnityEngine;

public class AppConfig
{
    public const string releaseBundleId = "jp.example.novelgame";
    public const string developBundleId = "jp.example.novelgame.dev";
    /// <summary>
    /// Bootstrap copies this and the salt into AssetBundleManager, which uses both to decrypt each
    /// bundle it reads from disk.
    /// </summary>
    public const string assetBundlePassword = "ASSET_BUNDLE_PASSWORD";
    public const string assetBundleSalt = "ASSET_BUNDLE_SALT";
    public const string assetBaseUrl = "https://assets.visual-novel.example/";
    public const string webUrl = "https://www.visual-novel.example/";

    /// <summary>
    /// アプリのバージョン
    /// </summary>
    static public string version { get { return "1.0.1"; } }

    /// <summary>
    /// ゲームデータ保存先
    /// </summary>
    static public string dataPath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "gamedata"); } }

    /// <summary>
    /// アセットバンドル保存先
    /// </summary>
    static public string assetBundlePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "AssetBundles"); } }
}
