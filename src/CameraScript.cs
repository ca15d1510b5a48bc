/*
 * Fits a 960×540 design at 100 pixels per unit (orthographic size 2.7) to any screen by narrowing
 * the camera viewport.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {
    private Camera cam;

    // Unity標準サイズ
    private float width = 960f;
    private float height = 540f;
    private float pixelPerUnit = 100f;

    // Use this for initialization
    void Awake () {
        // デバイスのアスペクト比
        float screenAspect = (float)Screen.height / (float)Screen.width;

        // 目的のアスペクト比
        float targetAspect = this.height / this.width;

		// orthographicSizeを設定。
		cam = GetComponent<Camera>();
		cam.orthographicSize = this.height / 2 / pixelPerUnit;
		// Screens wider than 16:9 get side bars: at 2400×1080, displayWidth = 960 / (2400 × 0.5) =
		// 0.8, so x runs from 0.1 to 0.9; other screens get bars at top and bottom.
		if (targetAspect > screenAspect)
		{
			// 黒帯アスペクト比
			float cropAspect = this.height/ Screen.height;

			// 黒帯無し状態のゲーム画面の大きさを把握
			float displayWidth = this.width / (Screen.width * cropAspect);

			// (1- displayWidth) / 2
			// 0
			// displayWidth
			// 1

			// ViewportRect設定
			cam.rect = new Rect((1f - displayWidth) / 2f, 0, displayWidth, 1.0f);
		} else
		{        
			// 黒帯アスペクト比
			float cropAspect = this.width / Screen.width;

			// 黒帯無し状態のゲーム画面の大きさを把握
			float displayHeight = this.height / (Screen.height * cropAspect);

			// ViewportRect設定
			cam.rect = new Rect(0, (1f - displayHeight) / 2f, 1.0f, displayHeight);
		}

	}

}
