// Stand-in for Twitter Kit for Unity (TwitterKit.Unity / TwitterKit.Internal; the service is not on
// this machine): TwitterInit, Twitter.Init / LogIn / LogOut / Session and the session's auth token.
// A login answers at once through the callbacks it is given, as StandIn.TwitterLogin says
// (default: success with a token and secret made on this machine). No network.
using System;
using UnityEngine;

namespace TwitterKit.Unity
{
    /// <summary>The SDK's scene component; it makes Twitter ready when it wakes.</summary>
    public class TwitterInit : MonoBehaviour
    {
        void Awake()
        {
            Twitter.Init();
        }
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
        public long id;
        public string userName;
        public TwitterAuthToken authToken;

        public TwitterSession(long id, string userName, TwitterAuthToken authToken)
        {
            this.id = id;
            this.userName = userName;
            this.authToken = authToken;
        }
    }

    public class ApiError
    {
        public int code;
        public string message;

        public ApiError(int code, string message)
        {
            this.code = code;
            this.message = message;
        }
    }

    public static class Twitter
    {
        static bool initialized;

        /// <summary>The signed-in session, or null.</summary>
        public static TwitterSession Session
        {
            get { return TwitterKit.Internal.SessionStore.Current; }
        }

        public static void Init()
        {
            initialized = true;
        }

        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            if (!initialized)
            {
                failureCallback(new ApiError(-1, "Twitter is not initialized; call Twitter.Init()"));
                return;
            }
            if (StandIn.TwitterLogin.Answer != StandIn.SignInAnswer.Success)
            {
                failureCallback(new ApiError(StandIn.TwitterLogin.Answer == StandIn.SignInAnswer.Cancel ? 1 : 2, "Login failed (stand-in setting)"));
                return;
            }
            var user = StandIn.TwitterLogin.UserName;
            var token = new TwitterAuthToken(StandIn.SignInAnswers.MakeToken(user), Guid.NewGuid().ToString("N"));
            TwitterKit.Internal.SessionStore.Current = new TwitterSession(Math.Abs((long)user.GetHashCode()), user, token);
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
