/*
 * Builds and renders the text page as a list of script line numbers held in the context. "テキスト"
 * starts a new page and "テキスト2" adds to the current one. Every run updates the page and speaker
 * and marks the line read. Normal execution, and forward play with screen updates, then shows the
 * name plate and the joined message; skip only updates state. Rewind cuts the page down to this
 * one line.
 */
using CalbeTia.Text;
using UnityEngine;

namespace CalbeTia.NovelEngine.Command
{
    /// <summary>
    /// テキスト
    /// テキスト \t 話者ID \t 日本語 \t 英語 \t スペイン語
    /// 「テキスト」は新しいページ、「テキスト2」は表示中のページに行を足す。
    /// </summary>
    public class Message : AbstractCommand
    {
        public Message()
        {
            // Every text line waits for a tap after it completes.
            isPause = true;
        }

        public override void CommandExecute()
        {
            UpdatePage();
            Show();
        }

        public override void CommandForward(bool screenUpdate)
        {
            UpdatePage();
            if (screenUpdate)
            {
                Show();
            }
        }

        /// <summary>
        /// 巻き戻しでは、この行だけを表示する。
        /// </summary>
        public override void CommandRewind(bool screenUpdate)
        {
            // Rewind cannot rebuild which earlier lines shared the page, so the page becomes this
            // line alone.
            context.messageList.Clear();
            context.messageList.Add(commandLine);
            context.namePlate = parameters[1];
            if (screenUpdate)
            {
                Show();
            }
        }

        /// <summary>
        /// 表示済みのテキストはキャンセルで完了しないので、その完了で下ろすはずの行の調整フラグ
        /// （言語切替、オプションから戻った時）をここで下ろす。
        /// </summary>
        public override bool CommandCancel(bool force = false)
        {
            // Both flags are cleared before the base call, whether or not a tween is running.
            ScenarioMainModel.unCurrentLineFlg = false;
            ScenarioMainModel.unloadFlg = false;
            return base.CommandCancel(force);
        }

        /// <summary>
        /// ページの行と話者を更新し、既読にする。
        /// </summary>
        private void UpdatePage()
        {
            // Only the exact name "テキスト" clears the page; any other name keeps earlier lines.
            if (parameters[0] == "テキスト")
            {
                context.messageList.Clear();
            }
            // 復元（スキップ）や巻き戻しで表示済みの行は足さない
            if (!context.messageList.Contains(commandLine))
            {
                context.messageList.Add(commandLine);
            }
            context.namePlate = parameters[1];
            // The line is marked read in every mode, skip included.
            context.AddReadLine(commandLine);
        }

        /// <summary>
        /// ネームプレートとページのメッセージを表示する。
        /// </summary>
        private void Show()
        {
            var lang = UserData.global.currentLanguage;
            var index = Localization.LangToIndex(lang);

            // ネームプレート
            var speaker = parameters[1];
            // An empty speaker hides the plate and its image by setting alpha to zero.
            if (speaker.Length == 0)
            {
                NovelManager.NamePlate.text = string.Empty;
                NovelManager.NamePlate.color = new Color(1, 1, 1, 0.0f);
                NovelManager.NameImage.color = new Color(1, 1, 1, 0.0f);
            }
            else
            {
                // Shows the player's name for the user speaker, otherwise the speaker's localized
                // name.
                NovelManager.NamePlate.text = NamePlate.IsUserName(speaker) ? UserData.global.userName : Name.GetText(speaker, lang);
                NovelManager.NamePlate.color = Color.white;
                NovelManager.NameImage.color = Color.white;
            }

            // メッセージ
            var message = string.Empty;
            foreach (var line in context.messageList)
            {
                message += (message.Length == 0 ? string.Empty : "\n") + context.scriptData[line][index + 1];
            }
            // Replaces the user name once, on the joined text.
            message = TextUtil.ReplaceUserName(message);
            // Hyphenates against the message box, and the box is adjusted to the hyphenated
            // result.
            var result = Hyphenation.TextChange(NovelManager.MessageBox, message);
            NovelManager.MessageBox.text = result;
            NovelManager.AdjustMessageBox(result);
        }
    }
}
