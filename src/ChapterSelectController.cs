/*
 * Controls the chapter select screen: the back button, the left/right slide buttons, and purchase
 * result handlers. Free mode, set by the character home screen, hides the slide buttons. A
 * scene-unload handler turns swiping back on when the share dialog scene closes over this screen.
 */
using CalbeTia;
using CalbeTia.Input;
using CalbeTia.NovelEngine.Data;
using CalbeTia.UI;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

public class ChapterSelectController : ControllerBase<ChapterSelectModel, ChapterSelectView>
{
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		//  戻るボタンにイベント付加
		Find("BackButton").GetComponent<Button>().onClick.AddListener(OnBackButtonClick);

		GameObject left = Find("leftButton");
		GameObject right = Find("rightButton");

		// The event is static, so the handler is removed only when the ChapterSelect scene itself
		// unloads.
		SceneManager.sceneUnloaded += OnUnloadScene;

		// Free mode hides both slide buttons and adds no click listeners to them.
		if(ChapterSelectModel.isFree){
			left.SetActive(false);
			right.SetActive(false);
		}
		else{
			left.SetActive(true);
			right.SetActive(true);

			//	左右ボタンにイベント付加
			Find("leftButton").GetComponent<Button>().onClick.AddListener(OnLeftButtonClick);
			Find("rightButton").GetComponent<Button>().onClick.AddListener(OnRightButtonClick);
		}
	}

	private void OnBackButtonClick()
	{
		// The saved scroll position is cleared so the next visit starts from the beginning.
		ChapterSelectView.keepX = 0;
		CharacterHomeModel.charId = ChapterSelectModel.charId;
		CalbeTia.SceneManager.LoadScene ("CharacterHome", LoadSceneMode.Single);
	}

	private void OnLeftButtonClick()
	{
		// The left button slides the content right and the right button slides it left, moving the
		// view toward the earlier or later chapter.
		view.moveObject (SlideDirection.Right);
	}

	private void OnRightButtonClick()
	{
		view.moveObject (SlideDirection.Left);
	}

	/// <summary>
	/// The product id is stored as owned goods and global data is saved at once.
	/// </summary>
	public void OnPurchaseSuccess(Product p)
	{
		Debug.Log("completeEvent::"+p.definition.id);
		UserData.@global.AddGoods(p.definition.id);
		CalbeTia.NovelEngine.UserDataManager.SaveGlobal(UserData.@global);
	}

	public void OnPurchaseFailure(Product p, PurchaseFailureReason reason)
	{
		Debug.Log ("FailedReason::" + reason);
	}

	private void OnUnloadScene(Scene scene){
		// Additive share dialog closing gives swipe control back to the chapter view.
		if (scene.name == "ShareDialog") {
			view.isSwipe = true;
		} else if (scene.name == "ChapterSelect") {
			//  シーン破棄時のイベントを解除
			SceneManager.sceneUnloaded -= OnUnloadScene;
		}
	}
}
