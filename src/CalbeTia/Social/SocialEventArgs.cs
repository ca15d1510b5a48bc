using System;

namespace CalbeTia.Social
{
    /// <summary>
    /// SNSログインのキャンセル・エラー通知に渡すイベント引数
    /// </summary>
    public class SocialEventArgs : EventArgs
    {
        /// <summary>
        /// エラー内容（キャンセル時は空）
        /// </summary>
        public string message;

        public SocialEventArgs(string message = "")
        {
            this.message = message;
        }
    }
}
