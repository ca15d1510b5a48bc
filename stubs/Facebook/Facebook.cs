// Stand-in for the Facebook SDK for Unity (Facebook.Unity; the service is not on this machine):
// FB.Init / IsInitialized / ActivateApp / LogInWithReadPermissions / LogOut / IsLoggedIn, the login
// result and AccessToken. A login answers at once through the callback it is given, as
// StandIn.FacebookLogin says (default: success with a token made on this machine). No network.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
        public string UserId { get; private set; }

        internal AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            ExpirationTime = expirationTime;
            Permissions = permissions;
        }
    }

    internal class LoginResult : ILoginResult
    {
        public string Error { get; internal set; }
        public bool Cancelled { get; internal set; }
        public string RawResult { get; internal set; }
        public AccessToken AccessToken { get; internal set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Facebook object is not yet loaded.  Did you call FB.Init()?");
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Facebook object is not yet loaded.  Did you call FB.Init()?");
            }
            var result = new LoginResult();
            switch (StandIn.FacebookLogin.Answer)
            {
                case StandIn.SignInAnswer.Cancel:
                    result.Cancelled = true;
                    result.RawResult = "{\"cancelled\":true}";
                    break;
                case StandIn.SignInAnswer.Error:
                    result.Error = "Login failed (stand-in setting)";
                    result.RawResult = "{\"error\":\"" + result.Error + "\"}";
                    break;
                default:
                    var user = StandIn.FacebookLogin.UserId;
                    AccessToken.CurrentAccessToken = new AccessToken(StandIn.SignInAnswers.MakeToken(user), user, DateTime.UtcNow.AddDays(60), (permissions ?? Enumerable.Empty<string>()).ToArray());
                    result.AccessToken = AccessToken.CurrentAccessToken;
                    result.RawResult = "{\"user_id\":\"" + user + "\"}";
                    break;
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }
    }
}
