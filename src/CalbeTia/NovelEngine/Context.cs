/*
 * Holds the running scenario's state shared by every command. This covers the script rows, current
 * line, label lines, history of executed rows, the current page and speaker, and the audio, effect
 * and UI state used to restore the screen after skipping. The constructor indexes label rows once,
 * and commands jump by setting currentLine from labelList. Read marks and branch results go
 * through the user slot's data for this story and scenario.
 */
using System.Collections.Generic;
using CalbeTia.NovelEngine.Data;

namespace CalbeTia.NovelEngine
{
    /// <summary>
    /// コンテキスト
    /// 再生中のシナリオの状態（行、ラベル、履歴、表示中のページ、BGM・エフェクトなど）
    /// </summary>
    public class Context
    {
        /// <summary>
        /// 現在の演出状態（早送り・スキップ後の復元用）
        /// </summary>
        public class CurrentState
        {
            /// <summary>
            /// 再生中のBGM（無ければ空文字）
            /// </summary>
            public string bgmId = string.Empty;

            /// <summary>
            /// ループ再生中のSE
            /// </summary>
            public List<string> seId = new List<string>();

            /// <summary>
            /// Set by the fire command and cleared by the stop command.
            /// </summary>
            public bool effectFire;

            /// <summary>
            /// 雨エフェクトのコマンド行（[1], [2] がパラメータ。無ければ空配列）
            /// </summary>
            public string[] effectRain = new string[0];

            /// <summary>
            /// Set by the snow command and cleared by the stop command.
            /// </summary>
            public bool effectSnow;

            /// <summary>
            /// UIフレームの表示
            /// </summary>
            public bool showUI;
        }

        /// <summary>
        /// ラベルのコマンド名
        /// </summary>
        public const string LABEL = "ラベル";

        /// <summary>
        /// Ids that select this scenario's story and scenario data inside the user slot.
        /// </summary>
        public int charId;
        public int storyId;
        public int scenarioId;

        /// <summary>
        /// シナリオデータ
        /// </summary>
        public List<string[]> scriptData;

        /// <summary>
        /// 現在の行
        /// </summary>
        public int currentLine { get; set; }

        /// <summary>
        /// 総行数
        /// </summary>
        public int totalLine
        {
            // One line per script row, so valid lines run from 0 to totalLine - 1.
            get { return scriptData.Count; }
        }

        /// <summary>
        /// ラベル名と行
        /// </summary>
        public Dictionary<string, int> labelList;

        /// <summary>
        /// 実行したコマンドの履歴（[0] 行、[1..] コマンド行）
        /// </summary>
        public Stack<string[]> history = new Stack<string[]>();

        /// <summary>
        /// 表示中のページのテキスト行
        /// </summary>
        public List<int> messageList = new List<int>();

        /// <summary>
        /// 表示中の話者ID
        /// </summary>
        public string namePlate = string.Empty;

        /// <summary>
        /// 直前の分岐で増えた親密度
        /// </summary>
        public int uppedFriendly;

        /// <summary>
        /// オートセーブするか（最初のポーズの後から）
        /// </summary>
        public bool autoSaveFlg { get; set; }

        /// <summary>
        /// 現在の演出状態
        /// </summary>
        public CurrentState current = new CurrentState();

        /// <summary>
        /// User slot whose story data holds branch results and read lines.
        /// </summary>
        private CharacterSlotData userData;

        public Context(int charId, int storyId, int scenarioId, List<string[]> scenarioData, CharacterSlotData userData)
        {
            this.charId = charId;
            this.storyId = storyId;
            this.scenarioId = scenarioId;
            this.scriptData = scenarioData;
            this.userData = userData;

            labelList = new Dictionary<string, int>();
            // Scans every row once; if a label name appears twice, the later line wins because the
            // indexer overwrites it.
            for (int line = 0; line < scenarioData.Count; ++line)
            {
                if (scenarioData[line][0] == LABEL)
                {
                    labelList[scenarioData[line][1]] = line;
                }
            }
        }

        /// <summary>
        /// 最終行まで実行したか
        /// </summary>
        public bool isComplete
        {
            // True once the line passes the last row: with 50 rows, when currentLine reaches 50.
            get { return currentLine >= totalLine; }
        }

        /// <summary>
        /// ストーリーのユーザーデータ（分岐結果）
        /// </summary>
        public StoryData Story
        {
            // Looked up from the slot on every access rather than cached.
            get { return userData.Story(storyId); }
        }

        /// <summary>
        /// 既読行か
        /// </summary>
        public bool IsReadLine(int line)
        {
            return Story.Scenario(scenarioId).IsReadLine(line);
        }

        /// <summary>
        /// 既読行を記録する
        /// </summary>
        public void AddReadLine(int line)
        {
            Story.Scenario(scenarioId).AddReadLine(line);
        }
    }
}
