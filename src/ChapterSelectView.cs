/*
 * Lists the scenarios of the story chosen in ChapterSelectModel as Chapter buttons, shows
 * PAGE_SIZE of them per page, and opens a scenario, a purchase dialog or a condition message when
 * one is tapped. Initialize loads the scenario IDs from the master, wires each button, fills the
 * labels through UpdateChapters and restores the page from keepX. Swipes and moveObject turn pages
 * through ShowPage, which writes keepX back. A click clears isSwipe while a dialog is up, and
 * setting it back to true re-registers the swipe handler and refreshes the labels.
 */
using CalbeTia;
using CalbeTia.Input;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.MasterEx;
using CalbeTia.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SceneManager = CalbeTia.SceneManager;

/// <summary>
/// チャプター選択ビュー。
/// ストーリーのお話を "Chapter1".."ChapterN" に並べ、PAGE_SIZE 話ずつページ送りする。
/// 各お話の "ChapterN" のボタンは子に "Header", "Title", "Status"（まだ見ていない）, "Lock"（読めない）を持つ。
/// </summary>
public class ChapterSelectView : ViewBase
{
	/// <summary>
	/// 1ページのお話の数
	/// </summary>
	private const int PAGE_SIZE = 2;

	/// <summary>
	/// 1ページの幅
	/// </summary>
	private const float PAGE_WIDTH = 1080f;

	/// <summary>
	/// ページ送りの位置（シーンをまたいで保持。戻るボタンで0に戻る）
	/// </summary>
	public static float keepX = 0;

	/// <summary>
	/// スワイプでページ送りするか（ダイアログ表示中は止める）
	/// 再び有効になったときは、加算シーンの読込でスワイプの登録が消えているので登録し直し、
	/// 購入されたかもしれないので表示を更新する
	/// </summary>
	public bool isSwipe
	{
		get { return swipe; }
		set
		{
			swipe = value;
			// scenarioIds is null until Initialize runs, so setting the flag before then only
			// stores it.
			if (swipe && scenarioIds != null)
			{
				// Removing the handler before adding it keeps OnSwipe from being registered twice
				// if it is still attached.
				InputManager.SwipeEvent -= OnSwipe;
				InputManager.SwipeEvent += OnSwipe;
				UpdateChapters();
			}
		}
	}
	private bool swipe = true;

	/// <summary>
	/// 並べたお話のシナリオID
	/// </summary>
	private int[] scenarioIds;

	public ChapterSelectView()
	{
		var prefab = "ui/chapterselect";
		viewItems = new ViewItem[] {
			new ViewItem("BackButton", ViewAssetType.Button, "ui/common", true),
			new ViewItem("TitleImage", ViewAssetType.Image, prefab, true),
			new ViewItem("leftButton", ViewAssetType.Button, prefab, true),
			new ViewItem("rightButton", ViewAssetType.Button, prefab, true),
		};
	}

	public override void Initialize()
	{
		string[][] rows = Master.LoadStory(ChapterSelectModel.charId, ChapterSelectModel.storyId);
		scenarioIds = new int[rows.Length];
		for (int i = 0; i < rows.Length; i++)
		{
			int index = i;
			// The first column of each master row is the scenario ID, and row i drives the button
			// named Chapter(i+1). index is copied so that each listener keeps its own value
			// instead of the loop's final one.
			scenarioIds[i] = int.Parse(rows[i][0]);
			Find("Chapter" + (i + 1)).GetComponent<Button>().onClick.AddListener(() => OnChapterClick(index));
		}

		UpdateChapters();
		// keepX holds a negative offset, so the page is round(-keepX / PAGE_WIDTH). For example,
		// keepX -2160 gives page 2.
		ShowPage(Mathf.RoundToInt(-keepX / PAGE_WIDTH));

		InputManager.SwipeEvent += OnSwipe;
	}

	void OnDestroy()
	{
		InputManager.SwipeEvent -= OnSwipe;
	}

	/// <summary>
	/// ページ送り（Left で次のページ、Right で前のページ）
	/// </summary>
	public void moveObject(SlideDirection direction)
	{
		int page = Mathf.RoundToInt(-keepX / PAGE_WIDTH);
		// Left means the next page and Right the previous one. ShowPage clamps the result, so
		// swiping past either end stays on the same page.
		if (direction == SlideDirection.Left)
		{
			page++;
		}
		else if (direction == SlideDirection.Right)
		{
			page--;
		}
		ShowPage(page);
	}

	private void OnSwipe(object sender, SlideEventArgs e)
	{
		if (!isSwipe)
		{
			return;
		}
		moveObject(e.direction);
	}

