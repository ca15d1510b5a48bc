using System;
using System.Collections.Generic;
using CalbeTia.NovelEngine.Data;
using UnityEngine;

namespace CalbeTia.NovelEngine
{
    /// <summary>
    /// ノベルマネージャー初期化引数
    /// </summary>
    public class NovelManagerArgs
    {
        public int charId;
        public int storyId;
        public int scenarioId;

        /// <summary>
        /// シナリオデータ
        /// </summary>
        public List<string[]> scenarioData;

        /// <summary>
        /// 再生完了
        /// </summary>
        public EventHandler onPlayComplete;

        /// <summary>
        /// 自動再生停止
        /// </summary>
        public EventHandler onStopAutoPlay;

        /// <summary>
        /// 分岐メニューの表示（分岐ID、選択肢テキスト、ジャンプ先ラベル）
        /// </summary>
        public Action<string, string[], string[]> showBranchMenu;
        public Action hideBranchMenu;

        /// <summary>
        /// UIフレームの表示/非表示
        /// </summary>
        public Action<bool> showUIFrame;

        /// <summary>
        /// 名前スクリーンの表示/非表示
        /// </summary>
        public Action showNameScreen;
        public Action hideNameScreen;

        /// <summary>
        /// 名前スクリーンの入力内容判定
        /// </summary>
        public Func<string[], bool> checkNameValidate;

        /// <summary>
        /// キャラクターのユーザーデータ
        /// </summary>
        public CharacterSlotData userData;

        /// <summary>
        /// レイヤーの親キャンバス
        /// </summary>
        public GameObject[] parentCanvas;

        public GameObject nameBackground;
        public UnityEngine.UI.Text namePlate;
        public UnityEngine.UI.Text messageBox;

        /// <summary>
        /// シナリオ用マスク
        /// </summary>
        public GameObject scenarioMask;

        /// <summary>
        /// 上書きする復元メソッド（コマンド名ごと）
        /// </summary>
        public Dictionary<string, Action<string[]>> restoreMethod;
    }
}
