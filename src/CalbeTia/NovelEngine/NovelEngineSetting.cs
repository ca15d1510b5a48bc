namespace CalbeTia.NovelEngine
{
    /// <summary>
    /// ノベルエンジン設定
    /// </summary>
    public class NovelEngineSetting
    {
        /// <summary>
        /// 自動再生でテキストを進めるまでの秒数
        /// </summary>
        public static float autoOnPlaySpeed = 2.0f;

        /// <summary>
        /// 早送り・巻き戻しでテキストを進めるまでの秒数
        /// </summary>
        public static float autoPlaySpeed = 0.2f;
    }
}
