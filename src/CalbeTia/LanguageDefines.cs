namespace CalbeTia
{
    /// <summary>
    /// 言語の定義
    /// </summary>
    public class LanguageDefines
    {
        /// <summary>
        /// 言語番号（Localization.LangToIndex の値）
        /// </summary>
        public enum Language
        {
            Japanese = 1,
            English,
            Spanish
        }
    }
}
