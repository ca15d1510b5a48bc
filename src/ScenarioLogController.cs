/*
 * Builds the scenario log screen from NovelManager's history. Initialize resets the selected line
 * to -1, clears the Content list and calls InitializeData. That method adds one node per scenario
 * line of text, sizes each node to its name plate and wrapped message, and scrolls to the bottom.
 * Pressing a node stores its line number in ScenarioLogModel.line and closes the screen; the back
 * button closes it with the line still -1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CalbeTia;
using CalbeTia.NovelEngine;

/// <summary>
/// ノベルモードコントローラ
/// </summary>
public class ScenarioLogController : ControllerBase<ScenarioLogModel, ScenarioLogView>
{
    // @@@ コンテンツリスト要素
    RectTransform contentList = null;

    // @@@ リスト要素番号
    //
    List<RectTransform> contentItems = null;

    // @@@ リスト要素から生成するプレハブオブジェクト
    //
    RectTransform prefabItem = null;

    // @@@ HistoryLogの配列定義
    const int IDX_LINE = 0;
    const int IDX_COMMAND = 1;
    const int IDX_NAME = 2;
    /// <summary>
    /// Message columns start here, one per language; InitializeData adds the language index minus
    /// one.
    /// </summary>
    const int IDX_MESSAGE = 3;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
        // -1 means no line was picked, and it stays so when the screen closes through the back
        // button.
        ScenarioLogModel.line = -1;
        // もどるボタン
        Find("BackButton").GetComponent<Button>()
            .onClick.AddListener(OnClickBackButton);

        //
        // @@@ リストの初期化（生成する）
        //
        // -----------------------------------------------------
        contentList = Find("Content").GetComponent<RectTransform>();

        // Object.Destroy acts at the end of the frame, so childCount does not shrink while this
        // loop runs and each existing child is visited.
        for (int i=0; i < contentList.childCount; i++ )
        {
            Transform child = contentList.GetChild(i);
            Object.Destroy(child.gameObject);
        }

        contentItems = new List<RectTransform>();

        InitializeData();
    }

    #region 要素の生成

    //
    // @@@ コンテンツリストの生成
    //
    // -----------------------------------------------------
    public void InitializeData(  )
    {
        //
        // @@@ プレハブから新しいGameObject要素の生成（要素数に応じて）
        //
        // ----------------------------------------------

        // predab読み込み
        var prefab = AssetBundleManager.LoadAsset<GameObject>("ui/scenariolog", "HistoryNode2");

        // The array is reversed from the order ToArray gives, and compare holds the line of the
        // last node made.
        var logs = NovelManager.Context.history.ToArray();
        var lang = Localization.LangToIndex(UserData.global.currentLanguage);
        var compare = "0";
        System.Array.Reverse(logs);

        foreach(string[] log in logs)
        {
            // Entries whose command is neither of the two text commands add no node.
            if (log[IDX_COMMAND] != "テキスト" && log[IDX_COMMAND] != "テキスト2") continue;

            // Consecutive entries sharing a line number give one node, taken from the first of
            // them.
            if(log[IDX_LINE] != compare)
            {
                compare = log[IDX_LINE];
                // -----------------------------------------------------
                // @@@ 要素ごとにキャラクター名(なしの場合もあり) と メッセージ部分を作る
                // -----------------------------------------------------
                var item = GameObject.Instantiate(prefab);
                var itemRectTransform = item.GetComponent<RectTransform>();
                itemRectTransform.SetParent(contentList);
                itemRectTransform.localScale = Vector3.one;
                item.name = "HistoryNode-" + log[IDX_LINE];
                // RectTransform.sizeDeltaはローカルでのサイズを表す 横幅はパネルの高さから
                Vector2 size = itemRectTransform.sizeDelta;
                // Height is an 18-unit base plus the name plate when shown plus the message; a
                // 30-unit plate and a 40-unit message give 18 + 30 + (40 + 5) = 93.
                size.y = 18f;

                

                // ネームプレート
                var nameCtrl = item.transform.Find("NamePlate").GetComponent<Text>();
                if (log[IDX_NAME] != string.Empty)
                {
                    // Entries naming the player show the stored user name instead of a looked-up
                    // character name.
                    if (NamePlate.IsUserName(log[IDX_NAME]))
                    {
                        nameCtrl.text = UserData.global.userName;
                    }
                    else
                    {
                        nameCtrl.text = Name.GetText(log[IDX_NAME], UserData.global.currentLanguage);
                    }
                    size.y += nameCtrl.rectTransform.sizeDelta.y;
                    
                }
                else
                {
                    item.transform.Find("NamePlate").gameObject.SetActive(false);
                }

                var message      = item.transform.Find("Message");
                var messageCtrl  = message.GetComponent<Text>();
                var messageTransform = message.GetComponent<RectTransform>();
                var boxSize      = messageTransform.sizeDelta;
                // With a language index of 1 this reads column 3, with 2 column 4; ReplaceUserName
                // runs before measuring so the height fits the final text.
                messageCtrl.text = TextUtil.ReplaceUserName(log[IDX_MESSAGE + (lang - 1)]);
                TextGenerationSettings setting = messageCtrl.GetGenerationSettings(boxSize);
                TextGenerator generator = new TextGenerator();
                // Measured at the box's current width, so long text wraps into more lines and a
                // taller box, plus 5 units of margin.
                boxSize.y = generator.GetPreferredHeight(messageCtrl.text, setting) + 5;
                messageTransform.sizeDelta = boxSize;
                size.y += boxSize.y;

                itemRectTransform.sizeDelta = size;

                // イベントトリガーの取得
                var eventTrigger = item.GetComponent<EventTrigger>();

                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown; //　イベントのタイプ

                // Parses the line number back out of the node name after the '-', so that suffix
                // must stay an integer, then closes the log like the back button.
                entry.callback.AddListener(
                    (e) =>
                    {
                        string[] ids = item.name.Split('-');
                        ScenarioLogModel.line = int.Parse(ids[1]);
                        OnClickBackButton();
                    }
                );
                eventTrigger.triggers.Add(entry);

            }
        }

        var scroll = Find("HistoryList").GetComponent<ScrollRect>();
        // 0 is the bottom of a vertical scroll view, so the list opens at its end.
        scroll.verticalNormalizedPosition = 0f;
    }
    #endregion // 要素の生成

    void OnClickBackButton()
    {

        SceneManager.UnloadScene("ScenarioLog", thisObjectDestroy:true);
    }
}
