using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CalbeTia.NovelEngine.Command;
using CalbeTia.NovelEngine.Data;
using CalbeTia.Object;
using CalbeTia.Text;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace CalbeTia
{
    namespace NovelEngine
    {
        /// <summary>
        /// ノベルマネージャー クラス
        /// </summary>
        public class NovelManager : SingletonMonoBehaviour<NovelManager>
        {
            #region process member variables
            private enum CommandState
            {
                IDLE = 1,
                PAUSE,
                EXECUTE,
            };

            private CommandState commandState;
            public AbstractCommand currentCommand;
            #endregion

            #region substance member variables
            protected UnityEngine.UI.Text namePlate; //Nameプレートのアドレス
            protected UnityEngine.UI.Text messageBox; //Messageのアドレス
            protected GameObject nameBackground; // Name背景のアドレス
            protected Image nameImage; // Nameプレートのアドレス
            protected GameObject scenarioMask; // シナリオ用マスクのアドレス
            #endregion

            #region method member variables
            public Action<string, string[], string[]> ShowBranchMenu;
            public Action HideBranchMenu;
            public Action<bool> ShowUIFrame;
            public Action<int, int, int, int> SetReadLine;
            public Action ShowNameScreen;
            public Action HideNameScreen;
            public Func<string[], bool> CheckNameValidate;
            #endregion

            /// <summary>
            /// 復元メソッド
            /// </summary>
            private Dictionary<string, Action<string[]>> RestoreMethod;

            protected int resourceCounter = 0;
            protected const int RESOURCE_THRESHOLD = 10;

            public bool logging = false;

            /// <summary>
            /// プレロード完了ハンドラ
            /// </summary>
            public delegate void PreloadCompleteHandler(object sender, PreloadCompleteEventArgs e);

            /// <summary>
            /// Context
            /// </summary>
            public Context context
            {
                get;
                private set;
            }
            public static Context Context
            {
                get { return I.context; }
            }

            /// <summary>
            /// Play mode
            /// </summary>
            public PlayMode playMode
            {
                get;
                private set;
            }
            public static PlayMode PlayMode
            {
                get { return I.playMode; }
            }

            private event EventHandler OnComplete;

            private event EventHandler OnStopAutoPlay;

            /// <summary>
            /// Name plate
            /// </summary>
            public static UnityEngine.UI.Text NamePlate
            {
                get { return I.namePlate; }
            }

            /// <summary>
            /// Message box
            /// </summary>
            public static UnityEngine.UI.Text MessageBox
            {
                get { return I.messageBox; }
            }

            /// <summary>
            /// Name background
            /// </summary>
            public static GameObject NameBackground
            {
                get { return I.nameBackground; }
            }

            /// <summary>
            /// Name image
            /// </summary>
            public static Image NameImage
            {
                get { return I.nameImage; }
            }

            /// <summary>
            /// Scenario Mask
            /// </summary>
            public static GameObject ScenarioMask
            {
                get { return I.scenarioMask; }
            }

            /// <summary>
            /// 中間 セーブデータ
            /// </summary>
            public static GameData MasterSaveData;

            #region method 

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public NovelManager()
            {
                RestoreMethod = new Dictionary<string, Action<string[]>>
                {
                    {"背景表示", Background.Restore},
                    {"キャラクター表示", Character.Restore},
                    {"キャラクター更新", Character.Update},
                    {"カットイン表示", Cutin.Restore},
                    {"シート表示", Sheet.Restore},
                    {"スチル表示", Steel.Restore},
                };
            }

            private static UnityEngine.UI.Text GetTextComponent(string name)
            {
                var textObj = GameObject.Find(name);
                if (textObj == null)
                {
                    throw new UnityException("Not Found Object. " + name);
                }

                var text = textObj.GetComponent<UnityEngine.UI.Text>();
                if (text == null)
                {
                    throw new UnityException("Not Found Text Component. " + name);
                }

                return text;
            }

            /// <summary>
            /// プレロード処理
            /// </summary>
            public static IEnumerator Preload(List<string[]> dataList, PreloadCompleteHandler OnPreloadComplete)
            {
                var bgmList = new List<string>();
                var seList = new List<string>();

                var total = DateTime.Now;
                yield return null;
                var start = DateTime.Now;

                foreach (var data in dataList)
                {
                    // BGMのリストアップ
                    if (data[0] == "BGM再生")
                    {
                        bgmList.Add(data[1]);
                    }
                    // SEのリストアップ
                    else if (data[0] == "SE再生")
                    {
                        seList.Add(data[1]);
                    }
                }
                DebugUtil.ElapsedTime(start, "NovelManager::Preload", "fetch data");

                start = DateTime.Now;
                //// BGM読み込み
                foreach (var id in bgmList)
                {
                    AudioManager.I.bgmAssetLoader.Load<AudioClip>(id);

                    yield return null;
                }
                DebugUtil.ElapsedTime(start, "NovelManager::Preload", "bgm");

                start = DateTime.Now;
                //// SE読み込み
                foreach (var id in seList)
                {
                    AudioManager.LoadSE(id);

                    yield return null;
                }
                DebugUtil.ElapsedTime(start, "NovelManager::Preload", "se");

                DebugUtil.ElapsedTime(total, "NovelManager::Preload", "preload total");
                OnPreloadComplete(I, new PreloadCompleteEventArgs(dataList));
            }

            /// <summary>
            /// ノベルマネージャを初期化する。
            /// </summary>
            /// <param name="args">初期化引数</param>
            public static void Initialize(NovelManagerArgs args)
            {
                #region セーブデータ読み込み
                MasterSaveData = UserDataManager.LoadGame(0);
                UserData.game.character[ScenarioMainModel.charId].Story(ScenarioMainModel.storyId).Scenario(ScenarioMainModel.scenarioId).readLines
                    = MasterSaveData.character[ScenarioMainModel.charId].Story(ScenarioMainModel.storyId).Scenario(ScenarioMainModel.scenarioId).readLines;
                MasterSaveData.character[ScenarioMainModel.charId].Story(ScenarioMainModel.storyId).branch
                    = UserData.game.character[ScenarioMainModel.charId].Story(ScenarioMainModel.storyId).branch;
                #endregion

                // コンテキスト初期化
                I.context = new Context(args.charId, args.storyId, args.scenarioId, args.scenarioData, UserData.game.character[ScenarioMainModel.charId]);

                // プレイモード
                I.playMode = PlayMode.NORMAL;

                // 処理
                I.commandState = CommandState.IDLE;

                // ユーザーデータ
                UserData.game.latestCharId = args.charId;
                UserData.game.character[args.charId].storyId = args.storyId;
                UserData.game.character[args.charId].scenarioId = args.scenarioId;
                MasterSaveData.latestCharId = args.charId;
                MasterSaveData.character[args.charId].storyId = args.storyId;
                MasterSaveData.character[args.charId].scenarioId = args.scenarioId;

                // 分岐メニュー
                I.ShowBranchMenu = args.showBranchMenu;
                I.HideBranchMenu = args.hideBranchMenu;

                // UIフレームの表示/非表示
                I.ShowUIFrame = args.showUIFrame;

                // 名前スクリーンの表示/非表示
                I.ShowNameScreen = args.showNameScreen;
                I.HideNameScreen = args.hideNameScreen;

                // 名前スクリーンの入力内容判定
                I.CheckNameValidate = args.checkNameValidate;

                // キャンバス内のオブジェクトにアクセスして、参照を取得する
                I.nameBackground = args.nameBackground;
                I.namePlate = args.namePlate;
                I.messageBox = args.messageBox;
                I.nameImage = I.nameBackground.GetComponent<Image>();

                I.scenarioMask = args.scenarioMask;

                LayerManager.Initialize(args.parentCanvas);

                AudioManager.Initialize(null);

                // コールバック
                I.OnComplete = args.onPlayComplete;
                I.OnStopAutoPlay = args.onStopAutoPlay;

                // 復元メソッドを上書き
                foreach (var pair in args.restoreMethod)
                {
                    I.RestoreMethod[pair.Key] = pair.Value;
                }

                // 現在のコマンドを作る
                I.currentCommand = CommandFactory.Create(
                    I.context, "NULL", new[] { "NULL" }, I.OnCommandComplete);

                InitializeObjects();
            }

            /// <summary>
            /// オブジェクトを初期化する。
            /// </summary>
            public static void InitializeObjects()
            {
                Effect.Stop();

                // 任意のUIの非表示
                if (I.ShowUIFrame != null)
                {
                    I.ShowUIFrame(false);
                }

                // 分岐メニューの非表示
                if (I.HideBranchMenu != null)
                {
                    I.HideBranchMenu();
                }

                // 名前スクリーン非表示
                if (I.HideNameScreen != null)
                {
                    I.HideNameScreen();
                }

                // プレートを非表示にする
                I.namePlate.text = string.Empty;
                I.namePlate.color = new Color(1, 1, 1, 0.0f);
                I.nameImage.color = new Color(1, 1, 1, 0.0f);
                AudioManager.Stop();
            }

            /// <summary>
            /// 再生する。
            /// </summary>
            public static void Play()
            {
                I.commandState = CommandState.IDLE;
                I.CommandExecute();
            }

            /// <summary>
            /// 停止する。
            /// </summary>
            public static void Stop()
            {
                I.currentCommand.CommandCancel(true);
                AudioManager.Stop();
            }

            /// <summary>
            /// シナリオ再生中にタッチされた場合に実行する処理
            /// </summary>
            /// <returns>次に実行するコマンドの存在</returns>
            public static bool DoNext()
            {
                // シナリオ終了処理
                if (I.context == null)
                {
                    return false;
                }

                // シナリオ最終行チェック
                if (I.context.isComplete)
                {
                    I.playMode = PlayMode.NORMAL;
                    I.Complete();
                    return false;
                }

                // 巻き戻し
                if (I.playMode == PlayMode.REWIND && I.context.currentLine < 0)
                {
                    I.Log(string.Format("NovelManager.DoNext : stop rewind play line = {0}", I.context.currentLine));
                    I.context.namePlate = string.Empty;
                    return false;
                }

                // 早送り
                if (I.playMode == PlayMode.FORWARD)
                {
                    var line = TextUtil.GetNextTextCommand(I.context);
                    if (line != -2)
                    {
                        if (line == -1 || !I.context.IsReadLine(line))
                        {
                            I.Log(string.Format("NovelManager.DoNext : stop foward play line = {0}", I.context.currentLine));
                            RestoreAutoPlay();
                            I.OnStopAutoPlay(I, EventArgs.Empty);
                            StopAutoPlay();
                            return false;
                        }
                    }
                }
                // 早送り以外
                else
                {
                    // 現在行が0より小さい場合は、0にして、プレートをクリアする。
                    if (I.context.currentLine < 0)
                    {
                        I.context.currentLine = 0;
                        I.context.namePlate = string.Empty;
                    }
                }

                // 次へ
                I.CommandExecute();

                return !I.currentCommand.isPause;
            }

            public void Complete()
            {
                if (OnComplete != null)
                {
                    OnComplete(this, EventArgs.Empty);
                    OnComplete = null;
                }
            }

            /// <summary>
            /// コマンドを実行する。
            /// </summary>
            public void CommandExecute()
            {
                // コマンドが実行中かチェック
                if (commandState != CommandState.IDLE)
                {
                    currentCommand.CommandCancel(false);
                    return;
                }

                string[] command;

                if (playMode != PlayMode.REWIND)
                {
                    // 今の行のコマンド取得
                    command = context.scriptData[context.currentLine];
                }
                else
                {
                    // 巻き戻し
                    var previousHistory = context.history.Pop();
                    context.currentLine = int.Parse(previousHistory[0]);
                    
                    command = new string[previousHistory.Length - 1];
                    Array.Copy(previousHistory, 1, command, 0, previousHistory.Length - 1);
                }

                // リソース解放
                if (resourceCounter < RESOURCE_THRESHOLD)
                {
                    resourceCounter++;
                }
                else
                {
                    Log("Unload Unused Assets");
                    resourceCounter = 0;
                }

                try
                {
                    // コマンドの作成
                    currentCommand = CommandFactory.Create(context, command[0], command, OnCommandComplete);

                    // バリデート
                    currentCommand.Validate();

                    // コマンド実行
                    commandState = CommandState.EXECUTE;
                    currentCommand.Execute(playMode);

                    // 場合によっては実行後に処理中をIDLEに戻す
                    if (playMode != PlayMode.NORMAL)
                    {
                        commandState = CommandState.IDLE;
                    }
                }
                catch (UnityException e)
                {
                    DebugUtil.LogError("currentLine = " + context.currentLine + " : command = " + string.Join(" ", command));
                    DebugUtil.LogError(e.Message);
                    throw e;
                }
            }

            public void OnCommandComplete(object obj, EventArgs e)
            {
                var cmd = obj as AbstractCommand;

                commandState = CommandState.IDLE;

                // 行数を進める
                if (playMode != PlayMode.REWIND)
                {
                    if (ScenarioLogModel.line == context.currentLine)
                    {
                        ScenarioLogModel.line = -1;
                    }
                    else if(ScenarioMainModel.unloadFlg)
                    {
                        ScenarioMainModel.unloadFlg = false;
                    }
                    else if(ScenarioMainModel.unCurrentLineFlg)
                    {
                        ScenarioMainModel.unCurrentLineFlg = false;
                        context.currentLine = cmd.commandLine + 1;
                    }
                    else
                    {
                        if (!currentCommand.parameters[0].Contains("分岐"))
                        {
                            context.currentLine++;
                        }
                    }
                }
                else // 巻き戻しモード
                {
                    if (context.currentLine <= 0)
                    {
                        Log(string.Format("NovelEngine.OnCommandComplete : stop rewind play line = {0}", I.context.currentLine));
                        InitializeObjects();
                        RestoreAutoPlay();
                        context.currentLine = 0;
                        context.namePlate = string.Empty;
                        OnStopAutoPlay(this, EventArgs.Empty);
                        StopAutoPlay();
                        return;
                    }

                    context.currentLine--;
                }

                if (!cmd.isPause)
                {
                    DoNext();
                }
                else
                {
                    // オートセーブ
                    if (playMode == PlayMode.NORMAL)
                    {
                        if (context.autoSaveFlg)
                        {
                            UserData.game.character[context.charId].line = cmd.commandLine;

                            // セーブ用進行状況コピー
                            if (UserData.game.character[context.charId].Story(context.storyId).Scenario(context.scenarioId).status == ScenarioProgress.CLOSE)
                            {
                                UserData.game.character[context.charId].Story(context.storyId).Scenario(context.scenarioId).status = ScenarioProgress.OPEN;
                            }

                            // 中間セーブ用進行状況コピー
                            if (MasterSaveData.character[context.charId].Story(context.storyId).Scenario(context.scenarioId).status == ScenarioProgress.CLOSE)
                            {
                                MasterSaveData.character[context.charId].Story(context.storyId).Scenario(context.scenarioId).status = ScenarioProgress.OPEN;
                            }

                            // 中間セーブ用既読行コピー
                            MasterSaveData.character[context.charId].Story(context.storyId).Scenario(context.scenarioId).readLines
                                = UserData.game.character[context.charId].Story(context.storyId).Scenario(context.scenarioId).readLines;

                            // 中間セーブ用分岐ポイントコピー
                            UserData.game.character[ScenarioMainModel.charId].Story(ScenarioMainModel.storyId).branch
                                = MasterSaveData.character[ScenarioMainModel.charId].Story(ScenarioMainModel.storyId).branch;

                            MasterSaveData.character[context.charId].line = cmd.commandLine;

                            UserDataManager.SaveGame(0, MasterSaveData);
                        }
                        else
                        {
                            context.autoSaveFlg = true;
                        }
                    }
                    // 自動再生
                    else if (playMode == PlayMode.AUTO)
                    {
                        if (cmd.parameters[0] == "テキスト" || cmd.parameters[0] == "テキスト2")
                        {
                            StartCoroutine(Wait(NovelEngineSetting.autoOnPlaySpeed, DoNext));
                        }
                        else
                        {
                            OnStopAutoPlay(this, EventArgs.Empty);
                            StopAutoPlay();
                        }
                    }
                    // 早送り
                    else if (playMode == PlayMode.FORWARD)
                    {
                        if (cmd.parameters[0] == "テキスト" || cmd.parameters[0] == "テキスト2")
                        {
                            StartCoroutine(Wait(NovelEngineSetting.autoPlaySpeed, DoNext));
                        }
                        else
                        {
                            RestoreAutoPlay();
                            OnStopAutoPlay(this, EventArgs.Empty);
                            StopAutoPlay();
                        }
                    }
                    // 巻き戻し
                    else if (playMode == PlayMode.REWIND)
                    {
                        if (cmd.parameters[0] == "テキスト" || cmd.parameters[0] == "テキスト2")
                        {
                            StartCoroutine(Wait(NovelEngineSetting.autoPlaySpeed, DoNext));
                        }
                    }
                }
            }

            private IEnumerator Wait(float waitTime, Func<bool> action)
            {
                yield return new WaitForSeconds(waitTime);
                action();
            }

            /// <summary>
            /// 言語を変更する。
            /// </summary>
            public static void ChangeLanguage(SystemLanguage lang)
            {
                var message = string.Empty;
                var index = Localization.LangToIndex(lang);

                //// 前行の中でテキストのみの行を取る
                foreach (int line in I.context.messageList)
                {
                    var array = I.context.scriptData[line];

                    // 名前プレートの更新
                    message += (message.Length == 0 ? string.Empty : "\n") + array[index + 1];
                    if (array[1].Length > 0 && array[1] != "主人公")
                    {
                        I.namePlate.text = Name.GetText(array[1], lang);
                    }
                }
                if (message.Length > 0)
                {
                    if (I.currentCommand.parameters[0] == "テキスト" || I.currentCommand.parameters[0] == "テキスト2")
                    {
                        I.currentCommand.CommandCancel(false);
                    }

                    // 名前の挿入
                    message = message.Replace("#name#", UserData.global.userName);

                    //hyphenation
                    var result = Hyphenation.TextChange(MessageBox, message);

                    I.messageBox.text = result;
                    AdjustMessageBox(result);
                }
            }

            /// <summary>
            /// 分岐を選択する。
            /// </summary>
            public static void SelectBranchMenu(string branchId, int selectId, string label)
            {
                var context = I.context;

                // 分岐メニューポイントを設定する。
                context.Story.SetBranchResult(branchId, selectId, true);

                // 好感度の増減
                var point = Branch.GetPoint(branchId, selectId);
                I.context.uppedFriendly = point;

                // 次行に進む
                I.context.currentLine++;

                BranchMenu.Jump(I.context, label);

                // 処理中をIDLE状態にして、もう一度コマンドを実行する
                I.commandState = CommandState.IDLE;
                I.CommandExecute();
            }

            /// <summary>
            /// 指定行までスキップする。
            /// </summary>
            /// <param name="line">スキップ先の行</param>
            public static void Skip(int line)
            {
                // 最終行を超えないようにする
                if (line >= I.context.scriptData.Count)
                {
                    line = I.context.scriptData.Count - 1;
                }

                I.context.currentLine = 0;
                I.playMode = PlayMode.SKIP;
                Play();

                while (I.context.currentLine <= line)
                {
                    if (!DoNext())
                    {
                        break;
                    }
                    I.context.currentLine++;
                }

                I.context.currentLine--;
                I.playMode = PlayMode.NORMAL;
            }

            #endregion


            #region resume

            /// <summary>
            /// 中断したシナリオを復帰するメソッド
            /// </summary>
            public static void Restore()
            {
                RestoreAutoPlay();

                // 背景レイヤー復元
                string[] array = LayerManager.GetData(Layer.BACKGROUND).Split('\t');
                if (array.Length > 0)
                {
                    I.RestoreMethod["背景表示"](array);
                }

                // スチルレイヤー復元
                array = LayerManager.GetData(Layer.STEEL).Split('\t');
                if (array.Length > 0)
                {
                    I.RestoreMethod["スチル表示"](array);
                }

                // 途中レイヤー復元
                var layers = new[] { "キャラクター表示", "シート表示", "カットイン表示", "キャラクター更新" };
                var layerTable = LayerManager.Layers.ToDictionary(pair => pair.Key, pair => pair.Value);
                foreach (var layer in layerTable)
                {
                    if (layer.Value.data.Length > 0)
                    {
                        array = layer.Value.data.Split('\t');
                        if (Array.IndexOf(layers, array[0]) >= 0)
                        {
                            // キャラクター更新(エフェクト)以外を復元
                            if (array[0] != "キャラクター更新" && I.RestoreMethod.ContainsKey(array[0]))
                            {
                                I.RestoreMethod[array[0]](array);
                            }

                            if (layer.Value.effect.Length > 0)
                            {
                                array = layer.Value.effect.Split('\t');

                                // キャラクター更新(エフェクト)を復元
                                if (array[0] == "キャラクター更新")
                                {
                                    I.RestoreMethod["キャラクター更新"](array);
                                }
                            }
                        }
                    }
                }

                LayerManager.UpdateSort();

                // 一時エフェクト関連復元
                if (I.context.current.effectFire)
                {
                    Effect.FireStart();
                }
                if (I.context.current.effectRain.Length > 0)
                {
                    Effect.RainStart(float.Parse(I.context.current.effectRain[1], CultureInfo.InvariantCulture), float.Parse(I.context.current.effectRain[2], CultureInfo.InvariantCulture));
                }
                if (I.context.current.effectSnow)
                {
                    Effect.SnowStart();
                }

                // UIフレーム表示/非表示
                if (I.ShowUIFrame != null)
                {
                    if (I.context.current.showUI)
                    {
                        I.ShowUIFrame(true);
                    }
                    else
                    {
                        I.ShowUIFrame(false);
                    }
                }

                // 言語変更を反映する。
                ChangeLanguage(UserData.global.currentLanguage);
            }
            #endregion

            #region auto - forward - rewind

            /// <summary>
            /// 自動再生を停止する
            /// </summary>
            public static void StopAutoPlay()
            {
                I.playMode = PlayMode.NORMAL;
            }

            public static bool ValidateAutoPlay()
            {
                var line = TextUtil.GetNextTextCommand(I.context);
                return line == -1 || I.context.IsReadLine(line) ? true : false;
            }


            /// <summary>
            /// 早送りを開始する
            /// </summary>
            public static void ForwardStart()
            {
                I.playMode = PlayMode.FORWARD;
                DoNext();
            }

            /// <summary>
            /// 巻き戻しを開始する
            /// </summary>
            public static void RewindStart()
            {
                I.context.currentLine--;
                I.playMode = PlayMode.REWIND;
                DoNext();
            }

            /// <summary>
            /// 自動再生を開始する
            /// </summary>
            public static void AutoStart()
            {
                I.playMode = PlayMode.AUTO;
                DoNext();
            }

            /// <summary>
            /// 自動再生を停止する
            /// </summary>
            public static void AutoStop()
            {
                if (I.playMode == PlayMode.FORWARD || I.playMode == PlayMode.REWIND)
                {
                    RestoreAutoPlay();
                }

                // 巻き戻し停止の場合は、next行に設定する。
                if (I.playMode == PlayMode.REWIND)
                {
                    string[] command;
                    var previousHistory = I.context.history.Pop();
                    I.context.currentLine = int.Parse(previousHistory[0]);

                    command = new string[previousHistory.Length - 1];
                    Array.Copy(previousHistory, 1, command, 0, previousHistory.Length - 1);

                    // キャラクター更新の場合は、一つ戻す。
                    if (command[0] == "キャラクター更新")
                    {
                        I.context.currentLine--;
                    }
                }

                I.playMode = PlayMode.NORMAL;
            }

            private static void RestoreAutoPlay()
            {
                // BGMの復元
                if (I.context.current.bgmId != string.Empty)
                {
                    if (I.context.current.bgmId != AudioManager.IsPlayBGMId)
                    {
                        AudioManager.PlayBGM(I.context.current.bgmId, true, 0.0f);
                    }
                }
                else
                {
                    AudioManager.StopBGM(0.0f);
                }

                // SEの復元
                if (I.context.current.seId.Count > 0)
                {
                    foreach (var seId in I.context.current.seId)
                    {
                        var playList = AudioManager.IsPlaySEId;
                        if (playList.IndexOf(seId) == -1)
                        {
                            AudioManager.PlaySE(seId, true);
                        }
                    }
                }
                else
                {
                    AudioManager.StopSE(-1);
                }
            }
            #endregion

            #region util
            public static void AdjustMessageBox(string str)
            {

            }
            #endregion

            #region release
            public static void Release()
            {
                CutinImpl.I.Unload();
                SteelImpl.I.Unload();
                BackgroundImpl.I.Unload();
                CharacterImpl.I.Unload();

                // イージングライブラリをリセット
                LeanTween.reset();

                // レイヤーを破棄する
                LayerManager.Remove();
                LayerManager.Destroy(0.0f);
            }
            #endregion

            #region log
            /// <summary>
            /// ログの出力
            /// </summary>
            private void Log(string message)
            {
                if (logging)
                {
                    Debug.unityLogger.Log("NovelManager", message);
                }
            }
            #endregion
        }
    }
}
