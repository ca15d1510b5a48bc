// Stand-in for the AWS SDK for Unity's core (namespace Amazon; the service is not on this machine):
// UnityInitializer (its component runs the SDK's queued callbacks, here the dataset syncs, on the
// main thread each frame), AWSConfigs.HttpClient and RegionEndpoint.APNortheast1. No network.
using UnityEngine;

namespace Amazon
{
    public class UnityInitializer : MonoBehaviour
    {
        /// <summary>Adds the SDK's component to the object and keeps the object across scene loads.</summary>
        public static void AttachToGameObject(GameObject gameObject)
        {
            gameObject.AddComponent<UnityInitializer>();
        }

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        void Update()
        {
            StandIn.CognitoSync.RunPending();
        }
    }

    public static class AWSConfigs
    {
        public enum HttpClientOption
        {
            UnityWWW,
            UnityWebRequest
        }

        public static HttpClientOption HttpClient { get; set; }
    }

    public class RegionEndpoint
    {
        public static readonly RegionEndpoint APNortheast1 = new RegionEndpoint("ap-northeast-1", "Asia Pacific (Tokyo)");

        public string SystemName { get; private set; }
        public string DisplayName { get; private set; }

        RegionEndpoint(string systemName, string displayName)
        {
            SystemName = systemName;
            DisplayName = displayName;
        }

        public override string ToString()
        {
            return SystemName;
        }
    }
}
