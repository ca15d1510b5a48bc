/*
 * Holds the scenario screen's controls and the flags that decide whether swiping is allowed.
 * Initialize caches the menu panel, UI frame, loading image, autoplay button and four branch
 * buttons. It wires the menu button to toggle the panel and then hides the panel, loading,
 * branches and autoplay. Every other method uses those cached fields, so Initialize must run
 * first. Callers pair ShowLoading, ShowBranchMenu and ShowAutoplay with their Hide methods, and
 * lock or unlock the play buttons with HideUI and ShowUI. isSwipe is true only while the menu,
 * branch and loading flags are all clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CalbeTia.NovelEngine;
using PlayMode = CalbeTia.NovelEngine.PlayMode;

public class ScenarioMainView : CalbeTia.ViewBase {
    /// <summary>
    /// 分岐ボタンの数 ("BranchButton1".."BranchButton4")
    /// </summary>
    private const int MAX_BRANCH = 4;

    /// <summary>
    /// 再生中に押せるボタン. HideUI / ShowUI で押せなくする・押せるようにする.
    /// </summary>
    private readonly string[] uiButtons = {
        "MenuButton", "LanguageButton", "ConfigButton", "HomeButton", "ForwardButton",
        "RewindButton", "AutoButton", "SaveButton", "LoadButton", "LogButton",
    };

    private GameObject menuPanel;
    private GameObject uiFrame;
    private GameObject loading;
    private GameObject autoplay;
    private GameObject[] branchButtons;

    /// <summary>
    /// Read only through isSwipe. Each flag is set by its Show method and cleared by its Hide or
    /// Close method; the menu button toggles isMenu.
    /// </summary>
    private bool isMenu = false;
    private bool isBranch = false;
    private bool isLoading = false;

    /// <summary>
    /// Swiping is off while the menu, the branch menu or the loading is shown.
    /// </summary>
    public bool isSwipe {
        get { return !isMenu && !isBranch && !isLoading; }
    }

    public ScenarioMainView() {
        var prefab = "ui/scenariomain";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("MenuButton", 	    CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("MenuPanel", 	    CalbeTia.ViewAssetType.Image,  prefab, false),
            new CalbeTia.ViewBase.ViewItem("LanguageButton", 	CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("ConfigButton", 	    CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("HomeButton", 	    CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("ForwardButton", 	CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("RewindButton", 	    CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("AutoButton", 	    CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("SaveButton", 	    CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("LoadButton", 	    CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("LogButton", 	    CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("UIFrame", 	        CalbeTia.ViewAssetType.Image,  prefab, false),
            new CalbeTia.ViewBase.ViewItem("Loading", 	        CalbeTia.ViewAssetType.Image,  prefab, false),
            new CalbeTia.ViewBase.ViewItem("Autoplay", 	        CalbeTia.ViewAssetType.Button, prefab, false),
        };
    }

    public override void Initialize(){
        menuPanel = Find("MenuPanel");
        uiFrame = Find("UIFrame");
        loading = Find("Loading");
        autoplay = Find("Autoplay");
        branchButtons = new GameObject[MAX_BRANCH];
        for (int i = 0; i < MAX_BRANCH; i++)
        {
            // Index i holds "BranchButton" + (i + 1), so index 0 is BranchButton1.
            branchButtons[i] = Find("BranchButton" + (i + 1));
        }

        // メニューボタンでメニューを開閉する
        Find("MenuButton").GetComponent<Button>().onClick.AddListener(delegate {
            // Toggling the flag and the panel together keeps them in step, so swiping is off while
            // the menu is open.
            isMenu = !isMenu;
            menuPanel.SetActive(isMenu);
        });

        // These run after the fields are cached because each one uses a cached object.
        CloseMenu();
        HideLoading();
        HideBranchMenu();
        HideAutoplay();
    }

    /// <summary>
    /// 再生中のボタンを押せなくする
    /// </summary>
    public void HideUI()
    {
        // Closing the menu first also clears isMenu, so the menu isn't left open while its buttons
        // are locked.
        CloseMenu();
        SetUIInteractable(false);
    }

    /// <summary>
    /// 再生中のボタンを押せるようにする
    /// </summary>
    public void ShowUI()
    {
        // Only unlocks the buttons; the menu stays closed.
        SetUIInteractable(true);
    }

    private void SetUIInteractable(bool interactable)
    {
        foreach (var name in uiButtons)
        {
            // Only the interactable state changes; the buttons stay visible.
            Find(name).GetComponent<Button>().interactable = interactable;
        }
    }

    /// <summary>
    /// UIフレーム（メッセージ枠）の表示/非表示
    /// </summary>
    public void ShowUIFrame(bool isFlg)
    {
        uiFrame.SetActive(isFlg);
    }

    /// <summary>
    /// ローディングを表示してプレロードを行う. 完了すると onComplete が呼ばれる.
    /// </summary>
    public void ShowLoading(List<string[]> data, NovelManager.PreloadCompleteHandler onComplete)
    {
        // Set before the coroutine starts so isSwipe is false during the preload. Nothing in this
        // method clears it; only HideLoading does.
        isLoading = true;
        loading.SetActive(true);
        StartCoroutine(NovelManager.Preload(data, onComplete));
    }

    public void HideLoading()
    {
        isLoading = false;
        loading.SetActive(false);
    }

    /// <summary>
    /// 分岐メニューを表示する. 選択肢 i (1 から) を押すと branchId = param, selectId = i,
    /// label = nexts[i - 1] で NovelManager.SelectBranchMenu が呼ばれる.
    /// </summary>
    public void ShowBranchMenu(string param, string[] texts, string[] nexts)
    {
        // Closes the menu so only the choices are open; isBranch then turns swiping off.
        CloseMenu();
        isBranch = true;
        for (int i = 0; i < MAX_BRANCH; i++)
        {
            var button = branchButtons[i];
            // Choices beyond texts.Length are hidden: with 2 texts, buttons 1 and 2 show and 3 and
            // 4 hide. Texts past the fourth are ignored.
            button.SetActive(i < texts.Length);
            if (i >= texts.Length)
            {
                continue;
            }

            // Copied per iteration so each listener keeps its own number and label. nexts needs an
            // entry for every shown choice.
            int selectId = i + 1;
            string label = nexts[i];
            button.GetComponentInChildren<Text>().text = TextUtil.ReplaceUserName(texts[i]);
            // Removing old listeners stops a reused button from also firing an earlier menu's
            // choice.
            button.GetComponent<Button>().onClick.RemoveAllListeners();
            button.GetComponent<Button>().onClick.AddListener(delegate {
                // Hides the choices and clears isBranch before the choice is reported.
                HideBranchMenu();
                NovelManager.SelectBranchMenu(param, selectId, label);
            });
        }
    }

    public void HideBranchMenu()
    {
        isBranch = false;
        // Hides all four buttons, not only the ones shown last time.
        foreach (var button in branchButtons)
        {
            button.SetActive(false);
        }
    }

    /// <summary>
    /// 名前入力画面を開く
    /// </summary>
    public void ShowNameScreen()
    {
        // Loads the Name scene additively, so this scene stays loaded underneath.
        CalbeTia.SceneManager.LoadScene("Name", false, UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }

    /// <summary>
    /// AUTO/早送り/巻き戻しの表示を消す（シナリオ終了時）
    /// </summary>
    public void HideAutoplayAnimation()
    {
        // Unlike HideAutoplay, this leaves the stop listener attached.
        autoplay.SetActive(false);
    }

    public void CloseMenu()
    {
        isMenu = false;
        menuPanel.SetActive(false);
    }

    /// <summary>
    /// AUTO/早送り/巻き戻しの表示. 押すと onStop が呼ばれる.
    /// </summary>
    public void ShowAutoplay(PlayMode mode, EventHandler onStop)
    {
        autoplay.SetActive(true);
        // The label is the mode's enum member name.
        autoplay.GetComponentInChildren<Text>().text = mode.ToString();
        // Clears the previous onStop so one press calls only the latest handler.
        autoplay.GetComponent<Button>().onClick.RemoveAllListeners();
        autoplay.GetComponent<Button>().onClick.AddListener(delegate {
            // onStop is invoked without a null check, so callers must pass a handler.
            onStop(this, EventArgs.Empty);
        });
    }

    public void HideAutoplay()
    {
        // Drops the stop handler so the hidden button no longer calls it.
        autoplay.GetComponent<Button>().onClick.RemoveAllListeners();
        autoplay.SetActive(false);
    }
}
