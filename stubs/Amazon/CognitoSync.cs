// Stand-in for Amazon.CognitoSync and Amazon.CognitoSync.SyncManager (the service is not on this
// machine): AmazonCognitoSyncConfig, CognitoSyncManager.OpenOrCreateDataset and Dataset with
// Put / Get / SynchronizeAsync. A sync runs on a later frame (through UnityInitializer's
// component): it writes the records put since the last sync to the identity's copy on this
// machine (StandIn.CognitoSync's file), reads the whole copy back, and raises OnSyncSuccess; it
// raises OnSyncFailure when the credentials hold no login or StandIn.CognitoSync.Fails is set.
using System;
using System.Collections.Generic;
using Amazon.CognitoIdentity;

namespace Amazon.CognitoSync
{
    public class AmazonCognitoSyncConfig
    {
        public RegionEndpoint RegionEndpoint { get; set; }
    }
}

namespace Amazon.CognitoSync.SyncManager
{
    public class CognitoSyncManager
    {
        readonly CognitoAWSCredentials credentials;

        public CognitoSyncManager(CognitoAWSCredentials cognitoCredentials, AmazonCognitoSyncConfig config)
        {
            credentials = cognitoCredentials;
        }

        public Dataset OpenOrCreateDataset(string datasetName)
        {
            return new Dataset(datasetName, credentials);
        }
    }

    public class DatasetMetadata
    {
        public string DatasetName { get; private set; }

        internal DatasetMetadata(string datasetName)
        {
            DatasetName = datasetName;
        }
    }

    public class SyncSuccessEventArgs : EventArgs
    {
    }

    public class SyncFailureEventArgs : EventArgs
    {
        public Exception Exception { get; private set; }

        internal SyncFailureEventArgs(Exception exception)
        {
            Exception = exception;
        }
    }

    public class Dataset
    {
        readonly CognitoAWSCredentials credentials;
        readonly Dictionary<string, string> records = new Dictionary<string, string>();
        readonly Dictionary<string, string> modified = new Dictionary<string, string>();

        public event EventHandler<SyncSuccessEventArgs> OnSyncSuccess;
        public event EventHandler<SyncFailureEventArgs> OnSyncFailure;

        public DatasetMetadata Metadata { get; private set; }

        internal Dataset(string datasetName, CognitoAWSCredentials credentials)
        {
            this.credentials = credentials;
            Metadata = new DatasetMetadata(datasetName);
        }

        /// <summary>Keeps the record here; the next sync sends it.</summary>
        public void Put(string key, string value)
        {
            records[key] = value;
            modified[key] = value;
        }

        /// <summary>The record's value, or null.</summary>
        public string Get(string key)
        {
            string value;
            return records.TryGetValue(key, out value) ? value : null;
        }

        public void SynchronizeAsync()
        {
            StandIn.CognitoSync.Enqueue(Synchronize);
        }

        void Synchronize()
        {
            var identity = credentials.IdentityKey;
            if (identity == null || StandIn.CognitoSync.Fails)
            {
                var reason = identity == null ? "no login is set on the credentials" : "sync set to fail (stand-in setting)";
                if (OnSyncFailure != null)
                {
                    OnSyncFailure(this, new SyncFailureEventArgs(new InvalidOperationException("Cognito sync failed: " + reason)));
                }
                return;
            }

            var copy = StandIn.CognitoSync.Read(identity, Metadata.DatasetName);
            foreach (var record in modified)
            {
                copy[record.Key] = record.Value;
            }
            StandIn.CognitoSync.Write(identity, Metadata.DatasetName, copy);

            records.Clear();
            foreach (var record in copy)
            {
                records[record.Key] = record.Value;
            }
            modified.Clear();

            if (OnSyncSuccess != null)
            {
                OnSyncSuccess(this, new SyncSuccessEventArgs());
            }
        }
    }
}
