/*
 * Keeps save data in an Amazon Cognito Sync dataset tied to a Cognito identity, which can be
 * linked to a Facebook, Twitter or Google login. Initialize must run first, because it creates the
 * credentials, sync manager and dataset that the other methods use. Writes and newly added logins
 * start an asynchronous sync. Its outcome runs the static SynchronizeFunc or SyncFailureFunc once,
 * and then both are cleared.
 */
using System;
using UnityEngine;
using Amazon.CognitoSync.SyncManager;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync;
using CalbeTia;

using Facebook.Unity;
using CalbeTia.Object;

namespace CalbeTia.Social
{
    public class CognitoManager : SingletonObject<CognitoManager>
    {

        public const string SAVEDATA_KEY = "UserSaveData";
        public const string PROVIDER_FACEBOOK = "graph.facebook.com";
        public const string PROVIDER_TWITTER = "api.twitter.com";
        public const string PROVIDER_GOOGLE = "accounts.google.com";

        public const int COGNITO_FACEBOOK = 1;
        public const int COGNITO_TWITTER = 2;
        public const int COGNITO_GOOGLE = 3;

        /// <summary>
        /// One-shot callbacks: set them before starting a sync; either sync outcome clears both, so
        /// a stale callback never runs for a later sync.
        /// </summary>
        public static Action SynchronizeFunc;
        public static Action SyncFailureFunc;

        /// <summary>
        /// Host object for the AWS Unity initializer; a non-null value means Initialize has already
        /// run.
        /// </summary>
        protected GameObject gameObject = null;

        protected Amazon.CognitoIdentity.CognitoAWSCredentials credentials = null;
        protected Amazon.CognitoSync.SyncManager.CognitoSyncManager manager = null;
        protected Amazon.CognitoSync.SyncManager.Dataset dataset = null;
        protected readonly string identity_pool_id = "ap-northeast-1:YOUR_IDENTITY_POOL_ID";

        public void Initialize()
        {

            // The guard reads the singleton instance, so every call after the first returns early.
            if (SingletonObject<CognitoManager>.Instance.gameObject != null)
            {
                Debug.Log("already Initialized Cognito");
                return;
            }
            Debug.Log("@@@ CognitoManager::Initialize 001");
            SingletonObject<CognitoManager>.Instance.gameObject = new GameObject("CognitoManager");
            Amazon.UnityInitializer.AttachToGameObject(SingletonObject<CognitoManager>.Instance.gameObject);
            Amazon.AWSConfigs.HttpClient = Amazon.AWSConfigs.HttpClientOption.UnityWebRequest;
            Debug.Log("@@@ CognitoManager::Initialize 002");
            // Credentials and sync both use the ap-northeast-1 region, which matches the prefix of
            // the identity pool id.
            credentials = new Amazon.CognitoIdentity.CognitoAWSCredentials(identity_pool_id, Amazon.RegionEndpoint.APNortheast1);
            Debug.Log("@@@ CognitoManager::Initialize 003");
            AmazonCognitoSyncConfig syncConfig = new AmazonCognitoSyncConfig
            {
                RegionEndpoint = Amazon.RegionEndpoint.APNortheast1
            };
            Debug.Log("@@@ CognitoManager::Initialize 004");
            manager = new CognitoSyncManager(credentials, syncConfig);
            Debug.Log("@@@ CognitoManager::Initialize 005");
            dataset = manager.OpenOrCreateDataset("Otome001SaveData");
            Debug.Log("@@@ CognitoManager::Initialize 999");
            dataset.OnSyncSuccess += Dataset_OnSyncSuccess;
            dataset.OnSyncFailure += Dataset_OnSyncFailure;
        }

        private void Dataset_OnSyncFailure(object sender, Amazon.CognitoSync.SyncManager.SyncFailureEventArgs e)
        {
            Dataset d = sender as Dataset;
            if (d.Metadata != null)
            {
                UnityEngine.Debug.Log("Sync Failed for dataset: " + d.Metadata.DatasetName);
            }
            else
            {
                UnityEngine.Debug.Log("Sync Failed.");
            }
            Debug.LogException(e.Exception);

            if (SyncFailureFunc != null)
            {
                SyncFailureFunc();
            }
            SyncFailureFunc = null;
            SynchronizeFunc = null;
        }

        private void Dataset_OnSyncSuccess(object sender, Amazon.CognitoSync.SyncManager.SyncSuccessEventArgs e)
        {
            if (SynchronizeFunc != null)
            {
                SynchronizeFunc();
            }

            SynchronizeFunc = null;
            SyncFailureFunc = null;
        }

        /// <summary>
        /// Put stores the value in the local dataset and SynchronizeAsync pushes it; success or
        /// failure comes back through the dataset handlers and the static callbacks.
        /// </summary>
        public void putData(string key, string value)
        {
            dataset.Put(key, value);
            dataset.SynchronizeAsync();
        }

        /// <summary>
        /// Returns null unless a provider login is linked, even when the local dataset holds the
        /// key.
        /// </summary>
        public string getData(string key)
        {
            if (!SingletonObject<CognitoManager>.Instance.isCooperation())
            {
                return null;
            }

            return dataset.Get(key);
        }

        public bool isCooperation()
        {
            if (credentials == null)
            {
                return false;
            }

            // The identity counts as linked when any one of the three provider logins is present
            // on the credentials.
            if (credentials.ContainsProvider(PROVIDER_FACEBOOK) || credentials.ContainsProvider(PROVIDER_TWITTER) || credentials.ContainsProvider(PROVIDER_GOOGLE))
            {
                return true;
            }

            return false;
        }
        public void AddFacebookToken(AccessToken token)
        {
            // Only one provider can be linked: if any login is already present, the new token is
            // ignored and no sync starts.
            if (isCooperation())
            {
                return;
            }

            credentials.AddLogin(PROVIDER_FACEBOOK, token.TokenString);
            dataset.SynchronizeAsync();
        }
        public void AddTwitterToken(string tokenKey, string secretToken)
        {
            if (isCooperation())
            {
                return;
            }

            // The Twitter login value is the token key and secret joined by a semicolon.
            string tokenValue = tokenKey + ";" + secretToken;
            Debug.Log("tokenValue::(hidden)");
            credentials.AddLogin(PROVIDER_TWITTER, tokenValue);
            dataset.SynchronizeAsync();
        }
        public void AddGoogleToken(string token)
        {
            if (isCooperation())
            {
                return;
            }

            credentials.AddLogin(PROVIDER_GOOGLE, token);
            dataset.SynchronizeAsync();
        }
        public void logOut()
        {
            // Removes only the first provider found, in the order Facebook, Twitter, Google;
            // reaching the else branch means Google is the linked one, since isCooperation
            // returned true. Clear then drops the cached identity and credentials.
            if (!isCooperation())
            {
                return;
            }

            if (credentials.ContainsProvider(PROVIDER_FACEBOOK))
            {
                credentials.RemoveLogin(PROVIDER_FACEBOOK);
            }
            else if (credentials.ContainsProvider(PROVIDER_TWITTER))
            {
                credentials.RemoveLogin(PROVIDER_TWITTER);
            }
            else
            {
                credentials.RemoveLogin(PROVIDER_GOOGLE);
            }

            credentials.Clear();
        }
    }
}
