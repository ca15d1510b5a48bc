using System;
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using CalbeTia.Extensions;
using CalbeTia.NovelEngine.MasterEx;
using CalbeTia.Transition;

// This script manages the visual and audio elements
// of the chapter opening, which is displayed before
// a scenario is played from its first line. A slit
// transition leads into the chapter title, and a second
// slit transition leads out of it before the scenario starts.
public class ScenarioOpeningController 
{
    private int charId = 0;
    private int storyId = 0;
    private int scenarioId = 0;
    private ScenarioMainController controller = null;
    private Transform parent = null;
    private Slit slit = null;
    private GameObject chapter = null;
    private Action onComplete = null;


    public ScenarioOpeningController(int charId, int storyId, int scenarioId, ScenarioMainController controller, Transform parent, Action onComplete)
    {
        this.charId = charId;
        this.storyId = storyId;
        this.scenarioId = scenarioId;
        this.controller = controller;
        this.parent = parent;
        this.onComplete = onComplete;
    }

    public void Start()
    {        
        AudioManager.StopBGM(0);
               
        StoryInfo info = Story.Get(charId, storyId, scenarioId);

        var prefab = AssetBundleManager.LoadAsset<GameObject>("ui/scenariomain", "ChapterStart");
        chapter = GameObject.Instantiate(prefab);
        RectTransform rectTransform = chapter.GetComponent<RectTransform>();

        // The title card fills its parent: with a zero size delta it takes the parent's anchored
        // size.
        rectTransform.SetParent(parent);
        rectTransform.sizeDelta = Vector2.zero;
        rectTransform.localPosition = Vector2.zero;
        rectTransform.localScale = Vector3.one;

        // ChapterStartScript calls Phase2 when the title animation ends, which starts the closing
        // transition.
        chapter.GetComponent<ChapterStartScript>().OnComplete += Phase2;

        GameObject target;

        var chapterText = info.Header(UserData.global.currentLanguage);
        target = controller.Find("ChapterText");
        target.GetComponentInChildren<Text>().text = chapterText;

        target = controller.Find("ChapterName");
        target.GetComponentInChildren<Text>().text = info.Title(UserData.global.currentLanguage);

        // サブタイトルが無い場合はＹ座標を調整
        if (chapterText.Length == 0)
        {
            var pos = target.GetComponent<RectTransform>().localPosition;
            pos.y = 20;
            target.GetComponent<RectTransform>().localPosition = pos;
        }

        chapter.name = "ChapterStart";

        slit = new Slit("transition", "SlitMaterial001");
        
        var s = slit.Initialize(parent, 1.0f, SlitFadeType.Opaque, SlitDirection.Left, Color.blue, Vector3.zero, new Vector2(Screen.width, Screen.height));
        s.name = "slit";
        // The opening slit runs for 0.5 seconds and then calls Phase1.
        slit.Start(0.5f, Phase1, false);
    }

    // Phase 1 removes the first slit transition and
    // restarts the chapter title animation.
    private void Phase1()
    {
        if (slit != null)
        {
            UnityEngine.Object.Destroy(slit.gameObject);
            slit = null;
        }
        
        // Turning the Animator off and on again restarts the title animation, so it plays from the
        // beginning once the slit is gone.
        var animator = chapter.GetComponent<Animator>();
        animator.enabled = false;
        animator.enabled = true;
    }

    // Phase 2 runs the closing slit transition
    private void Phase2()
    {
        slit = new Slit("transition", "SlitMaterial001");
        
        var s = slit.Initialize(parent, 1.0f, SlitFadeType.Transparent, SlitDirection.Left, Color.black, Vector3.zero, new Vector2(Screen.width, Screen.height));
        s.name = "slit";
        slit.Start(0.5f, Phase3, false);
    }

    // Phase 3 gets rid of the last slit and then says its done
    private void Phase3()
    {
        // Both the title card and the slit are destroyed and set to null before onComplete runs,
        // so the preload starts with no opening objects left.
        if (chapter != null)
        {
            UnityEngine.Object.Destroy(chapter);
            chapter = null;
        }
        
        if (slit != null)
        {
            UnityEngine.Object.Destroy(slit.gameObject);
            slit = null;
        }

        onComplete();
    }
}
