/*
 * Builds a strip wipe in UI space: a container sized to the covered area holds N Image strips, and
 * a LeanTween value from 0 to 1 drives SetProgress, which resizes and moves every strip. Use it in
 * order: the constructor loads the sprite, Initialize builds the strips at progress 0, then Start
 * runs the tween. Stop may cut the tween short. A natural finish and a forced one both end in
 * Finish, which hides the object unless keep is set and then calls onComplete.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia.Transition
{
    /// <summary>
    /// スリットの向き（Opaque: 画面を覆っていく、Transparent: 覆った画面が開いていく）
    /// </summary>
    public enum SlitFadeType
    {
        Opaque,
        Transparent,
    }

    /// <summary>
    /// スリットが伸びる向き
    /// </summary>
    public enum SlitDirection
    {
        Left,
        Right,
        Up,
        Down,
    }

    /// <summary>
    /// スリットトランジション
    /// 親の上に短冊状の画像を並べ、短冊の幅をトゥイーンで変える
    /// </summary>
    public class Slit
    {
        private Sprite sprite;
        private Image[] slits;
        private SlitFadeType fadeType;
        private SlitDirection direction;
        private Vector2 size;
        private Action onComplete;
        private bool keep;
        /// <summary>
        /// Id of the running tween; 0 means none, and Stop uses this to ignore a repeated call.
        /// </summary>
        private int tweenId;

        /// <summary>
        /// スリットのオブジェクト
        /// </summary>
        public GameObject gameObject { get; private set; }

        /// <summary>
        /// 短冊の画像をアセットバンドルから読み込む。
        /// </summary>
        public Slit(string assetBundleName, string assetName)
        {
            sprite = AssetBundleManager.LoadAsset<Sprite>(assetBundleName, assetName);
        }

        /// <summary>
        /// スリットを作る。
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="splitCount">短冊の数</param>
        /// <param name="fadeType">覆うか開くか</param>
        /// <param name="direction">短冊が伸びる向き</param>
        /// <param name="color">短冊の色</param>
        /// <param name="position">位置</param>
        /// <param name="size">覆う大きさ</param>
        public GameObject Initialize(Transform parent, float splitCount, SlitFadeType fadeType, SlitDirection direction, Color color, Vector3 position, Vector2 size)
        {
            this.fadeType = fadeType;
            this.direction = direction;
            this.size = size;

            gameObject = new GameObject("Slit");
            var rectTransform = gameObject.AddComponent<RectTransform>();
            rectTransform.SetParent(parent, false);
            rectTransform.localPosition = position;
            rectTransform.localScale = Vector3.one;
            rectTransform.sizeDelta = size;

            // splitCount is truncated and clamped to at least one (0.5 gives 1 strip), so
            // SetProgress never divides by zero.
            slits = new Image[Mathf.Max(1, (int)splitCount)];
            for (int i = 0; i < slits.Length; ++i)
            {
                var obj = new GameObject("Slit" + i);
                obj.AddComponent<RectTransform>().SetParent(rectTransform, false);
                slits[i] = obj.AddComponent<Image>();
                slits[i].sprite = sprite;
                slits[i].color = color;
            }
            // Progress 0 is applied at once, so before Start an Opaque slit shows zero-width
            // strips and a Transparent one covers the area fully.
            SetProgress(0.0f);

            return gameObject;
        }

        /// <summary>
        /// トランジションを始める。
        /// </summary>
        /// <param name="time">秒数</param>
        /// <param name="onComplete">終了時</param>
        /// <param name="keep">終了後もスリットを表示しておくか（false なら非表示にする）</param>
        public void Start(float time, Action onComplete, bool keep = true)
        {
            this.onComplete = onComplete;
            this.keep = keep;
            // OnComplete runs when the tween ends on its own and clears tweenId before finishing.
            tweenId = LeanTween.value(0.0f, 1.0f, time).setOnUpdate(SetProgress).setOnComplete(OnComplete).id;
        }

        /// <summary>
        /// トランジションを止める。
        /// </summary>
        /// <param name="complete">true なら最後の状態にして終了時の処理を呼ぶ</param>
        public void Stop(bool complete)
        {
            // With nothing running, neither the cancel nor the completion runs twice.
            if (tweenId == 0)
            {
                return;
            }
            LeanTween.cancel(tweenId);
            tweenId = 0;
            // With complete false the strips stay at their current progress and onComplete is not
            // called.
            if (complete)
            {
                SetProgress(1.0f);
                Finish();
            }
        }

        private void OnComplete()
        {
            tweenId = 0;
            Finish();
        }

        private void Finish()
        {
            // The object is hidden, not destroyed, so the GameObject returned by Initialize still
            // exists.
            if (!keep)
            {
                gameObject.SetActive(false);
            }
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// 進み具合（0〜1）に合わせて短冊の幅を変える。
        /// </summary>
        private void SetProgress(float progress)
        {
            // cover is the drawn fraction of each strip; it rises with progress for Opaque and
            // falls for Transparent.
            var cover = fadeType == SlitFadeType.Opaque ? progress : 1.0f - progress;
            var horizontal = direction == SlitDirection.Left || direction == SlitDirection.Right;
            // Each strip owns an equal band of the container along the sweep axis and spans the
            // full other axis.
            var length = (horizontal ? size.x : size.y) / slits.Length;
            var visible = length * cover;

            // Example: size.x 800, 4 strips, cover 0.5 gives length 200 and visible 100. Strip 1
            // starts at -200, so its center is -150 for Right, growing from its left edge, and -50
            // for Left, growing from its right edge.
            for (int i = 0; i < slits.Length; ++i)
            {
                // 短冊の始まり（左端または下端）
                var start = (horizontal ? -size.x : -size.y) / 2 + length * i;
                // Left と Down は短冊の終わりの側から伸びる
                var center = (direction == SlitDirection.Left || direction == SlitDirection.Down)
                    ? start + length - visible / 2 : start + visible / 2;

                var rectTransform = slits[i].rectTransform;
                rectTransform.sizeDelta = horizontal ? new Vector2(visible, size.y) : new Vector2(size.x, visible);
                rectTransform.localPosition = horizontal ? new Vector3(center, 0, 0) : new Vector3(0, center, 0);
            }
        }
    }
}
