/*
 * Wraps Unity's Debug logging with an optional tag prefix, elapsed-time and texture-format
 * reports, and writes each log message to log.txt in the persistent data path when HandleLog
 * receives it; DeleteLogFile empties that record by removing the file.
 */
using System;
using System.IO;
using UnityEngine;

namespace CalbeTia
{
    /// <summary>
    /// デバッグ用のログ出力
    /// </summary>
    public static class DebugUtil
    {
        /// <summary>
        /// ログファイルのパス
        /// </summary>
        static string logFile { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "log.txt"); } }

        /// <summary>
        /// ログ出力（タグがある場合は "[タグ] メッセージ"）
        /// </summary>
        public static void Log(string msg, string tag = "")
        {
            // A null or empty tag gives the bare message, while tag "net" with message "ok" logs
            // "[net] ok".
            Debug.Log(string.IsNullOrEmpty(tag) ? msg : "[" + tag + "] " + msg);
        }

        /// <summary>
        /// 情報ログ出力
        /// </summary>
        public static void LogInfo(string msg)
        {
            Debug.Log(msg);
        }

        /// <summary>
        /// エラーログ出力
        /// </summary>
        public static void LogError(string msg)
        {
            Debug.LogError(msg);
        }

        /// <summary>
        /// 開始時刻からの経過時間をログ出力
        /// </summary>
        public static void ElapsedTime(DateTime start, string tag, string msg)
        {
            // Elapsed time is measured against the local clock DateTime.Now, so start must come
            // from DateTime.Now as well; a start taken 1.5 s earlier logs "msg : elapsed time =
            // 1500ms" under the tag.
            Log(string.Format("{0} : elapsed time = {1}ms", msg, (DateTime.Now - start).TotalMilliseconds), tag);
        }

        /// <summary>
        /// 対応しているテクスチャフォーマットをログ出力
        /// </summary>
        public static void DumpSupportedTexture()
        {
            var log = "supported texture format\n";
            // Enum.GetValues walks every TextureFormat value, and the whole report is built first
            // and logged as a single entry rather than one entry per format.
            foreach (TextureFormat format in Enum.GetValues(typeof(TextureFormat)))
            {
                log += "  " + format + " = " + SystemInfo.SupportsTextureFormat(format) + "\n";
            }
            Log(log);
        }

        /// <summary>
        /// ログファイルの削除
        /// </summary>
        public static void DeleteLogFile()
        {
            // Removing the file before a session starts lets HandleLog begin a fresh file, because
            // appending never truncates it.
            if (File.Exists(logFile))
            {
                File.Delete(logFile);
            }
        }

        /// <summary>
        /// ログをファイルに追記する（Application.logMessageReceived のハンドラ）
        /// </summary>
        public static void HandleLog(string condition, string stackTrace, LogType type)
        {
            // Each entry is the log type in brackets, the message, a newline, then the stack trace
            // as given; AppendAllText creates the file on first use.
            File.AppendAllText(logFile, "[" + type + "] " + condition + "\n" + stackTrace);
        }
    }
}
