/*
 * Wires the title screen's three buttons. Start loads Download, account connect sets fromTitle and
 * loads AccountConnect, and notice loads Notice additively over this scene.
 */
using CalbeTia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SceneManager = CalbeTia.SceneManager;

/// <summary>
/// タイトル画面
/// </summary>
public class TitleController : ControllerBase<NullModel, TitleView>
{
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		//  イベントハンドラを登録
		Find("StartButton").GetComponent<Button>().onClick.AddListener(OnStartButtonClick);
		Find("AccountConnectButton").GetComponent<Button>().onClick.AddListener(OnAccountConnectButtonClick);
		Find("NoticeButton").GetComponent<Button>().onClick.AddListener(OnNoticeButtonClick);
	}

	/// <summary>
	/// 「スタート」ボタン押下
	/// </summary>
	private void OnStartButtonClick()
	{
		SceneManager.LoadScene("Download");
	}

	/// <summary>
	/// 「アカウント連携」ボタン押下 (戻り先はタイトル)
	/// </summary>
	private void OnAccountConnectButtonClick()
	{
		// Set before the load, so the value is already in place when the AccountConnect scene
		// runs.
		AccountConnectModel.fromTitle = true;
		SceneManager.LoadScene("AccountConnect");
	}

	/// <summary>
	/// 「お知らせ」ボタン押下 (お知らせは閉じると自分をアンロードする)
	/// </summary>
	private void OnNoticeButtonClick()
	{
		// Additive, so the title stays loaded under the notice.
		SceneManager.LoadScene("Notice", LoadSceneMode.Additive);
	}
}
