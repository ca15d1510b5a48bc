/*
 * Controls a character's home screen, where buttons lead to chapter select, gallery, profile and
 * back to character select. Story access depends on purchase state: without the scenario bought,
 * the share dialog opens in purchase mode over this scene. A one-shot flag on the model opens the
 * dialog in full mode during Initialize.
 */
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.UI;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SceneManager = CalbeTia.SceneManager;

/// <summary>
/// キャラホームコントローラ。
/// </summary>
public class CharacterHomeController : ControllerBase<CharacterHomeModel, CharacterHomeView>
{
	/// <summary>
	/// Passed to getTargetPurchaseId; only the first returned id is used as the purchase target.
	/// </summary>
	private int purchaseScenarioid = 3;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		//  最初から btnのイベント登録
		Find ("FirstEpisodeButton").GetComponent<Button>().onClick.AddListener(OnStartButton);
		//  after story
		Find ("MainStoryButton").GetComponent<Button>().onClick.AddListener(OnStoryButton);
		//  戻るボタン
		Find ("BackButton").GetComponent<Button>().onClick.AddListener(OnBackButton);
		//  ギャラリー
		Find ("GalleryButton").GetComponent<Button>().onClick.AddListener(OnGalleryButton);
		//  プロフ
		Find ("ProfileButton").GetComponent<Button>().onClick.AddListener(OnProfileButton);

		//  シェア/購入ダイアログ モード選択
		if(CharacterHomeModel.shareDialogFlg)
		{
			ShareDialogModel.mode = ShareDialogModel.MODE_ALL;
			// The purchase id is set before the dialog scene loads, together with the all-features
			// mode.
			ShareDialogModel.purchaseId = CharacterHomeModel.getTargetPurchaseId (purchaseScenarioid)[0];
			SceneManager.LoadScene ("ShareDialog", false, LoadSceneMode.Additive);
			// Cleared after the load so the dialog opens only once per request.
			CharacterHomeModel.shareDialogFlg = false;
		}
	}

	private void OnStartButton()
	{
		ChapterSelectModel.charId = CharacterHomeModel.charId;
		ChapterSelectModel.storyId = 1;
		// The first episode opens chapter select in free mode, which hides its slide buttons; the
		// story button opens the same scene with isFree false.
		ChapterSelectModel.isFree = true;
		SceneManager.LoadScene ("ChapterSelect", LoadSceneMode.Single);
	}

	private void OnStoryButton()
	{
		// Without a purchase the share dialog is loaded additively in purchase mode, so this
		// screen stays underneath.
		if (!CharacterHomeModel.isBuyScenario ()) {
			string[] purchaseIds = CharacterHomeModel.getTargetPurchaseId (purchaseScenarioid);

			ShareDialogModel.purchaseId = purchaseIds[0];
			ShareDialogModel.mode = ShareDialogModel.MODE_PURCHASE;
			SceneManager.LoadScene ("ShareDialog", false, LoadSceneMode.Additive);

		} else {
			ChapterSelectModel.charId = CharacterHomeModel.charId;
			ChapterSelectModel.storyId = 1;
			ChapterSelectModel.isFree = false;
			SceneManager.LoadScene ("ChapterSelect", LoadSceneMode.Single);
		}
	}

	/// <summary>
	/// プロフィールウィンドウを表示
	/// </summary>
	private void OnProfileButton()
	{
		view.createProfile ();
		// Reparenting keeps the object's world scale by default, so local scale is reset to 1
		// afterwards to show the profile at its normal size.
		view.profileObj.transform.SetParent (Find ("MainCanvas").transform);
		view.profileObj.transform.localScale = new Vector3 (1, 1, 1);
	}

	private void OnGalleryButton(){
		GalleryModel.charId = CharacterHomeModel.charId;
		SceneManager.LoadScene ("Gallery", LoadSceneMode.Single);
	}

	/// <summary>
	/// キャラクター選択を表示
	/// </summary>
	private void OnBackButton()
	{
		SceneManager.LoadScene ("CharacterSelect", LoadSceneMode.Single);
	}
}
