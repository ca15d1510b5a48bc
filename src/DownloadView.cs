/*
 * Shows download progress. The constructor lists the background and loading image, and OnProgress
 * writes a 0 to 1 value into the progress bar and a rounded percentage label.
 */
using UnityEngine;
using UnityEngine.UI;

public class DownloadView : CalbeTia.ViewBase {
    public DownloadView() {
    	var prefab = "ui/download";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("Background", 	CalbeTia.ViewAssetType.Image, prefab, false),
            new CalbeTia.ViewBase.ViewItem("LoadingImage", CalbeTia.ViewAssetType.Image, prefab, false),
        };
    }

    /// <summary>
    /// ダウンロードの進捗をプログレスバーと割合のテキストに表示します
    /// </summary>
    /// <param name="progress">進捗 (0.0 ～ 1.0)</param>
    public void OnProgress(float progress)
    {
        Find("ProgressBar").GetComponent<Slider>().value = progress;
        // The label is rounded to a whole percent, so 0.456 shows 46%.
        Find("ProgressText").GetComponent<Text>().text = Mathf.RoundToInt(progress * 100) + "%";
    }
}
