/*
 * Drives the account-linking screen, where the player links a Facebook or Twitter login to
 * Cognito, or unlinks it. A successful SNS login sets the static Cognito callbacks, starts Cognito
 * authentication and shows a loading overlay. The callbacks then clear the overlay and show a
 * dialog. Where the screen was opened from sets the outcome: from the title, stored progress is
 * loaded from Cognito; otherwise local progress is saved to it. The chosen provider is kept in
 * UserData.global and saved at once so the view status matches it.
 */
using CalbeTia;
using CalbeTia.NovelEngine.Data;
using CalbeTia.Object;
using CalbeTia.Social;
using CalbeTia.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SceneManager = CalbeTia.SceneManager;

public class AccountConnectController : ControllerBase<AccountConnectModel, AccountConnectView>
{
	/// <summary>
	/// Overlay shown while Cognito authentication runs; OnSyncSuccess, OnCollaboSuccess and
	/// OnSyncFailure hide it again.
	/// </summary>
	private GameObject loadingBackground;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		// Found and hidden here so the screen opens without the overlay; the login callbacks rely
		// on this reference being set.
		loadingBackground = Find("LoadingBackground");
		loadingBackground.SetActive(false);


		//  SNSアカウント 初期化処理	-----
		SingletonMonoBehaviour<TwitterManager>.Instance.Initialize();
		SingletonObject<FacebookManager>.Instance.Initialize();
		SingletonObject<CognitoManager>.Instance.Initialize();


