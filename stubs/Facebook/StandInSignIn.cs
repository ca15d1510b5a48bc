// Stand-in settings of the sign-in services (Facebook.Unity and TwitterKit stand-ins): how the next
// login answers and which user it signs in, set by a test or from the environment at start
// (STANDIN_FACEBOOK_LOGIN / STANDIN_TWITTER_LOGIN = success|cancel|error, STANDIN_FACEBOOK_USER,
// STANDIN_TWITTER_USER). Tokens are made on this machine as "<user>.<nonce>".
using System;

namespace StandIn
{
    public enum SignInAnswer
    {
        Success,
        Cancel,
        Error
    }

    public static class SignInAnswers
    {
        internal static SignInAnswer Parse(string name)
        {
            switch ((Environment.GetEnvironmentVariable(name) ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "cancel":
                    return SignInAnswer.Cancel;
                case "error":
                    return SignInAnswer.Error;
                default:
                    return SignInAnswer.Success;
            }
        }

        internal static string Env(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        /// <summary>A token for the user, made here: "&lt;user&gt;.&lt;nonce&gt;".</summary>
        internal static string MakeToken(string userId)
        {
            return userId + "." + Guid.NewGuid().ToString("N");
        }

        /// <summary>The user a token made by MakeToken belongs to (the part before the last '.').</summary>
        internal static string UserOf(string token)
        {
            return token.Substring(0, token.LastIndexOf('.'));
        }
    }

    public static class FacebookLogin
    {
        public static SignInAnswer Answer = SignInAnswers.Parse("STANDIN_FACEBOOK_LOGIN");
        public static string UserId = SignInAnswers.Env("STANDIN_FACEBOOK_USER", "fb-player");

        public static void Reset()
        {
            Answer = SignInAnswer.Success;
            UserId = "fb-player";
            Facebook.Unity.AccessToken.CurrentAccessToken = null;
        }
    }

    public static class TwitterLogin
    {
        public static SignInAnswer Answer = SignInAnswers.Parse("STANDIN_TWITTER_LOGIN");
        public static string UserName = SignInAnswers.Env("STANDIN_TWITTER_USER", "tw-player");

        public static void Reset()
        {
            Answer = SignInAnswer.Success;
            UserName = "tw-player";
            TwitterKit.Internal.SessionStore.Current = null;
        }
    }
}
