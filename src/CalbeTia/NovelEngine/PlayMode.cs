namespace CalbeTia.NovelEngine
{
    /// <summary>
    /// 再生モード
    /// </summary>
    public enum PlayMode
    {
        /// <summary>
        /// 通常再生（タップで進む）
        /// </summary>
        NORMAL,

        /// <summary>
        /// 自動再生
        /// </summary>
        AUTO,

        /// <summary>
        /// 早送り（既読行のみ）
        /// </summary>
        FORWARD,

        /// <summary>
        /// 巻き戻し（履歴を遡る）
        /// </summary>
        REWIND,

        /// <summary>
        /// スキップ（画面を更新せずに指定行まで進む）
        /// </summary>
        SKIP,
    }
}
