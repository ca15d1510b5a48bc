/*
 * Shows the chapter-end sequence under a given parent transform. Start first adds a black screen,
 * then instantiates the ChapterEnd prefab from the same asset bundle, hands it the current
 * language index and the completion callback, and fits it under the parent. The constructor only
 * stores the parent and callback; nothing appears until Start is called.
 */
using System;
using UnityEngine;
using CalbeTia;
using CalbeTia.Input;
using CalbeTia.NovelEngine;
using CalbeTia.UI;
using CalbeTia.Transition;

public class ScenarioEndingController
{

    Transform parent = null;
    Slit slit = null;
    GameObject chapter = null;
    Action onComplete = null;

    public ScenarioEndingController(Transform parent, Action onComplete)
    {
        this.parent = parent;
        this.onComplete = onComplete;
    }

    /// <summary>
    /// チャプター完了時の挙動開始
    /// </summary>
    public void Start()
    {
        // Created first so it comes earlier among the parent's children and the chapter-end object
        // draws over it.
        CreateBlackScreen();
        var prefab = AssetBundleManager.LoadAsset<GameObject>("ui/scenariomain", "ChapterEnd");
        var obj = GameObject.Instantiate<GameObject>(prefab);
        var script = obj.GetComponent<ChapterEndScript>();

        script.languageNumber = Localization.LangToIndex(UserData.global.currentLanguage);
        script.OnComplete += this.onComplete;
        var rectTransform = obj.GetComponent<RectTransform>();
        rectTransform.SetParent(parent);
        rectTransform.localPosition = Vector3.zero;
        // A zero sizeDelta leaves the object at exactly the size its anchors give it within the
        // parent.
        rectTransform.sizeDelta = Vector2.zero;
        rectTransform.localScale = Vector3.one;
    }

    /// <summary>
    /// 黒背景を生成
    /// </summary>
    void CreateBlackScreen()
    {
        var prefab = AssetBundleManager.LoadAsset<GameObject>("ui/scenariomain", "BlackScreen");
        var obj = GameObject.Instantiate<GameObject>(prefab);
        var rectTransform = obj.GetComponent<RectTransform>();
        rectTransform.SetParent(parent);
        rectTransform.localPosition = Vector3.zero;
        rectTransform.sizeDelta = Vector2.zero;
        rectTransform.localScale = Vector3.one;
    }

}
