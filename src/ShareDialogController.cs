/*
 * Handles the share and purchase dialog's buttons. Initialize wires the purchase and close
 * buttons. A purchase asks PurchaseManager to buy ShareDialogModel.purchaseId and reports the
 * outcome in a one-button message dialog. On success it adds the bought product to the global user
 * data. Closing unloads the ShareDialog scene.
 */
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.Social;
using CalbeTia.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using SceneManager = CalbeTia.SceneManager;

/// <summary>
/// シェア/購入ダイアログ（"ShareDialog" シーンを加算ロードして表示する）
/// 購入モード（と全モード）では purchaseId の購入ボタンを出す
/// </summary>
public class ShareDialogController : ControllerBase<ShareDialogModel, ShareDialogView>
{
	/// <summary>
	/// 購入失敗のテキストID
	/// </summary>
	public const string ID_PURCHASE_FAILED = "0020-0002";
	/// <summary>
	/// 購入完了のテキストID
	/// </summary>
	public const string ID_PURCHASE_COMPLETE = "0020-0003";

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		Find("PurchaseButton").GetComponent<Button>().onClick.AddListener(OnPurchaseButton);
		Find("CloseButton").GetComponent<Button>().onClick.AddListener(OnCloseButton);
	}

	/// <summary>
	/// 購入ボタン: 購入を開始し、開始できなければ失敗を表示する
	/// </summary>
	private void OnPurchaseButton()
	{
		// A false return means the purchase never started, so the failure message shows here. On
		// true, the outcome is left to OnPurchaseSuccess or OnPurchaseFailure.
		if (!PurchaseManager.Instance.doPurchase(ShareDialogModel.purchaseId, OnPurchaseSuccess, OnPurchaseFailure))
		{
			ShowDialog(ID_PURCHASE_FAILED);
		}
	}

	/// <summary>
	/// 購入成功: グッズを追加して保存する
	/// </summary>
	private void OnPurchaseSuccess(Product p)
	{
		Debug.Log("completeEvent::" + p.definition.id);
		// Adds the product id as goods and saves the global data before the completion message
		// shows.
		UserData.@global.AddGoods(p.definition.id);
		UserDataManager.SaveGlobal(UserData.@global);
		ShowDialog(ID_PURCHASE_COMPLETE);
	}

	private void OnPurchaseFailure(Product p, PurchaseFailureReason reason)
	{
		Debug.Log("FailedReason::" + reason);
		ShowDialog(ID_PURCHASE_FAILED);
	}

	/// <summary>
	/// 閉じるボタン: このシーンをアンロードする
	/// </summary>
	private void OnCloseButton()
	{
		SceneManager.UnloadScene("ShareDialog", false);
	}

	/// <summary>
	/// ダイアログ表示
	/// </summary>
	/// <param name="messageId">メッセージID</param>
	private void ShowDialog(string messageId)
	{
		// Each message gets a new Dialog; its only button closes that same instance through the
		// captured variable.
		Dialog dialog = new Dialog();
		dialog.Show(
			Localization.GetText(messageId, UserData.global.mainLanguage),
			string.Empty,
			new DialogButton(
				Localization.GetText("0000-0008", UserData.global.mainLanguage),
				() =>
				{
					dialog.Close();
				}
			)
		);
	}
}
