// Stand-in for Amazon.CognitoIdentity (the service is not on this machine): CognitoAWSCredentials
// with its logins per provider. The identity it stands for is the first login's provider and the
// user of its token (tokens made by the sign-in stand-ins are "<user>.<nonce>"). No network.
using System.Collections.Generic;
using System.Linq;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials
    {
        readonly Dictionary<string, string> logins = new Dictionary<string, string>();

        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
        }

        public string[] CurrentLoginProviders
        {
            get { return logins.Keys.ToArray(); }
        }

        public bool ContainsProvider(string providerName)
        {
            return logins.ContainsKey(providerName);
        }

        public void AddLogin(string providerName, string token)
        {
            logins[providerName] = token;
        }

        public void RemoveLogin(string providerName)
        {
            logins.Remove(providerName);
        }

        /// <summary>Forgets the identity: every login goes.</summary>
        public void Clear()
        {
            logins.Clear();
        }

        /// <summary>"provider/user" of the first login, or null without a login.</summary>
        internal string IdentityKey
        {
            get
            {
                if (logins.Count == 0)
                {
                    return null;
                }
                var login = logins.First();
                return login.Key + "/" + StandIn.SignInAnswers.UserOf(login.Value);
            }
        }
    }
}
