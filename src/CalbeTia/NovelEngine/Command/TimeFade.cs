/*
 * Novel-engine command that plays a slit transition on the transition layer for a given time and
 * then signals completion. Validate reads the time, slice count, fade type and direction from
 * tab-split parameters. CommandExecute starts the tween, or removes the transition layer when the
 * time is zero. Fast-forward replays the transition, shortened by the play speed. Completion is
 * reported only when the tween calls back.
 */
using System;
using System.Globalization;
using CalbeTia;
using CalbeTia.NovelEngine.Data;
using CalbeTia.Transition;
using UnityEngine;
using static LayerManager;

namespace CalbeTia.NovelEngine.Command
{
	/// <summary>
	/// 時間フェード
	/// 時間を経過させる
	/// </summary>
	public class TimeFade : AbstractCommand
	{
		Slit slit;
		Material material;
		float fadeTime;
		int splitCount;
		SlitFadeType fadeType;
		SlitDirection fadeDirection;
		int reverse;

		/// <summary>
		/// パラメータチェック.
		/// </summary>
		public override void Validate()
		{
			//  コマンド実行
			if(parameters.Length == 1)
			{
				// Index 1 (the time) is required. The rest are optional: "x\t1.5" gives fadeTime
				// 1.5, splitCount 10, and the default fade type and direction.
				throw new UnityEngine.UnityException("invalid parameters : " + String.Join("\t", parameters));
			}
			//  時間
			fadeTime = float.Parse(parameters[1], CultureInfo.InvariantCulture);
			//  切片数
			splitCount = (parameters.Length < 3) ? 10 : int.Parse(parameters[2]);
			//  フェードタイプ
			fadeType = (parameters.Length < 4) ? default(SlitFadeType) : (SlitFadeType)int.Parse(parameters[3]);
			//  フェードディレクション
			fadeDirection = (parameters.Length < 5) ? default(SlitDirection) : (SlitDirection)int.Parse(parameters[4]);
		}

		/// <summary>
		/// トランジション実行
		/// </summary>
		private void DoTransition(float ratio = 1.0f)
		{
			Vector3 position = new Vector3(0, 0, -100);
			Vector2 size = new Vector2(Screen.width, Screen.height);
			Color color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
			slit = new Slit("transition", "SlitMaterial001");
			GameObject obj = slit.Initialize(LayerManager.GetCanvas.Invoke(Layer.TRANSITION).transform, splitCount, fadeType, fadeDirection, color, position, size);
			LayerManager.Set(Layer.TRANSITION, LayerItem.TRANSITION, obj);
			LayerManager.UpdateSort();
			// Turned off so the engine does not finish the command by itself; OnCompleteTween
			// raises the completion event when the slit tween ends.
			autoCompleteEvent = false;
			// The ratio shortens the duration. For example, fadeTime 2 with playSpeed 4 gives a
			// 0.5 second tween.
			slit.Start(fadeTime / ratio, this.OnCompleteTween);
		}

		/// <summary>
		/// コマンド実行
		/// </summary>
		/// <remarks>上書き時は「processFlag」をfalse状態にし、完了通知は「AddCompleteEvent」で登録したイベントでやる</remarks>
		public override void CommandExecute()
		{
			// A time of exactly zero starts no tween and just clears whatever sits on the
			// transition layer.
			if(fadeTime != 0.0f)
			{
				DoTransition();
			}
			else
			{
				LayerManager.Remove(Layer.TRANSITION);
			}
		}

		/// <summary>
		/// エスケープ実行
		/// </summary>
		/// <param name="screenUpdate">スクリーンアップデート</param>
		/// <remarks>上書き時は「processFlag」をfalse状態にし、完了通知は「AddCompleteEvent」で登録したイベントでやる</remarks>
		public override void CommandForward(bool screenUpdate)
		{
			if(screenUpdate)
			{
				// Only replays the transition when the screen is being updated; otherwise
				// fast-forward does nothing visible.
				DoTransition(playSpeed);
			}
		}

		/// <summary>
		/// リバース実行
		/// </summary>
		/// <param name="screenUpdate">スクリーンアップデート</param>
		/// <remarks>上書き時は「processFlag」をfalse状態にし、完了通知は「AddCompleteEvent」で登録したイベントでやる</remarks>
		public override void CommandRewind(bool screenUpdate)
		{
		}

		/// <summary>
		/// 実行命令のキャンセル
		/// ※主にタッチ操作中断に使われるのでブロッキング中ならビジー解除するように
		/// </summary>
		/// <param name="force">falseの場合は通常のキャンセルリクエスト。trueの場合は強制終了リクエスト</param>
		/// <remarks>キャンセル系は早く処理しないとスピードが出ないので非同期扱い</remarks>
		public override bool CommandCancel(bool force = false)
		{
			// Stops the current slit tween; returning false reports the cancel as not handled
			// synchronously.
			slit.Stop(true);
			return false;
		}

		private void OnCompleteTween()
		{
			InvokeCompleteEvent();

			// Resets the tween id after completion so it no longer refers to the finished tween.
			tweenId = 0;
		}
	}
}
