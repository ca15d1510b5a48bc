// Stand-in for the Facebook SDK for Unity (Facebook.Unity; the service is not on this machine):
// FB.Init / IsInitialized / ActivateApp / LogInWithReadPermissions / LogOut / IsLoggedIn, the login
// result and AccessToken. A login answers at once through the callback it is given, as
// StandIn.FacebookLogin says (default: success with a token made on this machine). No network.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        internal AccessToken(string tokenString)
        {
            TokenString = tokenString;
        }
    }

    internal class LoginResult : ILoginResult
    {
        public string Error { get; internal set; }
        public bool Cancelled { get; internal set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            onInitComplete();
        }

        /// <summary>The app event goes nowhere: no network.</summary>
        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var result = new LoginResult();
            switch (StandIn.FacebookLogin.Answer)
            {
                case StandIn.SignInAnswer.Cancel:
                    result.Cancelled = true;
                    break;
                case StandIn.SignInAnswer.Error:
                    result.Error = "Login failed (stand-in setting)";
                    break;
                default:
                    AccessToken.CurrentAccessToken = new AccessToken(StandIn.SignInAnswers.MakeToken(StandIn.FacebookLogin.UserId));
                    break;
            }
            callback(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }
    }
}
