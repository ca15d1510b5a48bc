/*
 * Polls input once per frame through a hidden GameObject that Initialize creates and that survives
 * scene changes; no events fire before Initialize runs. Each frame it raises every registered
 * handler whose key was released that frame. It then compares the left-button press and release
 * positions and raises SwipeEvent when the drag passes the threshold. Handlers live in static
 * state, so they outlast scenes until they are removed, and Reset clears only the swipe
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CalbeTia.Input;

namespace CalbeTia
{
    /// <summary>
    /// 入力の監視
    /// キー（マウスボタンを含む）が離されたときのイベントと、スワイプのイベントを発行する
    /// </summary>
    public static class InputManager
    {
        /// <summary>
        /// スワイプとみなす移動量（ピクセル）
        /// </summary>
        const float SWIPE_DISTANCE = 100f;

        /// <summary>
        /// スワイプイベント
        /// </summary>
        public static event EventHandler<SlideEventArgs> SwipeEvent;

        /// <summary>
        /// スワイプ
        /// </summary>
        public static class Swipe
        {
            /// <summary>
            /// スワイプイベントの登録があるか
            /// </summary>
            public static bool Enabled { get { return SwipeEvent != null; } }
        }

        /// <summary>
        /// キー入力
        /// </summary>
        public static class KeyInput
        {
            /// <summary>
            /// キーごとの、離されたときのイベント
            /// </summary>
            public static Dictionary<KeyCode, EventHandler<KeyInputEventArgs>> keyEventList = new Dictionary<KeyCode, EventHandler<KeyInputEventArgs>>();
        }

        /// <summary>
        /// 毎フレーム入力を調べるコンポーネント
        /// </summary>
        class InputBehaviour : MonoBehaviour
        {
            /// <summary>
            /// Screen position of the latest left-button press, kept across frames so that a later
            /// release can measure the whole drag.
            /// </summary>
            Vector3 downPosition;

            void Update()
            {
                // ToArray copies the pairs first, so a handler may add or remove entries in
                // keyEventList without breaking this loop.
                foreach (var pair in KeyInput.keyEventList.ToArray())
                {
                    if (pair.Value != null && UnityEngine.Input.GetKeyUp(pair.Key))
                    {
                        pair.Value(this, new KeyInputEventArgs(pair.Key));
                    }
                }

                if (UnityEngine.Input.GetMouseButtonDown(0))
                {
                    downPosition = UnityEngine.Input.mousePosition;
                }
                // With no subscribers the release is ignored, although the press position is still
                // recorded.
                if (UnityEngine.Input.GetMouseButtonUp(0) && SwipeEvent != null)
                {
                    var move = UnityEngine.Input.mousePosition - downPosition;
                    // Movement past 100 pixels on either axis counts as a swipe: a move of (120,
                    // 30) qualifies, but (80, 90) does not.
                    if (Mathf.Abs(move.x) > SWIPE_DISTANCE || Mathf.Abs(move.y) > SWIPE_DISTANCE)
                    {
                        // The larger axis decides the direction, and on a tie the vertical axis
                        // wins, so (-120, 30) gives Left and (150, -150) gives Down.
                        var direction = Mathf.Abs(move.x) > Mathf.Abs(move.y)
                            ? (move.x < 0 ? SlideDirection.Left : SlideDirection.Right)
                            : (move.y > 0 ? SlideDirection.Upper : SlideDirection.Down);
                        SwipeEvent(this, new SlideEventArgs(direction));
                    }
                }
            }
        }

        static GameObject observer;

        /// <summary>
        /// 初期化：入力を監視するオブジェクトを作る（シーン遷移で破棄されない）
        /// </summary>
        public static void Initialize()
        {
            // Repeated calls do nothing while the observer exists; once Unity has destroyed it,
            // Unity's null comparison lets a new one be created.
            if (observer != null)
            {
                return;
            }
            observer = new GameObject("InputManager");
            observer.AddComponent<InputBehaviour>();
            GameObject.DontDestroyOnLoad(observer);
        }

        /// <summary>
        /// スワイプイベントの登録をすべて解除する
        /// </summary>
        public static void Reset()
        {
            SwipeEvent = null;
        }
    }
}
