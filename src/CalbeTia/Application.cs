using UnityEngine;

namespace CalbeTia {
    /// <summary>
    /// Each property returns its debug override when set, otherwise the real platform value, so
    /// tests can fake language, network or clock.
    /// </summary>
    public class Application
    {

        /// <summary>
        /// システム言語のデバッグ向け上書き
        /// </summary>
        static public SystemLanguage? debugLanguage = null;

        /// <summary>
        /// ネットワークのデバッグ向け上書き
        /// </summary>
        static public NetworkReachability? debugNetwork = null;

        /// <summary>
        /// 時刻のデバッグ向け上書き
        /// </summary>
        static public System.DateTime? debugDateTime = null;

        /// <summary>
        /// システム言語
        /// </summary>
        static public SystemLanguage systemLanguage { get { return debugLanguage ?? UnityEngine.Application.systemLanguage; } }

        /// <summary>
        /// ネットワークの到達可能性
        /// </summary>
        static public NetworkReachability internetReachability { get { return debugNetwork ?? UnityEngine.Application.internetReachability; } }

        /// <summary>
        /// 時刻を取得
        /// </summary>
        /// <value>The date time.</value>
        static public System.DateTime DateTime { get { return debugDateTime ?? System.DateTime.Now; } }

        /// <summary>
        /// 実行プラットフォーム
        /// </summary>
        static public RuntimePlatform platform { get { return UnityEngine.Application.platform; } }

        /// <summary>
        /// アプリケーション識別子
        /// </summary>
        static public string identifier { get { return UnityEngine.Application.identifier; } }

        /// <summary>
        /// アプリケーションを終了する
        /// </summary>
        static public void Quit()
        {
            UnityEngine.Application.Quit();
        }

    }
}
