/*
 * Fades the whole screen to and from black with a coroutine on an overlay canvas that is built on
 * first use and kept across scene loads. FadeIn records the duration and takes alpha from 0 to 1.
 * Reverse reuses that duration to go from 1 to 0, so it relies on an earlier FadeIn. Every fade
 * runs its coroutine on one private MonoBehaviour hosted on that canvas.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia.UI
{
    /// <summary>
    /// 画面全体のフェード
    /// 最前面の Canvas の "FadeScreen"（黒の Image）の不透明度を変える
    /// </summary>
    public static class FadeManager
    {
        /// <summary>
        /// 最前面に表示するための sortingOrder
        /// </summary>
        const int SORTING_ORDER = 10000;

        /// <summary>
        /// フェードのコルーチンを動かすコンポーネント
        /// </summary>
        class FadeBehaviour : MonoBehaviour
        {
        }

        static Image screen;
        static FadeBehaviour behaviour;

        /// <summary>
        /// 直前の FadeIn の秒数（Reverse も同じ時間で戻す）
        /// </summary>
        static float time;

        /// <summary>
        /// 画面を覆う（不透明度 0 → 1）
        /// </summary>
        /// <param name="seconds">秒数</param>
        /// <param name="onComplete">完了時の処理</param>
        public static void FadeIn(float seconds, EventHandler onComplete)
        {
            time = seconds;
            Begin(0f, 1f, onComplete);
        }

        /// <summary>
        /// 覆った画面を戻す（不透明度 1 → 0）、完了後は非表示
        /// </summary>
        /// <param name="onComplete">完了時の処理（null 可）</param>
        public static void Reverse(EventHandler onComplete)
        {
            // Uses the time from the last FadeIn. With none, time is 0, the loop never runs and
            // the screen goes straight to clear and hidden.
            Begin(1f, 0f, onComplete);
        }

        static void Begin(float from, float to, EventHandler onComplete)
        {
            // screen marks that the overlay is built, and behaviour is set in the same block, so
            // both exist together.
            if (screen == null)
            {
                var canvas = new GameObject("FadeCanvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
                canvas.GetComponent<Canvas>().sortingOrder = SORTING_ORDER;
                // Keeps the overlay across scene loads, so a fade started before a load can finish
                // after it.
                GameObject.DontDestroyOnLoad(canvas);
                behaviour = canvas.AddComponent<FadeBehaviour>();

                var obj = new GameObject("FadeScreen", typeof(RectTransform), typeof(Image));
                var rect = obj.GetComponent<RectTransform>();
                rect.SetParent(canvas.transform, false);
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                // Anchors of 0 to 1 with a zero sizeDelta stretch the image over the whole canvas
                // at any resolution.
                rect.sizeDelta = Vector2.zero;
                screen = obj.GetComponent<Image>();
            }
            // Earlier fades are not stopped, so overlapping calls drive the same image at once.
            behaviour.StartCoroutine(Fade(from, to, onComplete));
        }

        static IEnumerator Fade(float from, float to, EventHandler onComplete)
        {
            screen.gameObject.SetActive(true);
            // Steps by frame time, and t/time stays below 1 inside the loop, so the exact end
            // value is set afterwards. For example, time 0.5 at 60 fps takes about 30 frames.
            for (var t = 0f; t < time; t += Time.deltaTime)
            {
                screen.color = new Color(0, 0, 0, Mathf.Lerp(from, to, t / time));
                yield return null;
            }
            screen.color = new Color(0, 0, 0, to);
            // Hidden once fully clear, so the overlay stops catching input; after a fade to black
            // it stays active and covers the screen.
            screen.gameObject.SetActive(to > 0f);
            if (onComplete != null)
            {
                onComplete(behaviour, EventArgs.Empty);
            }
        }
    }
}
