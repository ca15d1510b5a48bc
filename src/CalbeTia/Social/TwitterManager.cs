/*
 * Wraps Twitter Kit login in a MonoBehaviour singleton. login stores the returned session,
 * AuthenticateCognito passes that session's token and secret to the Cognito singleton, and logOut
 * drops the session.
 */
using CalbeTia.Object;
using System;
using UnityEngine;
using TwitterKit.Unity;

namespace CalbeTia.Social
{
    /// <summary>
    /// Twitterログインと、そのセッションのトークンによるCognito連携
    /// </summary>
    public class TwitterManager : SingletonMonoBehaviour<TwitterManager>
    {
        /// <summary>
        /// Set only by a successful login and cleared by logOut; AuthenticateCognito reads it, so
        /// call that only after onResult(true).
        /// </summary>
        private TwitterSession session;

        public void Initialize()
        {
            Twitter.Init();
        }

        /// <summary>
        /// ログイン: onResult(ログインできたか)に返る
        /// </summary>
        public void login(Action<bool> onResult)
        {
            Twitter.LogIn(
                (TwitterSession result) =>
                {
                    session = result;
                    onResult(true);
                },
                (ApiError error) =>
                {
                    Debug.Log("Twitter login failed::" + error.message);
                    onResult(false);
                });
        }

        /// <summary>
        /// ログイン中のセッションのトークンとシークレットでCognitoに連携する
        /// </summary>
        public void AuthenticateCognito()
        {
            SingletonObject<CognitoManager>.Instance.AddTwitterToken(session.authToken.token, session.authToken.secret);
        }

        public void logOut()
        {
            Twitter.LogOut();
            session = null;
        }
    }
}