		//  イベントハンドラを登録
		Find("FacebookConnect").GetComponent<Button>().onClick.AddListener(OnFBConnect);
		Find("TwitterConnect").GetComponent<Button>().onClick.AddListener(OnTwitterConnect);
		Find("DisconnectButton").GetComponent<Button>().onClick.AddListener(OnDisconnect);
		Find("BackButton").GetComponent<Button>().onClick.AddListener(OnClickBackButton);
	}

	/// <summary>
	/// Facebook接続
	/// </summary>
	private void OnFBConnect()
	{
		Debug.Log("FBConnect");

		// Cancel and error arrive through OnFBCancel and OnFBError; this callback only acts on a
		// true result, so a false one leaves the state unchanged.
		SingletonObject<FacebookManager>.Instance.login(OnFBCancel, OnFBError,
			(result) =>
			{
				if(result)
				{
					// The static Cognito callbacks must be assigned before AuthenticateCognito
					// below, or the sync result would run whatever handlers an earlier attempt
					// left behind.
					if(AccountConnectModel.fromTitle)
					{
						CognitoManager.SynchronizeFunc = () =>
						{
							OnSyncSuccess();
						};
					}
					else
					{
						CognitoManager.SynchronizeFunc = () =>
						{
							OnCollaboSuccess();
						};
					}

					// On failure the error dialog is shown first, then OnDisconnect logs out of
					// both services and sets the provider back to None.
					CognitoManager.SyncFailureFunc = () =>
					{
						OnSyncFailure();
						OnDisconnect();
					};

					SingletonObject<FacebookManager>.Instance.AuthenticateCognito();

					loadingBackground.SetActive(true);

					UserData.global.identityProvider = CalbeTia.NovelEngine.Data.IdentityProviders.Facebook;
					CalbeTia.NovelEngine.UserDataManager.SaveGlobal(UserData.global);

					view.ChangeStatus(UserData.global.identityProvider);

					// When not opened from the title, current local progress is pushed to Cognito
					// right away; from the title, progress is loaded instead in OnSyncSuccess.
					if(!AccountConnectModel.fromTitle){
						CalbeTia.NovelEngine.UserDataManager.SaveCognito();
					}
				}
			});
	}

	/// <summary>
	/// Twitter接続
	/// </summary>
	private void OnTwitterConnect()
	{
		Debug.Log("TwitterConnect");

		SingletonMonoBehaviour<TwitterManager>.Instance.login(
			(result) =>
			{
				if(result)
				{
					if(AccountConnectModel.fromTitle)
					{
						CognitoManager.SynchronizeFunc = () =>
						{
							OnSyncSuccess();
						};
					}
					else
					{
						CognitoManager.SynchronizeFunc = () =>
						{
							OnCollaboSuccess();
						};
					}

					CognitoManager.SyncFailureFunc = () =>
					{
						OnSyncFailure();
						OnDisconnect();
					};

					SingletonMonoBehaviour<TwitterManager>.Instance.AuthenticateCognito();

					loadingBackground.SetActive(true);

					UserData.global.identityProvider = CalbeTia.NovelEngine.Data.IdentityProviders.Twitter;
					CalbeTia.NovelEngine.UserDataManager.SaveGlobal(UserData.global);

					view.ChangeStatus(UserData.global.identityProvider);

					if(!AccountConnectModel.fromTitle){
						CalbeTia.NovelEngine.UserDataManager.SaveCognito();
					}
				}
				else
				{
					// Twitter reports every failure through a false result, so the auth-failed
					// dialog and status reset happen here rather than in separate handlers.
					ShowDialog(AccountConnect.ID_AUTH_FAILED);
					view.ChangeStatus(IdentityProviders.None);
				}
			});
	}

	/// <summary>
	/// アカウント切断
	/// </summary>
	private void OnDisconnect()
	{
		//	SNSがリンクされていたら切断処理
		if(UserData.global.identityProvider == IdentityProviders.Facebook)
		{
			Debug.Log("facebook logOut");
			//	FB切断処理
			SingletonObject<FacebookManager>.Instance.logOut();
		}
		else if(UserData.global.identityProvider == IdentityProviders.Twitter)
		{
			Debug.Log("twitter logOut");
			//	Twitter切断処理
			SingletonMonoBehaviour<TwitterManager>.Instance.logOut();
		}
		else
		{
			Debug.Log("No Account LogOut");
		}

		// Runs for every provider case, including None, after the provider value has been read, so
		// the SNS-specific logout above is chosen before the value is reset.
		SingletonObject<CognitoManager>.Instance.logOut();

		UserData.global.identityProvider = CalbeTia.NovelEngine.Data.IdentityProviders.None;
		CalbeTia.NovelEngine.UserDataManager.SaveGlobal(UserData.global);

		view.ChangeStatus(UserData.global.identityProvider);
	}

	/// <summary>
	/// 「戻る」ボタン押下
	/// </summary>
	private void OnClickBackButton()
	{
		if(AccountConnectModel.fromTitle)
		{
			// Cleared before leaving so a later visit from Home is not treated as coming from the
			// title.
			AccountConnectModel.fromTitle = false;
			SceneManager.LoadScene("Title", LoadSceneMode.Single);
		}
		else
		{
			SceneManager.LoadScene("Home", LoadSceneMode.Single);
		}
	}

	/// <summary>
	/// FaceBookキャンセル
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnFBCancel(object sender, SocialEventArgs e)
	{
		Debug.Log("call Cancel");

		view.ChangeStatus(IdentityProviders.None);
	}


	/// <summary>
	/// Facebookエラー
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnFBError(object sender, SocialEventArgs e)
	{
		Debug.Log("call Error");
		ShowDialog(AccountConnect.ID_AUTH_FAILED);

		view.ChangeStatus(IdentityProviders.None);
	}

	/// <summary>
	/// 他アプリ連携 成功
	/// </summary>
	private void OnCollaboSuccess()
	{
		ShowDialog(AccountConnect.ID_COLLABO_SUCCESS);

		loadingBackground.SetActive(false);
	}

	/// <summary>
	/// 同期成功
	/// </summary>
	private void OnSyncSuccess()
	{
		// LoadCognito returns whether valid progress was found; true gives the transfer-complete
		// message and false gives the no-data message.
		var isExistValidProgress = CalbeTia.NovelEngine.UserDataManager.LoadCognito();

		string message = string.Empty;
		if(isExistValidProgress)
		{
			message = AccountConnect.ID_DATAOVER_COMPLETE;
		}
		else
		{
			message = AccountConnect.ID_NODATA;
		}
		ShowDialog(message);

		loadingBackground.SetActive(false);
	}

	/// <summary>
	/// 同期失敗
	/// </summary>
	private void OnSyncFailure()
	{
		ShowDialog(AccountConnect.ID_SYNC_FAILED);

		loadingBackground.SetActive(false);
	}

	/// <summary>
	/// ダイアログ表示
	/// </summary>
	/// <param name="messageId">メッセージID</param>
	private void ShowDialog(string messageId)
	{
		Dialog dialog = new Dialog();
		// Shows the localized message in the user's main language with a single button that closes
		// the dialog; the lambda captures the local dialog so it can close its own instance.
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
