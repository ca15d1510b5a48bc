/*
 * Wraps the Facebook SDK in a singleton that holds no state of its own. The calls go Initialize,
 * then login, then AuthenticateCognito, because the last reads whatever access token the SDK holds
 * at that moment.
 */
using CalbeTia.Object;
using System;
using UnityEngine;
using Facebook.Unity;

namespace CalbeTia.Social
{
    /// <summary>
    /// Facebookログインと、そのアクセストークンによるCognito連携
    /// </summary>
    public class FacebookManager : SingletonObject<FacebookManager>
    {
        /// <summary>
        /// SDKの初期化（初期化済みならアプリ起動を通知するだけ）
        /// </summary>
        public void Initialize()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
                return;
            }

            // FB.Init finishes asynchronously, so the callback checks IsInitialized again, since
            // init can finish without succeeding; only success reports app activation.
            FB.Init(() =>
            {
                if (FB.IsInitialized)
                {
                    FB.ActivateApp();
                }
                else
                {
                    Debug.Log("Failed to Initialize the Facebook SDK");
                }
            });
        }

        /// <summary>
        /// ログイン: キャンセルはonCancel、エラーはonError、それ以外はonResult(ログインできたか)に返る
        /// </summary>
        public void login(EventHandler<SocialEventArgs> onCancel, EventHandler<SocialEventArgs> onError, Action<bool> onResult)
        {
            FB.LogInWithReadPermissions(new string[] { "public_profile" }, (ILoginResult result) =>
            {
                // Cancel is checked before error, and each branch returns, so one attempt fires
                // exactly one of the three callbacks.
                if (result.Cancelled)
                {
                    onCancel(this, new SocialEventArgs());
                    return;
                }
                if (!string.IsNullOrEmpty(result.Error))
                {
                    onError(this, new SocialEventArgs());
                    return;
                }
                // Neither cancelled nor failed, yet the result reports FB.IsLoggedIn instead of
                // assuming true.
                onResult(FB.IsLoggedIn);
            });
        }

        /// <summary>
        /// ログイン中のアクセストークンでCognitoに連携する
        /// </summary>
        public void AuthenticateCognito()
        {
            // The token is read at call time, so this belongs after onResult(true).
            SingletonObject<CognitoManager>.Instance.AddFacebookToken(AccessToken.CurrentAccessToken);
        }

        public void logOut()
        {
            FB.LogOut();
        }
    }
}
