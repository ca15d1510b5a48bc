/*
 * Shows a particle burst where the player taps, on a canvas that survives scene loads. Initialize
 * builds that canvas once, prepares the shared effect prefab and hooks DoEffect onto the left
 * mouse button in InputManager. DoEffect then clones the prefab at the tap point, plays it and
 * schedules its removal. The singleton instance holds the prefab, the canvas transform, the
 * screen-centre offset and the time of the last effect shown.
 */
using CalbeTia.Object;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using CalbeTia.Input;
using System;

namespace CalbeTia
{
    public class TapEffect : SingletonObject<TapEffect>
    {
        private int sortingOrder = 9999; // 手前にもってくるためにsortingOrderを設定する

        private GameObject effect;
        private Canvas canvas;
        private RectTransform canvasRectTransform;
        private Vector3 diffPos;
        private DateTime latestTime;


        public TapEffect()
        {
            effect = Resources.Load("TapEffect") as GameObject;
            // Half the screen size, taken once; integer division drops odd pixels, so a screen
            // 1081 pixels high gives 540.
            diffPos = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            latestTime = DateTime.Now;
        }

        /// <summary>
        /// エフェクトの表示をInputManagerに登録する
        /// </summary>
        public static void Initialize()
        {
            // タップエフェクト専用Canvasオブジェクトを作り、タップエフェクトの表示先とする
            // これで各シーンに依存することなく、タップエフェクトを常時表示できる
            GameObject canvas = GameObject.Find("TapEffectCanvas");
            // An existing canvas means setup has already run; the canvas is kept across scenes, so
            // later calls stop here.
            if (canvas != null)
            {
                return;
            }

            canvas = new GameObject("TapEffectCanvas",
                                    typeof(RectTransform),
                                    typeof(Canvas),
                                    typeof(CanvasScaler),
                                    typeof(GraphicRaycaster));
            GameObject.DontDestroyOnLoad(canvas);
            Canvas canvasComponent = canvas.GetComponent<Canvas>();
            canvasComponent.worldCamera = Camera.main;
            canvasComponent.renderMode = RenderMode.ScreenSpaceCamera;

            CanvasScaler canvasScaler          = canvas.GetComponent<CanvasScaler>();
            canvasScaler.uiScaleMode           = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            canvasScaler.referenceResolution   = new Vector2(Screen.width, Screen.height);

            // タップエフェクトのオブジェクトに対して sortingLayerName, sortingOrder を設定する
            // 毎回エフェクトごとに設定するとパフォーマンスが悪くなるので、ゲーム起動時に設定しておく
            var particleRenderer = SingletonObject<TapEffect>.Instance.effect
                                                             .GetComponent<ParticleSystem>()
                                                             .GetComponent<ParticleSystemRenderer>();
            // This changes the loaded prefab itself, so every later clone inherits the order
            // without setting it on each tap.
            particleRenderer.sortingOrder = SingletonObject<TapEffect>.Instance.sortingOrder;

            SingletonObject<TapEffect>.Instance.canvasRectTransform = canvas.GetComponent<RectTransform>();

            if (InputManager.KeyInput.keyEventList.ContainsKey(KeyCode.Mouse0) == false)
            {
                // Reading a missing key through the indexer would throw, so an empty entry is
                // created first.
                InputManager.KeyInput.keyEventList.Add(KeyCode.Mouse0, null);
            }
            // Removing before adding keeps a single subscription if this line runs again.
            InputManager.KeyInput.keyEventList[KeyCode.Mouse0] -= DoEffect;
            InputManager.KeyInput.keyEventList[KeyCode.Mouse0] += DoEffect;
        }

        /// <summary>
        /// タップした箇所にエフェクトを挙げる
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        public static void DoEffect(object target, KeyInputEventArgs e)
        {
            var interval = (DateTime.Now - TapEffect.Instance.latestTime);
            // Taps less than 75 ms after the last effect shown are dropped, and dropped taps leave
            // latestTime unchanged, so the wait is measured from the last effect that actually
            // appeared.
            if (interval.TotalMilliseconds < 75)
            {
                return;
            }

            var tapPos = UnityEngine.Input.mousePosition;

            // オブジェクトにパーティクルをつける
            GameObject instance = GameObject.Instantiate(SingletonObject<TapEffect>.Instance.effect);
            ParticleSystem particle = instance.GetComponent<ParticleSystem>();

            // タッチ時の座標がの位置にエフェクトを再生するように設定
            Transform trans = particle.GetComponent<Transform>();
            trans.SetParent(SingletonObject<TapEffect>.Instance.canvasRectTransform);
            // Mouse position counts pixels from the bottom-left corner, so subtracting the centre
            // offset gives a position relative to the screen centre; on a 1920x1080 screen, a tap
            // at (1000, 300) becomes (40, -240).
            trans.localPosition = tapPos - SingletonObject<TapEffect>.Instance.diffPos;
            trans.localScale    = Vector3.one;

            // パーティクル再生
            particle.Play();

            // 再生終了したら削除
            GameObject.Destroy(instance, particle.main.duration);

            TapEffect.Instance.latestTime = DateTime.Now;
        }

    }
}
