using CalbeTia;
using CalbeTia.NovelEngine.Data;
using CalbeTia.NovelEngine.MasterEx;
using CalbeTia.NovelEngine;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// Scenario main model.
/// </summary>
public class ScenarioMainModel : CalbeTia.ModelBase
{
    /// <summary>
    /// デバッグモード
    /// </summary>
    public static bool debug = false;

    /// <summary>
    /// キャラクターID
    /// </summary>
    public static int charId;

    /// <summary>
    /// ストーリーID
    /// </summary>
    public static int storyId;

    /// <summary>
    /// シナリオID
    /// </summary>
    public static int scenarioId;

    /// <summary>
    /// シナリオ開始行数
    /// </summary>
    public static int scenarioLine;

    /// <summary>
    /// シナリオ再生中データ
    /// </summary>
    public static List<string[]> scenarioData;

    /// <summary>
    /// アンロードフラグ
    /// </summary>
    public static bool unloadFlg;

    /// <summary>
    /// 現在の行から再生するフラグ
    // falseの場合、ページングされた先頭から再生する
    /// </summary>
    public static bool unCurrentLineFlg = false;

    public ScenarioMainModel()
    {


    }

    // 文字列を改行で分割し配列に整形して返すメソッド
    private static string[] SplitData(string str)
    {

        // Input with no newline comes back as a single element without being unescaped.
        string[] data = str.Split('\n');

        if(data.Length <= 1){
            return data;
        }

        List<string> elements = new List<string>();

        for (int i = 0; i < data.Length; i++)
        {
            // Blank lines are dropped before the remaining ones are unescaped.
            if (data[i].Length == 0)
            {
                continue;
            }
            elements.Add(Regex.Unescape(data[i]));
        }

        if (elements.Count == 0)
        {
            // When every line is blank, the original split array is returned rather than an empty
            // one.
            return data;
        }

        return elements.ToArray();
    }

    /// <summary>
    /// シナリオをロードする
    /// </summary>
    /// <returns>The scenario.</returns>
    public static List<string[]> LoadScenario()
    {
        int charId = ScenarioMainModel.charId;
        int storyId = ScenarioMainModel.storyId;
        int scenarioId = ScenarioMainModel.scenarioId;

        if (debug)
        {
            // テスト用ファイル
            TextAsset file = Resources.Load<TextAsset>("scenario_test");
            // Debug rows are tab-separated; TrimEnd removes the '\r' left by CRLF line endings.
            string[] rows = file.text.Split('\n');
            List<string[]> data = new List<string[]>(rows.Length + 1);
            for (var row = 0; row < rows.Length; row++)
            {
                data.Add(rows[row].TrimEnd('\r').Split('\t'));
            }
            return data;
        }

        // マスターデータをロードして実行
        return Scenario.Load(charId, storyId, scenarioId);
    }

    /// <summary>
    /// プロローグシーンを設定する
    /// </summary>
    public static void SetPrologue()
    {
        // Character 0, story 1, scenario 1 identifies the prologue; isPrologue checks the same
        // three values.
        ScenarioMainModel.charId = 0;
        ScenarioMainModel.storyId = 1;
        ScenarioMainModel.scenarioId = 1;
        ScenarioMainModel.scenarioLine = 0;
    }

    /// <summary>
    /// プロローグシーンか判定する
    /// </summary>
    /// <value><c>true</c> if is prologue; otherwise, <c>false</c>.</value>
    public static bool isPrologue
    {
        get
        {
            return (ScenarioMainModel.charId == 0
                    && ScenarioMainModel.storyId == 1
                    && ScenarioMainModel.scenarioId == 1) ? true : false;
        }
    }

    /// <summary>
    /// シナリオプレイ状態を更新する
    /// </summary>
    /// <param name="status">Status.</param>
    public void SetProgressStatus(ScenarioProgress status)
    {
        // Both the slot data and the master save data are updated so that they stay in step.
        UserData.game.character[ScenarioMainModel.charId].Story(ScenarioMainModel.storyId).Scenario(ScenarioMainModel.scenarioId).status = status;
        NovelManager.MasterSaveData.character[ScenarioMainModel.charId].Story(ScenarioMainModel.storyId).Scenario(ScenarioMainModel.scenarioId).status = status;
    }

    /// <summary>
    /// カレントディレクトリを取得する
    /// </summary>
    /// <returns>The directory.</returns>
    private static string CurrentDirectory()
    {
        return System.Environment.CurrentDirectory;
    }
}
