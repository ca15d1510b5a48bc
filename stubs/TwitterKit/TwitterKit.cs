// Stand-in for Twitter Kit for Unity (TwitterKit.Unity / TwitterKit.Internal; the service is not on
// this machine): TwitterInit, Twitter.Init / LogIn / LogOut and the session's auth token. A login
// answers at once through the callbacks it is given, as StandIn.TwitterLogin says (default: success
// with a token and secret made on this machine). No network.
using System;
using UnityEngine;

namespace TwitterKit.Unity
{
    /// <summary>The SDK's scene component (the stand-in has nothing to make ready).</summary>
    public class TwitterInit : MonoBehaviour
    {
    }

    public class TwitterAuthToken
    {
        public string token;
        public string secret;

        public TwitterAuthToken(string token, string secret)
        {
            this.token = token;
            this.secret = secret;
        }
    }

    public class TwitterSession
    {
        public TwitterAuthToken authToken;

        public TwitterSession(TwitterAuthToken authToken)
        {
            this.authToken = authToken;
        }
    }

    public class ApiError
    {
        public string message;

        public ApiError(string message)
        {
            this.message = message;
        }
    }

    public static class Twitter
    {
        /// <summary>Nothing to set up: the stand-in needs no keys.</summary>
        public static void Init()
        {
        }

        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            if (StandIn.TwitterLogin.Answer != StandIn.SignInAnswer.Success)
            {
                failureCallback(new ApiError("Login failed (stand-in setting)"));
                return;
            }
            var token = new TwitterAuthToken(StandIn.SignInAnswers.MakeToken(StandIn.TwitterLogin.UserName), Guid.NewGuid().ToString("N"));
            TwitterKit.Internal.SessionStore.Current = new TwitterSession(token);
            successCallback(TwitterKit.Internal.SessionStore.Current);
        }

        public static void LogOut()
        {
            TwitterKit.Internal.SessionStore.Current = null;
        }
    }
}

namespace TwitterKit.Internal
{
    /// <summary>Keeps the signed-in session of the stand-in.</summary>
    public static class SessionStore
    {
        public static TwitterKit.Unity.TwitterSession Current;
    }
}
