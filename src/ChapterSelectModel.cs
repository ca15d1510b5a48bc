/*
 * Works out the status of one scenario in the story chosen by the static charId and storyId, so
 * callers must set both fields first. The goods check comes first: a scenario whose opening goods
 * the user lacks reports STATUS_PURCHASE even if it was already read. Otherwise the saved progress
 * decides.
 */
using CalbeTia;
using CalbeTia.NovelEngine.Data;
using CalbeTia.NovelEngine.MasterEx;
using System.Linq;

/// <summary>
/// チャプター選択のモデル
/// </summary>
public class ChapterSelectModel : ModelBase
{
    /// <summary>
    /// 未解放（前のお話を読むと解放）
    /// </summary>
    public const int STATUS_CLOSE = 0;
    /// <summary>
    /// 購入が必要（開放に必要なグッズを持っていない）
    /// </summary>
    public const int STATUS_PURCHASE = 1;
    /// <summary>
    /// 読める（まだ読み終えていない）
    /// </summary>
    public const int STATUS_OPEN = 2;
    /// <summary>
    /// 読み終えた
    /// </summary>
    public const int STATUS_COMPLETE = 3;

    //無料のお話（最初から）か
    public static bool isFree = false;
    //キャラクター番号
    public static int charId = 0;
    //ストーリー番号
    public static int storyId = 0;

    /// <summary>
    /// シナリオの状態。開放に必要なグッズを持っていなければSTATUS_PURCHASE、それ以外は進行状況
    /// （各ストーリーの最初のお話は初めから読める）
    /// </summary>
    public static int getScenarioStatus(int scenarioId)
    {
        // Only the keys of the user's goods dictionary are passed to IsOpen, so only ownership
        // matters here, not the stored values.
        var goods = UserData.global.goods.Keys.ToArray();
        if (!Story.Get(charId, storyId, scenarioId).IsOpen(goods))
        {
            return STATUS_PURCHASE;
        }

        var status = UserData.game.Character(charId).Story(storyId).Scenario(scenarioId).status;
        if (status == ScenarioProgress.COMPLETE)
        {
            return STATUS_COMPLETE;
        }
        // Scenario 1 is readable even with no saved progress. Scenario 2 with no progress falls
        // through to STATUS_CLOSE.
        if (status == ScenarioProgress.OPEN || scenarioId == 1)
        {
            return STATUS_OPEN;
        }
        return STATUS_CLOSE;
    }
}