	/// <summary>
	/// 指定ページのお話だけを表示する
	/// </summary>
	private void ShowPage(int page)
	{
		// With 5 scenarios and PAGE_SIZE 2, the last page is (5-1)/2 = 2. With no scenarios it
		// stays 0 because of the Max.
		int lastPage = Mathf.Max(0, (scenarioIds.Length - 1) / PAGE_SIZE);
		page = Mathf.Clamp(page, 0, lastPage);
		keepX = -page * PAGE_WIDTH;

		var content = Find("ChapterContent").GetComponent<RectTransform>();
		content.anchoredPosition = new Vector2(keepX, content.anchoredPosition.y);

		for (int i = 0; i < scenarioIds.Length; i++)
		{
			// Integer division groups the buttons by page: indexes 2 and 3 show only on page 1.
			Find("Chapter" + (i + 1)).SetActive(i / PAGE_SIZE == page);
		}
	}

	/// <summary>
	/// お話の見出し・題名・状態を表示する
	/// </summary>
	private void UpdateChapters()
	{
		var lang = UserData.global.mainLanguage;
		for (int i = 0; i < scenarioIds.Length; i++)
		{
			Transform chapter = Find("Chapter" + (i + 1)).transform;
			StoryInfo info = Story.Get(ChapterSelectModel.charId, ChapterSelectModel.storyId, scenarioIds[i]);
			int status = ChapterSelectModel.getScenarioStatus(scenarioIds[i]);

			chapter.Find("Header").GetComponent<Text>().text = info.Header(lang);
			chapter.Find("Title").GetComponent<Text>().text = info.Title(lang);
			// Only STATUS_OPEN shows the not-yet-watched text, so completed scenarios show neither
			// this text nor the lock.
			chapter.Find("Status").GetComponent<Text>().text =
				(status == ChapterSelectModel.STATUS_OPEN) ? Localization.GetText(ChapterSelect.ID_NOWATCH, lang) : string.Empty;
			GameObject lockObj = chapter.Find("Lock").gameObject;
			lockObj.GetComponent<Image>().sprite = AssetBundleManager.LoadAsset<Sprite>("ui/chapterselect", "Lock");
			// The lock covers both STATUS_CLOSE and STATUS_PURCHASE. OnChapterClick tells the two
			// apart when the button is tapped.
			lockObj.SetActive(status == ChapterSelectModel.STATUS_CLOSE || status == ChapterSelectModel.STATUS_PURCHASE);
		}
	}

	/// <summary>
	/// お話を選んだ: 読めるなら確認して再生、購入が必要なら購入ダイアログ、未解放なら条件を表示
	/// </summary>
	private void OnChapterClick(int index)
	{
		int scenarioId = scenarioIds[index];
		int status = ChapterSelectModel.getScenarioStatus(scenarioId);
		var lang = UserData.global.mainLanguage;

		// Swiping stops here. The condition and confirm dialogs turn it back on from their
		// buttons, while the purchase path leaves it off for the additively loaded dialog scene.
		isSwipe = false;
		if (status == ChapterSelectModel.STATUS_PURCHASE)
		{
			// The first of the scenario's opening goods is the item offered for purchase.
			ShareDialogModel.purchaseId = Story.Get(ChapterSelectModel.charId, ChapterSelectModel.storyId, scenarioId).openItems[0];
			ShareDialogModel.mode = ShareDialogModel.MODE_PURCHASE;
			SceneManager.LoadScene("ShareDialog", false, LoadSceneMode.Additive);
			return;
		}

		Dialog dialog = new Dialog();
		if (status == ChapterSelectModel.STATUS_CLOSE)
		{
			dialog.Show(
				Localization.GetText(ChapterSelect.ID_CONDITION_MSG, lang),
				string.Empty,
				new DialogButton(Localization.GetText("0000-0008", lang), () =>
				{
					isSwipe = true;
				})
			);
			return;
		}

		dialog.Show(
			Localization.GetText(ChapterSelect.ID_CONFIRM_MSG, lang),
			Localization.GetText("0000-0003", lang),
			new DialogButton(Localization.GetText("0000-0002", lang), () =>
			{
				isSwipe = true;
			}),
			new DialogButton(Localization.GetText("0000-0001", lang), () =>
			{
				ScenarioMainModel.charId = ChapterSelectModel.charId;
				ScenarioMainModel.storyId = ChapterSelectModel.storyId;
				ScenarioMainModel.scenarioId = scenarioId;
				ScenarioMainModel.scenarioLine = 0;
				SceneManager.LoadScene("ScenarioMain", LoadSceneMode.Single);
			})
		);
	}
}
