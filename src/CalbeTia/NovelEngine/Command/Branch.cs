namespace CalbeTia.NovelEngine.Command
{
    /// <summary>
    /// 分岐
    /// 分岐 \t 分岐ID \t ラベル1 \t 日本語1 \t 英語1 \t スペイン語1 \t ラベル2 \t 日本語2 ...
    /// 分岐メニューを表示して選択を待つ。選択は NovelManager.SelectBranchMenu(分岐ID, 選択肢番号(1から), ラベル)。
    /// スキップ中は記録済みの選択のラベルへ進む。
    /// </summary>
    public class BranchMenu : AbstractCommand
    {
        /// <summary>
        /// 選択肢1つの列数
        /// </summary>
        private const int COLUMNS = 4;

        public BranchMenu()
        {
            isPause = true;
        }

        public override void CommandExecute()
        {
            var index = Localization.LangToIndex(UserData.global.currentLanguage);
            var count = (parameters.Length - 2) / COLUMNS;
            var texts = new string[count];
            var nexts = new string[count];
            for (int i = 0; i < count; ++i)
            {
                nexts[i] = parameters[2 + i * COLUMNS];
                texts[i] = TextUtil.ReplaceUserName(parameters[2 + i * COLUMNS + index]);
            }

            if (NovelManager.I.ShowBranchMenu != null)
            {
                NovelManager.I.ShowBranchMenu(parameters[1], texts, nexts);
            }
        }

        public override void CommandForward(bool screenUpdate)
        {
            if (screenUpdate)
            {
                CommandExecute();
                return;
            }

            var result = context.Story.GetBranchResult(parameters[1]);
            if (result > 0)
            {
                Jump(context, parameters[2 + (result - 1) * COLUMNS]);
            }
        }

        public override void CommandRewind(bool screenUpdate)
        {
            isPause = false;
        }

        /// <summary>
        /// ラベルの行へジャンプする（次にラベルの行から実行する）。ラベルが空なら行はそのまま。
        /// </summary>
        public static void Jump(Context context, string label)
        {
            if (!string.IsNullOrEmpty(label))
            {
                context.currentLine = context.labelList[label];
            }
        }
    }

    /// <summary>
    /// 分岐ジャンプ
    /// 分岐ジャンプ \t 分岐ID \t ラベル1 \t ラベル2 ...
    /// 分岐で選んだ選択肢のラベルへジャンプする（未選択なら ラベル1）
    /// </summary>
    public class BranchJump : AbstractCommand
    {
        /// <summary>
        /// ジャンプ先のラベルの行
        /// </summary>
        public static int GetLine(Context context, string[] row)
        {
            var result = context.Story.GetBranchResult(row[1]);
            return context.labelList[row[1 + System.Math.Max(result, 1)]];
        }


        /// <summary>
        /// 「分岐」を含むコマンドの後は行が進まないので、ラベルの次の行にする（スキップ中は Skip が進める）。
        /// </summary>
        public override void CommandForward(bool screenUpdate)
        {
            context.currentLine = GetLine(context, parameters) + (playMode == PlayMode.SKIP ? 0 : 1);
        }
    }

    /// <summary>
    /// ジャンプ
    /// ジャンプ \t ラベル
    /// </summary>
    public class Jump : AbstractCommand
    {
        public override void CommandForward(bool screenUpdate)
        {
            context.currentLine = context.labelList[parameters[1]];
        }
    }

    /// <summary>
    /// ジャンプ2
    /// ジャンプ2 \t 行（この行の次から実行する）
    /// </summary>
    public class Jump2 : AbstractCommand
    {
        public override void CommandForward(bool screenUpdate)
        {
            context.currentLine = int.Parse(parameters[1]);
        }
    }

    /// <summary>
    /// 親密度ジャンプ
    /// 親密度ジャンプ \t 親密度 \t 以上のときのラベル \t 未満のときのラベル
    /// </summary>
    public class FriendlyJump : AbstractCommand
    {
        /// <summary>
        /// ストーリーの親密度で決まるジャンプ先のラベルの行
        /// </summary>
        public static int GetLine(Context context, string[] row)
        {
            var friendly = context.Story.GetFriendly();
            return context.labelList[friendly >= int.Parse(row[1]) ? row[2] : row[3]];
        }


        public override void CommandForward(bool screenUpdate)
        {
            context.currentLine = GetLine(context, parameters);
        }
    }
}
