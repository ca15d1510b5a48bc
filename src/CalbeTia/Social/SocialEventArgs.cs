using System;

namespace CalbeTia.Social
{
    /// <summary>
    /// SNSログインのキャンセル・エラー通知に渡すイベント引数
    /// </summary>
    public class SocialEventArgs : EventArgs
    {
    }
}
