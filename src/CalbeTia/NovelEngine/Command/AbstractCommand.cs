/*
 * Runs script commands through a fixed cycle. A factory creates the command, Initialize binds it
 * to the shared Context and its row, and AddCompleteEvent attaches a listener. Execute then
 * dispatches by play mode to the virtual hooks that subclasses override. Every run except a rewind
 * pushes the row, prefixed with its line number, onto the context history. Completion is one-shot:
 * InvokeCompleteEvent clears the handlers before calling them, so the automatic call, a finished
 * tween and a cancel together still fire it once. StartTween moves completion to LeanTween by
 * turning the automatic call off.
 */
using System;
using UnityEngine.UI;

namespace CalbeTia.NovelEngine.Command
{
    /// <summary>
    /// コマンドの基底クラス
    /// </summary>
    /// <remarks>
    /// Execute がプレイモードに応じて CommandExecute / CommandForward / CommandRewind を呼び、
    /// autoCompleteEvent が true のままなら続けて完了イベントを呼ぶ。
    /// トゥイーンなどで後から完了する場合は autoCompleteEvent を false にして、自分で InvokeCompleteEvent を呼ぶ。
    /// スキップ中は完了イベントを呼ばず、ポーズもしない（NovelManager.Skip が行を進める）。
    /// </remarks>
    public abstract class AbstractCommand
    {
        /// <summary>
        /// 早送りの速さ（トゥイーン時間の割る数）
        /// </summary>
        protected const float FORWARD_PLAY_SPEED = 10.0f;

        /// <summary>
        /// コマンド行（[0] がコマンド名）
        /// </summary>
        public string[] parameters;

        /// <summary>
        /// コマンドの行
        /// </summary>
        public int commandLine;

        /// <summary>
        /// 完了後にタップを待つか
        /// </summary>
        public bool isPause;

        /// <summary>
        /// Shared by every command of the scenario and set by Initialize; Execute reads it, so
        /// Initialize has to come first.
        /// </summary>
        protected Context context;

        /// <summary>
        /// Mode of the latest Execute call, which subclasses read to tell skip from forward play.
        /// </summary>
        protected PlayMode playMode;

        /// <summary>
        /// コマンド実行後に完了イベントを自動で呼ぶか
        /// </summary>
        protected bool autoCompleteEvent;

        /// <summary>
        /// 再生の速さ（早送り中は FORWARD_PLAY_SPEED）
        /// </summary>
        protected float playSpeed = 1.0f;

        /// <summary>
        /// 実行中のトゥイーン（無ければ 0）
        /// </summary>
        protected int tweenId;

        /// <summary>
        /// Update callback of the running tween, kept so CommandCancel can push it straight to its
        /// end value 1.
        /// </summary>
        private Action<float> tweenUpdate;

        /// <summary>
        /// Cleared on the first invoke, so later invokes find no handlers.
        /// </summary>
        private event EventHandler completeEvent;

        /// <summary>
        /// コンテキストとコマンド行を設定する。
        /// </summary>
        public void Initialize(Context context, string[] parameters)
        {
            this.context = context;
            this.parameters = parameters;
            // The command's line is whatever the context's current line is at creation time.
            this.commandLine = context.currentLine;
        }

        /// <summary>
        /// 完了イベントを登録する。
        /// </summary>
        public void AddCompleteEvent(EventHandler handler)
        {
            completeEvent += handler;
        }

        /// <summary>
        /// パラメータチェック
        /// </summary>
        public virtual void Validate()
        {
        }

        /// <summary>
        /// プレイモードに応じて実行する。巻き戻し以外は履歴に積む。
        /// </summary>
        public void Execute(PlayMode mode)
        {
            playMode = mode;
            // FORWARD sets 10 and every other mode sets 1.
            playSpeed = mode == PlayMode.FORWARD ? FORWARD_PLAY_SPEED : 1.0f;
            // Reset on each run; a hook that calls StartTween turns it off so completion waits for
            // the tween.
            autoCompleteEvent = true;

            if (mode != PlayMode.REWIND)
            {
                var entry = new string[parameters.Length + 1];
                entry[0] = commandLine.ToString();
                Array.Copy(parameters, 0, entry, 1, parameters.Length);
                context.history.Push(entry);
            }

            switch (mode)
            {
                case PlayMode.FORWARD:
                    CommandForward(true);
                    break;
                // Skip runs without screen updates, never pauses and returns before any complete
                // event.
                case PlayMode.SKIP:
                    CommandForward(false);
                    isPause = false;
                    return;
                // Rewind runs with screen updates and, having skipped the push above, adds nothing
                // to the history.
                case PlayMode.REWIND:
                    CommandRewind(true);
                    break;
                default:
                    CommandExecute();
                    break;
            }

            // Still true for hooks that finish synchronously, so they complete right after
            // returning.
            if (autoCompleteEvent)
            {
                InvokeCompleteEvent();
            }
        }

        /// <summary>
        /// コマンド実行（既定は画面を更新する早送り実行と同じ）
        /// </summary>
        public virtual void CommandExecute()
        {
            CommandForward(true);
        }

        /// <summary>
        /// 早送り・スキップ実行
        /// </summary>
        /// <param name="screenUpdate">画面を更新するか（スキップ中は false）</param>
        public virtual void CommandForward(bool screenUpdate)
        {
        }

        /// <summary>
        /// 巻き戻し実行
        /// </summary>
        /// <param name="screenUpdate">画面を更新するか</param>
        public virtual void CommandRewind(bool screenUpdate)
        {
        }

        /// <summary>
        /// 実行命令のキャンセル
        /// トゥイーン中なら最後の状態にし、force でなければ完了する
        /// </summary>
        /// <param name="force">falseの場合は通常のキャンセルリクエスト。trueの場合は強制終了リクエスト</param>
        public virtual bool CommandCancel(bool force = false)
        {
            // With no tween running there is nothing to cancel, and the caller gets false.
            if (tweenId == 0)
            {
                return false;
            }
            LeanTween.cancel(tweenId);
            tweenId = 0;
            // Shows the final state before completing, as if the tween had run out.
            tweenUpdate(1.0f);
            // A forced cancel leaves the complete event pending.
            if (!force)
            {
                InvokeCompleteEvent();
            }
            return true;
        }

        /// <summary>
        /// 完了イベントを呼ぶ（1回だけ）。
        /// </summary>
        protected void InvokeCompleteEvent()
        {
            // Copy, then clear, so a handler that invokes again or re-registers cannot rerun the
            // old list.
            var handler = completeEvent;
            completeEvent = null;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 0 から 1 へのトゥイーンを始め、終わったら完了する。
        /// </summary>
        protected void StartTween(float time, Action<float> update)
        {
            autoCompleteEvent = false;
            tweenUpdate = update;
            // The start value is applied at once, so the 0 state is visible before LeanTween's
            // first update.
            update(0.0f);
            // The id is kept so CommandCancel can stop this tween.
            tweenId = LeanTween.value(0.0f, 1.0f, time).setOnUpdate(update).setOnComplete(OnCompleteTween).id;
        }

        /// <summary>
        /// 画像をフェードインする。
        /// </summary>
        protected void FadeIn(Image image, float time)
        {
            StartTween(time, (value) => Utility.SetImageAlpha(new Image[] { image }, value));
        }

        /// <summary>
        /// Runs when the tween ends on its own; clearing the id makes a later CommandCancel return
        /// false.
        /// </summary>
        private void OnCompleteTween()
        {
            tweenId = 0;
            InvokeCompleteEvent();
        }
    }
}
