using UnityEngine;

namespace CalbeTia
{
    /// <summary>
    /// 利用規約（EULA）の同意状態
    /// 同意した規約の版（日付 yyyyMMdd）を PlayerPrefs に保存する
    /// </summary>
    public static class Terms
    {
        /// <summary>
        /// 現在の規約の版（施行日 yyyyMMdd）
        /// </summary>
        public const int VERSION = 20180101;

        const string KEY = "Terms.confirm";

        /// <summary>
        /// 指定日に施行されている版の規約に同意済みか
        /// </summary>
        /// <param name="date">日付（yyyyMMdd）</param>
        public static bool IsConfirm(int date)
        {
            return PlayerPrefs.GetInt(KEY, 0) >= Mathf.Min(date, VERSION);
        }

        /// <summary>
        /// 現在の版の規約に同意する
        /// </summary>
        public static void Confirm()
        {
            PlayerPrefs.SetInt(KEY, VERSION);
            PlayerPrefs.Save();
        }
    }
}
