/*
 * Provides text helpers for scenario scripts: replacing user-name placeholders and finding the
 * next text line to show.
 */
using CalbeTia.NovelEngine.Command;

namespace CalbeTia.NovelEngine
{
    public class TextUtil
    {
        /// <summary>
        /// Replaces the tokens #name#, #surname# and #nickname with the names stored in the global
        /// user data.
        /// </summary>
        public static string ReplaceUserName(string s)
        {
            var newS = s.Replace("#name#", UserData.global.userName);
            newS = newS.Replace("#surname#", UserData.global.surName);
            newS = newS.Replace("#nickname", UserData.global.nickName);
            return newS;
        }

        // 次のテキスト要素を取得
        // なければ-1
        public static int GetNextTextCommand(Context context)
        {
            for (var i = context.currentLine; i < context.totalLine; ++i)
            {
                // スクリプトチェック
                var script = context.scriptData[i];

                // ジャンプ命令が見つかったら
                if (script[0] == "ジャンプ")
                {
                    i = context.labelList[script[1]];

                    // 分岐を見つけたら選択処理に移行
                }
                else if (script[0] == "ジャンプ2")
                {
                    // ジャンプ2 gives its target as a line number instead of a label.
                    i = int.Parse(script[1]);
                }
                else if (script[0] == "親密度ジャンプ")
                {
                    i = FriendlyJump.GetLine(context, script);
                }
                else if (script[0] == "テキスト")
                {
                    return i;
                }
                else if (script[0] == "分岐")
                {
                    return -2;
                }
                else if (script[0] == "分岐ジャンプ")
                {
                    i = BranchJump.GetLine(context, script);
                }
                else
                {
                    // 何もしない
                }
            }

            return -1;
        }
    }
}
