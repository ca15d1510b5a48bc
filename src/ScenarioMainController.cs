/*
 * Runs the scenario playback scene from first launch to the next scene. Initialize wires the menu
 * buttons, tap and swipe input, and a scene-unload handler. Start either sends a nameless user to
 * the additive Name scene or calls Play. Play loads the scenario data and may run the chapter
 * opening. It then preloads, and PlayAtLine configures NovelManager with view callbacks, jumps to
 * the wanted line and plays. When playback completes, progress is saved and DoNextAction chains
 * the next scenario or leads to an ending or another scene. Overlay scenes come back through
 * OnSceneUnloaded, and most menu actions do nothing unless PlayMode is NORMAL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using CalbeTia;
using CalbeTia.Input;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Data;
using CalbeTia.NovelEngine.Extensions;
using CalbeTia.NovelEngine.MasterEx;
using CalbeTia.Transition;
using CalbeTia.Extensions;
using PlayMode = CalbeTia.NovelEngine.PlayMode;

/// <summary>
/// This component is the controller for the Scenario Main scene.
/// </summary>
public class ScenarioMainController : ControllerBase<ScenarioMainModel, ScenarioMainView>
{
    private const string ID_SAVE_CONFIRM = "0015-0001";
    
    /// <summary>
    /// Never assigned in the shown code; OnStopAutoPlay stops it on NovelManager and clears it only
    /// when it is non-null.
    /// </summary>
    private System.Collections.IEnumerator playCoroutine = null;
    
    /// <summary>
    /// Set on pointer down and compared with endPos on pointer up, so OnUpClick can tell a tap from
    /// a drag.
    /// </summary>
    private Vector2 startPos = new Vector2(0, 0);
    private Vector2 endPos = new Vector2(0, 0);
    
    /// <summary>
    /// Initialize this instance.
    /// </summary>
    public override void Initialize()
    {        
        // The UI stays hidden until PlayAtLine shows it, so no menu appears during the name check,
        // the opening or preloading.
        view.HideUI();
        
        // Add event to Buttons
        Find("LanguageButton").GetComponent<Button>().onClick.AddListener(OnSwitchLanguage);
        Find("ConfigButton").GetComponent<Button>().onClick.AddListener(OnConfigButton);
        Find("HomeButton").GetComponent<Button>().onClick.AddListener(OnHomeButton);
        Find("ForwardButton").GetComponent<Button>().onClick.AddListener(OnForwardButton);
        Find("RewindButton").GetComponent<Button>().onClick.AddListener(OnRewindButton);
        Find("AutoButton").GetComponent<Button>().onClick.AddListener(OnAutoButton);
        Find("SaveButton").GetComponent<Button>().onClick.AddListener(OnSaveButton);
        Find("LoadButton").GetComponent<Button>().onClick.AddListener(OnLoadButton);
        Find("LogButton").GetComponent<Button>().onClick.AddListener(OnLogButton);
        
        // Blank name text and message text every time
        Find("NovelEngine.NamePlate").GetComponent<Text>().text = string.Empty;
        Find("NovelEngine.TextBox").GetComponent<Text>().text = string.Empty;
        
        GameObject tapScreen = Find("TapScreen");
        EventTrigger eventTrigger = tapScreen.GetComponent<EventTrigger>();
        
        #region PointerDown
        // Pointer down only records where the touch began; the cast assumes the event system
        // delivers PointerEventData.
        EventTrigger.Entry downEntry = new EventTrigger.Entry();
        downEntry.eventID = EventTriggerType.PointerDown;
        downEntry.callback.AddListener(delegate(BaseEventData downData) {
            PointerEventData downPed = downData as PointerEventData;
            startPos = downPed.position;
        });
        eventTrigger.triggers.Add (downEntry);
        #endregion
            
        #region PointerUp
        // Pointer up goes to OnUpClick, which uses the startPos recorded above.
        EventTrigger.Entry clickEntry = new EventTrigger.Entry();
        clickEntry.eventID = EventTriggerType.PointerUp;
        clickEntry.callback.AddListener(OnUpClick);
        eventTrigger.triggers.Add (clickEntry);
        #endregion
        
        // OnSwipe is also subscribed again after InputManager.Reset in OnSceneUnloaded, and in
        // PlayAtLine when swipe is disabled.
        InputManager.SwipeEvent += OnSwipe;
        
        CustomCommand.Initialize();
        
        Find("DebugCanvas").GetComponent<Canvas>().enabled = false;

        // This static subscription outlives the additive overlay scenes and is removed only when
        // ScenarioMain itself unloads.
        UnityEngine.SceneManagement.SceneManager.sceneUnloaded += OnSceneUnloaded;
    }
    
    /// <summary>
    /// Start this instance.
    /// </summary>
    public override void Start()
    {
        // A user without a name gets the Name scene on top of this one; when it unloads with no
        // context yet, OnSceneUnloaded calls Play. With a name set and debug on, nothing plays
        // from here.
        if (UserData.global.userName == string.Empty)
        {
            CalbeTia.SceneManager.LoadScene("Name", false, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        }
        else if (!ScenarioMainModel.debug)
        {
            Play();
        }
    }
    
    /// <summary>
    /// Raises the scene unloaded event.
    /// </summary>
    private void OnSceneUnloaded(UnityEngine.SceneManagement.Scene scene)
    {
        // Returning from Option sets unloadFlg and applies the main language to the view and
        // NovelManager, so a sub-language chosen with OnSwitchLanguage does not survive a visit to
        // the options.
        if (scene.name == "Option")
        {
            ScenarioMainModel.unloadFlg = true;
            
            // Reflect language setting.
            view.InitView(UserData.global.mainLanguage);
            UserData.global.currentLanguage = UserData.global.mainLanguage;
            NovelManager.ChangeLanguage(UserData.global.currentLanguage);
        }
        else if (scene.name == "SaveLoad")
        {
            // Returning from SaveLoad moves on to the next action only when the context reports
            // its scenario complete; otherwise playback just resumes.
            if (NovelManager.Instance.context.isComplete)
            {
                DoNextAction();
            }
        }
        else if (scene.name == "ScenarioLog")
        {
            // -1 means no log line was picked; any other value restarts the engine at that line
            // through PlayAtLine, which initializes NovelManager again.
            if (ScenarioLogModel.line != -1)
            {
                PlayAtLine(ScenarioLogModel.line);
            }
        }
        else if (scene.name == "Name" && NovelManager.Instance.context == null)
        {
            // Only the first run, where Start went to the Name scene before any context existed,
            // starts playback here.
            Play();
        }
        
        // This check runs after the branches above for every unloaded scene, not only the ones
        // named there.
        if (scene.name == "ScenarioMain")
        {
            // Release Novel Engine
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded -= OnSceneUnloaded;
            // The handler is removed before the engine is released and destroyed, so it cannot run
            // again for this controller.
            NovelManager.Release();
            NovelManager.Destroy();
        }
        else
        {
            // Every overlay scene resets input on unload, and OnSwipe is subscribed again right
            // after the reset.
            InputManager.Reset();
            InputManager.SwipeEvent += OnSwipe;
        }
    }        
    
    /// <summary>
    /// Raises the switch language event.
    /// </summary>
    private void OnSwitchLanguage()
    {
        // Toggles between the two languages: if current equals main it becomes sub, otherwise it
        // becomes main, so any other value also lands on main.
        ScenarioMainModel.unCurrentLineFlg = true;
        UserData.global.currentLanguage = UserData.global.currentLanguage == UserData.global.mainLanguage ? UserData.global.subLanguage : UserData.global.mainLanguage;
        NovelManager.ChangeLanguage(UserData.global.currentLanguage);
    }
    
    /// <summary>
    /// Play this instance.
    /// </summary>
    private void Play()
    {
        Debug.Log("call Play");
        
        // Blank name text and message text every time
        if (Find("NovelEngine.NamePlate") != null)
        {
            Find("NovelEngine.NamePlate").GetComponent<Text>().text = string.Empty;
        }
        
        if (Find("NovelEngine.TextBox") != null)
        {
            Find("NovelEngine.TextBox").GetComponent<Text>().text = string.Empty;
        }
        
        // Play runs again for each scenario chained by DoNextAction, so the text and UI are
        // blanked before each new one.
        view.HideUI();

        // Scenario data is reloaded on every Play because DoNextAction changes scenarioId before
        // calling Play.
        ScenarioMainModel.scenarioData = ScenarioMainModel.LoadScenario();
        
        if (!ScenarioMainModel.debug && ScenarioMainModel.scenarioLine == 0)
        {
            // Opening
            ScenarioOpeningController controller = new ScenarioOpeningController(ScenarioMainModel.charId, ScenarioMainModel.storyId, ScenarioMainModel.scenarioId, this, Find ("LayerCanvas3").transform, DoPreload);
            controller.Start();
        }
        else
        {
            DoPreload();
        }
    }

    /// <summary>
    /// Does the preload.
    /// </summary>
    private void DoPreload()
    {
        // Layers are removed before the loading view starts, and the loading view calls
        // OnPreloadComplete when it finishes.
        LayerManager.Remove();
        view.ShowLoading(ScenarioMainModel.scenarioData, OnPreloadComplete);
    }

    /// <summary>
    /// Plays at line.
    /// </summary>
    /// <param name='line'>
    /// Line.
    /// </param>
    private void PlayAtLine(int line = 0)
    {
        view.ShowUI();
        view.ShowUIFrame(true);

        DateTime date = DateTime.Now;

        // All tweens are cancelled before NovelManager is set up again, so animations from an
        // earlier run or line do not act on the new state.
        LeanTween.cancelAll();  // Stop all LeanTween
        
        // Initialize Novel Engine
        NovelManagerArgs args = new NovelManagerArgs();
        args.charId = ScenarioMainModel.charId;
        args.storyId = ScenarioMainModel.storyId;
        args.scenarioId = ScenarioMainModel.scenarioId;
        args.scenarioData = ScenarioMainModel.scenarioData;
        args.onPlayComplete = OnPlayComplete;
        args.onStopAutoPlay = OnStopAutoPlay;
		
        // These delegates let the engine drive branch menus, the UI frame and the name screen
        // through the view without knowing about it.
        args.showBranchMenu = delegate(string parameter, string[] texts, string[] nexts) {
            view.ShowBranchMenu(parameter, texts, nexts);
        };
        args.hideBranchMenu = delegate() {
            view.HideBranchMenu();
        };
        args.showUIFrame = delegate(bool isFlg) {
            view.ShowUIFrame(isFlg);
        };
        args.showNameScreen = delegate() {
            view.ShowNameScreen();
        };
        args.checkNameValidate = null;
        args.hideNameScreen = null;
        args.userData = UserData.game.character[ScenarioMainModel.charId];
        // The engine receives two parent canvases: the novel canvas and LayerCanvas2.
        args.parentCanvas = new GameObject[]{ Find("NovelEngine.Canvas"), Find("LayerCanvas2") };
        args.nameBackground = Find("NovelEngine.NameBackground");
        args.namePlate = Find("NovelEngine.NamePlate").GetComponentInChildren<Text>();
        args.messageBox = Find("NovelEngine.TextBox").GetComponentInChildren<Text>();
        // Maps command names to the handlers that Restore uses to rebuild character display state
        // after a skip.
        args.restoreMethod = new Dictionary<string, Action<string[]>>{
            { "キャラクター表示", Character.Restore },
            { "キャラクター更新", Character.Update },
        };
        NovelManager.Initialize(args);
        
        if (line != 0)
        {            
            try {
                NovelManager.Skip(line);
            }
            catch(Exception ex) {
                DebugUtil.Log(ex.StackTrace, string.Empty);
                DebugUtil.Log(ex.Message, string.Empty);
            }
            
            NovelManager.Restore();
        }

        // Swipe input can be disabled after overlay scenes or input resets, so OnSwipe is
        // subscribed again before play begins.
        if (InputManager.Swipe.Enabled == false)
        {
            InputManager.SwipeEvent += OnSwipe;
        }

        // Logs how long engine setup took, counted from the date taken on entry.
        Debug.unityLogger.Log("ScenarioController::PlayAtLine", string.Format("elapsed time = {0}ms", (DateTime.Now - date).TotalMilliseconds));
        
        NovelManager.Play();
    }

    /// <summary>
    /// Raises the preload complete event.
    /// </summary>
    public void OnPreloadComplete(object target, PreloadCompleteEventArgs e)
    {
        view.HideLoading();
        // scenarioLine is 0 for a fresh start and nonzero for a resume, which PlayAtLine turns
        // into a skip.
        PlayAtLine(ScenarioMainModel.scenarioLine);
    }

    /// <summary>
    /// Raises the play complete event.
    /// </summary>
    /// <param name='target'>
    /// Target.
    /// </param>
    /// <param name='e'>
    /// E.
    /// </param>
    public void OnPlayComplete(object target, EventArgs e)
    {
        Debug.Log("Scenario Play Complete");
        
        // シナリオの進行状態が更新される
        model.SetProgressStatus(ScenarioProgress.COMPLETE);
        
        // シナリオ終了時にセーブデータを保存する
        UserDataManager.SaveGame(0, NovelManager.MasterSaveData);
        
        // 音声の停止
        AudioManager.Stop();
        
        // AUTOを中止する
        view.HideAutoplayAnimation();

        // タップの再設定
        InputManager.Reset();
        
        // Progress, save, audio and input are settled first, so DoNextAction starts from a stopped
        // scenario.
        DoNextAction();
    }
    
    /// <summary>
    /// キャラクターの振り返りに推移する
    /// </summary>
    private void DoNextAction()
    {
        // Character 0 marks story 1, scenario 1 as complete and goes on to CharacterIntro only.
        if (ScenarioMainModel.charId == 0)
        {
            UserData.game.Character(0).Story(1).Scenario(1).status = ScenarioProgress.COMPLETE;
            // CharacterIntro reports completion through this static event, and
            // OnCharacterReviewComplete then loads CharacterSelect.
            CharacterIntroScript.OnComplete += OnCharacterReviewComplete;
            CharacterIntroScript.languageNumber = CalbeTia.Localization.LangToIndex(UserData.global.mainLanguage);
            CalbeTia.SceneManager.LoadScene("CharacterIntro");
            return;
        }
        
        // The current scenario's info supplies both the next scenario, chosen by friendliness, and
        // the header checked below.
        StoryInfo info = Story.Get(ScenarioMainModel.charId, ScenarioMainModel.storyId, ScenarioMainModel.scenarioId);
        
        // Analytics
        AnalyticsCustomEventManager.Instance.SendScenarioStatus(ScenarioMainModel.charId, ScenarioMainModel.storyId, ScenarioMainModel.scenarioId);
        
        // メモリ開放前に呼ぶと友好度が取れないので、先に記録しておく
        int friendly = NovelManager.Instance.context.Story.GetFriendly();
        
        // 次のシナリオを再生する
        int next = info.Next(friendly);
        
        // A next value of 0 ends the route. Headers containing the sequel words in any of the
        // three languages go home; all others play the ending, whose completion is handled by
        // OnEndingComplete.
        if (next == 0)
        {
            // 全ルートの終了（Extraまたはステータスがベストエンディング）
            if (info.Header (UserData.global.mainLanguage).Contains("後日談") || info.Header (UserData.global.mainLanguage).Contains("Sequel") || info.Header (UserData.global.mainLanguage).Contains("Continuación"))
            {
                CharacterHomeModel.charId = ScenarioMainModel.charId;
                CalbeTia.SceneManager.LoadScene("CharacterHome", UnityEngine.SceneManagement.LoadSceneMode.Single);
            }
            else
            {
                // The ending is built on LayerCanvas3, the same layer the chapter opening uses.
                var layer3 = Find ("LayerCanvas3");
                ScenarioEndingController controller = new ScenarioEndingController(layer3.transform, OnEndingComplete);
                controller.Start();
            }
        }
        else
        {
            // Get in master file
            var goods = UserData.global.goods.Keys.ToArray();
            // The next scenario counts as open only if its master entry accepts the keys of the
            // owned goods.
            var isOpen = Story.Get(ScenarioMainModel.charId, ScenarioMainModel.storyId, next).IsOpen(goods);

            if (isOpen)
            {
                // Chaining sets the line to 0, so Play runs the chapter opening again for the new
                // scenario. For example, finishing scenario 2 with next 3 plays scenario 3 from
                // the start.
                ScenarioMainModel.scenarioId = next;
                ScenarioMainModel.scenarioLine = 0;
                Play();
            }
            else
            {
                // A locked next scenario ends the session on the character's home screen.
                CharacterHomeModel.charId = ScenarioMainModel.charId;
                CalbeTia.SceneManager.LoadScene("CharacterHome", UnityEngine.SceneManagement.LoadSceneMode.Single);
            }
        }
    }
    
    /// <summary>
    /// Raises the character review complete event.
    /// </summary>
    private void OnCharacterReviewComplete()
    {
        CalbeTia.SceneManager.LoadScene("CharacterSelect", UnityEngine.SceneManagement.LoadSceneMode.Single);
    }
    
    /// <summary>
    /// Raises the ending complete event.
    /// </summary>
    private void OnEndingComplete()
    {
        // The home character is set on every path, so CharacterHome opens for the character just
        // played.
        CharacterHomeModel.charId = ScenarioMainModel.charId;
        
        var info = Story.Get(ScenarioMainModel.charId, ScenarioMainModel.storyId, ScenarioMainModel.scenarioId);
        // Only headers containing "Best" or "Mejor" touch the following scenario (scenarioId + 1):
        // a status of 1 turns on the share dialog, and any other status turns it off and marks
        // that scenario OPEN.
        if (info.Header (UserData.global.mainLanguage).Contains("Best") || info.Header (UserData.global.mainLanguage).Contains("Mejor"))
        {
            ChapterSelectModel.charId = ScenarioMainModel.charId;
            ChapterSelectModel.storyId = ScenarioMainModel.storyId;
            var status = ChapterSelectModel.getScenarioStatus(ScenarioMainModel.scenarioId + 1);
            if (status == 1)
            {
                CharacterHomeModel.shareDialogFlg = true;
            }
            else
            {
                CharacterHomeModel.shareDialogFlg = false;
                UserData.game.Character(ScenarioMainModel.charId).Story(ScenarioMainModel.storyId).Scenario(ScenarioMainModel.scenarioId + 1).status = ScenarioProgress.OPEN;
            }
        }
        
        // This load runs whether or not the header matched.
        CalbeTia.SceneManager.LoadScene("CharacterHome", UnityEngine.SceneManagement.LoadSceneMode.Single);
    }
    
    /// <summary>
    /// Raises the forward button event.
    /// </summary>
    public void OnForwardButton()
    {
        // Forward works only in NORMAL mode and only while the current command's first parameter
        // contains テキスト; in any other case the tap does nothing and the menu stays open.
        if (NovelManager.PlayMode != PlayMode.NORMAL || (!NovelManager.Instance.currentCommand.parameters[0].Contains("テキスト") && !NovelManager.Instance.currentCommand.parameters[0].Contains("テキスト2")))
        {
            return;
        }
        
        view.CloseMenu();
        
        // The menu is already closed when ValidateAutoPlay refuses, so a refused forward just
        // returns to normal play.
        if (NovelManager.ValidateAutoPlay() == false)
        {
            return;
        }
        
        // The autoplay view gets OnStopAutoPlay as its stop callback before fast-forward begins.
        view.ShowAutoplay(PlayMode.FORWARD, OnStopAutoPlay);
        NovelManager.ForwardStart();
    }
    
    /// <summary>
    /// Raises the rewind button event.
    /// </summary>
    public void OnRewindButton()
    {
        // Rewind uses the same gate as forward but skips the ValidateAutoPlay check.
        if (NovelManager.PlayMode != PlayMode.NORMAL || (!NovelManager.Instance.currentCommand.parameters[0].Contains("テキスト") && !NovelManager.Instance.currentCommand.parameters[0].Contains("テキスト2")))
        {
            return;
        }
        
        view.CloseMenu();
        
        view.ShowAutoplay(PlayMode.REWIND, OnStopAutoPlay);
        NovelManager.RewindStart();
    }
    
    /// <summary>
    /// Raises the auto button event.
    /// </summary>
    public void OnAutoButton()
    {
        if (NovelManager.PlayMode != PlayMode.NORMAL)
        {
            return;
        }
        
        view.CloseMenu();
        
        // Auto mode has no current-command check, unlike forward and rewind.
        view.ShowAutoplay(PlayMode.AUTO, OnStopAutoPlay);
        NovelManager.AutoStart();
    }
    
    /// <summary>
    /// Raises the stop auto play event.
    /// </summary>
    public void OnStopAutoPlay(object target, EventArgs e)
    {
        if (playCoroutine != null)
        {
            NovelManager.Instance.StopCoroutine(playCoroutine);
            playCoroutine = null;
        }
        
        view.HideAutoplay();
        
        // When NovelManager itself reports the stop, it has already stopped; any other sender
        // needs AutoStop called on the engine.
        if (target.GetType().Name != "NovelManager")
        {
            NovelManager.AutoStop();
        }
    }
    
    /// <summary>
    /// Raises the chat log button clicked event.
    /// </summary>
    public void OnLogButton()
    {
        if (NovelManager.PlayMode != PlayMode.NORMAL)
        {
            return;
        }
        
        view.CloseMenu();
        
        // fromScene records the origin; when ScenarioLog unloads, OnSceneUnloaded reads
        // ScenarioLogModel.line to decide whether to jump.
        CalbeTia.SceneManager.fromScene = "ScenarioMain";
        CalbeTia.SceneManager.LoadScene("ScenarioLog", UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }

    /// <summary>
    /// Raises the config button event.
    /// </summary>
    public void OnConfigButton()
    {
        if (NovelManager.PlayMode != PlayMode.NORMAL)
        {
            return;
        }
        
        view.CloseMenu();
        
        // fromHome false tells Option it was opened over a scenario; on return OnSceneUnloaded
        // reapplies the main language.
        OptionModel.fromHome = false;
        CalbeTia.SceneManager.fromScene = "ScenarioMain";
        CalbeTia.SceneManager.LoadScene("Option", UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }
    
    /// <summary>
    /// Raises the save button event.
    /// </summary>
    public void OnSaveButton()
    {
        if (NovelManager.PlayMode != PlayMode.NORMAL)
        {
            return;
        }
        
        view.CloseMenu();
        
        // Save hands the live engine context to SaveLoad; load does not set it.
        SaveLoadModel.context = NovelManager.Instance.context;
        SaveLoadModel.mode = SaveLoadModel.modeSave;
        SaveLoadModel.fromHome = false;
        
        CalbeTia.SceneManager.fromScene = "ScenarioMain";
        CalbeTia.SceneManager.LoadScene("SaveLoad", UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }
    
    /// <summary>
    /// Raises the load button event.
    /// </summary>
    public void OnLoadButton()
    {
        if (NovelManager.PlayMode != PlayMode.NORMAL)
        {
            return;
        }
        
        view.CloseMenu();
        
        SaveLoadModel.mode = SaveLoadModel.modeLoad;
        SaveLoadModel.fromHome = false;
        
        CalbeTia.SceneManager.fromScene = "ScenarioMain";
        CalbeTia.SceneManager.LoadScene("SaveLoad", UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }
    
    /// <summary>
    /// Raises the home button event.
    /// </summary>
    public void OnHomeButton()
    {
        if (NovelManager.PlayMode != PlayMode.NORMAL)
        {
            return;
        }
        
        // The engine's save data is copied into UserData.game before Stop, so progress made in
        // this scenario is kept on the home screen.
        UserData.game = NovelManager.MasterSaveData;
        
        view.CloseMenu();
        
        NovelManager.Stop();
        CalbeTia.SceneManager.LoadScene("Home", UnityEngine.SceneManagement.LoadSceneMode.Single);
    }
    
    /// <summary>
    /// Raises the tap click event.
    /// </summary>
    private void OnUpClick(BaseEventData e)
    {
        PointerEventData ped = e as PointerEventData;
        endPos = ped.position;
        
        // The drag length decides whether the release counts as a tap.
        var dist = Vector2.Distance(startPos, endPos);
        
        // Up to 40 units counts as a tap. For example, down at (100,100) and up at (130,120) is
        // about 36 and advances; up at (150,100) is 50 and is ignored.
        if (System.Math.Abs(dist) <= 40)
        {
            NovelManager.DoNext();
        }
    }
    
    /// <summary>
    /// Raises the swipeevent event.
    /// </summary>
    /// <param name='target'>
    /// Target.
    /// </param>
    /// <param name='e'>
    /// E.
    /// </param>
    public void OnSwipe(object target, SlideEventArgs e)
    {
        // Swipes are ignored outside NORMAL mode or while the view has isSwipe off, so the
        // matching buttons' own checks see only normal play.
        if (NovelManager.PlayMode != PlayMode.NORMAL || view.isSwipe == false)
        {
            return;
        }
        
        // Left rewinds, right forwards, up opens the log and down opens the config; each goes
        // through the same handler as its button.
        if (e.direction == SlideDirection.Left)
        {
            OnRewindButton();
        }
        else if (e.direction == SlideDirection.Right)
        {
            OnForwardButton();
        }
        else if (e.direction == SlideDirection.Upper)
        {
            OnLogButton();
        }
        else if (e.direction == SlideDirection.Down)
        {
            OnConfigButton();
        }
    }
}
