/*
 * Shows the save slots in pages of PAGE_SLOT and saves into or loads from a slot when it is
 * clicked. Initialize shows the title for SaveLoadModel.mode, gives each slot a click handler and
 * fills its label with ShowSlot, then ShowPage shows only the current page's slots. In save mode a
 * click asks for confirmation before Save writes the playing character, story, scenario and
 * on-screen line into the slot. In load mode Load puts those values into ScenarioMainModel and
 * opens the ScenarioMain scene. moveObject changes the page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using CalbeTia.Input;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.MasterEx;
using CalbeTia.UI;

public class SaveLoadView : CalbeTia.ViewBase {
    /// <summary>
    /// セーブ確認のテキストID
    /// </summary>
    private const string ID_SAVE_CONFIRM = "0015-0001";

    /// <summary>
    /// 1ページのスロット数
    /// </summary>
    private const int PAGE_SLOT = 4;

    /// <summary>
    /// キャラクターIDごとの名前ID (名前テーブルのキー). 0 はプロローグ.
    /// </summary>
    private static readonly string[] charNames = { "案内人", "葵", "楓", "凛", "椿", "菫" };

    /// <summary>
    /// 表示中のページ (0 から)
    /// </summary>
    private int page = 0;

    public SaveLoadView() {
        var prefab = "ui/saveload";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("BackButton", 	    CalbeTia.ViewAssetType.Button, "ui/common", true),
            new CalbeTia.ViewBase.ViewItem("SaveTitle", 	    CalbeTia.ViewAssetType.Image,  prefab, true),
            new CalbeTia.ViewBase.ViewItem("LoadTitle", 	    CalbeTia.ViewAssetType.Image,  prefab, true),
            new CalbeTia.ViewBase.ViewItem("leftbutton", 	    CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("rightbutton", 	    CalbeTia.ViewAssetType.Button, prefab, false),
        };
    }

    /// <summary>
    /// Slots 1 to MAX_POINT ("Slot1".."Slot12"); slot 0 is the auto save.
    /// </summary>
    public override void Initialize(){
        Find("SaveTitle").SetActive(SaveLoadModel.mode == SaveLoadModel.modeSave);
        Find("LoadTitle").SetActive(SaveLoadModel.mode == SaveLoadModel.modeLoad);

        for (int slot = 1; slot <= SaveLoadModel.MAX_POINT; slot++)
        {
            // Copied per iteration because C# for-loop closures share one variable; without the
            // copy every listener would see the loop's final value, MAX_POINT + 1.
            int target = slot;
            Find("Slot" + slot).GetComponent<Button>().onClick.AddListener(delegate {
                OnSlotClick(target);
            });
            ShowSlot(slot);
        }
        ShowPage();
    }

    /// <summary>
    /// ページを送る. Left は次のページ, Right は前のページ.
    /// </summary>
    public void moveObject(SlideDirection direction)
    {
        // The last page index is (MAX_POINT - 1) / PAGE_SLOT; with 12 slots that is 11 / 4 = 2, so
        // pages run 0 to 2.
        page = MovePage(page, (SaveLoadModel.MAX_POINT - 1) / PAGE_SLOT, direction);
        ShowPage();
    }

    void ShowPage()
    {
        for (int slot = 1; slot <= SaveLoadModel.MAX_POINT; slot++)
        {
            // Slot n sits on page (n - 1) / PAGE_SLOT: slots 1 to 4 on page 0, slot 5 gives 4 / 4
            // = page 1.
            Find("Slot" + slot).SetActive((slot - 1) / PAGE_SLOT == page);
        }
    }

    /// <summary>
    /// スロットの内容 (キャラクター, チャプター, セーブ日時) を表示する
    /// </summary>
    void ShowSlot(int slot)
    {
        var text = Find("Slot" + slot).GetComponentInChildren<Text>();
        if (!UserDataManager.ExistsGame(slot))
        {
            // An empty slot shows only its two-digit number and dashes, such as "03  ----".
            text.text = string.Format("{0:D2}  ----", slot);
            return;
        }

        var lang = UserData.global.mainLanguage;
        var game = UserDataManager.LoadGame(slot);
        var data = game.Character(game.latestCharId);
        // latestCharId also indexes charNames, which has six entries, so it must be 0 to 5.
        var info = Story.Get(game.latestCharId, data.storyId, data.scenarioId);
        // lastSavedTime holds the DateTime.Now.Ticks that Save stores, so new DateTime turns it
        // back into the local save time.
        text.text = string.Format("{0:D2}  {1}  {2} {3}  {4:yyyy/MM/dd HH:mm}",
            slot, Name.GetText(charNames[game.latestCharId], lang), info.Header(lang), info.Title(lang), new DateTime(game.lastSavedTime));
    }

    void OnSlotClick(int slot)
    {
        // In save mode any slot, empty or not, can be picked; the write happens only in the second
        // dialog button's handler.
        if (SaveLoadModel.mode == SaveLoadModel.modeSave)
        {
            var lang = UserData.global.mainLanguage;
            Dialog dialog = new Dialog();
            dialog.Show(
                Localization.GetText(ID_SAVE_CONFIRM, lang),
                Localization.GetText("0000-0003", lang),
                new DialogButton(Localization.GetText("0000-0002", lang), delegate {
                    // The first button only closes the dialog, and nothing is saved.
                    dialog.Close();
                }),
                new DialogButton(Localization.GetText("0000-0001", lang), delegate {
                    dialog.Close();
                    Save(slot);
                })
            );
        }
        // 空のスロットはロードしない
        else if (UserDataManager.ExistsGame(slot))
        {
            Load(slot);
        }
    }

    /// <summary>
    /// 再生中のシナリオを表示中の行でスロットに保存する
    /// </summary>
    void Save(int slot)
    {
        var context = SaveLoadModel.context;
        var game = UserData.game;
        var data = game.Character(context.charId);
        // Becomes the slot's latest character, which ShowSlot and Load read back.
        game.latestCharId = context.charId;
        game.lastSavedTime = DateTime.Now.Ticks;
        data.storyId = context.storyId;
        data.scenarioId = context.scenarioId;
        // The line of the command on screen, as the auto save keeps it, so a load shows it again.
        data.line = NovelManager.Instance.currentCommand.commandLine;

        // Writes the whole UserData.game, including data kept there for other character ids.
        UserDataManager.SaveGame(slot, game);
        SaveLoadModel.setLastSavedCharId(context.charId);
        // Redraws only this slot's label, so the list shows the new save at once.
        ShowSlot(slot);
    }

    /// <summary>
    /// スロットを読み込み、保存した行からシナリオを再開する
    /// </summary>
    void Load(int slot)
    {
        // Replaces the current UserData.game with the slot's copy before its latest character is
        // read.
        UserData.game = UserDataManager.LoadGame(slot);
        var data = UserData.game.Character(UserData.game.latestCharId);
        ScenarioMainModel.charId = UserData.game.latestCharId;
        ScenarioMainModel.storyId = data.storyId;
        ScenarioMainModel.scenarioId = data.scenarioId;
        // The stored line lets the scenario resume at the command that was on screen when the save
        // was made.
        ScenarioMainModel.scenarioLine = data.line;
        CalbeTia.SceneManager.LoadScene("ScenarioMain");
    }
}
