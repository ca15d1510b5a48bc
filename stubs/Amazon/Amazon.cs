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
            UnityWebRequest
        }

        public static HttpClientOption HttpClient { get; set; }
    }

    /// <summary>A region the code names; the stand-in serves every region on this machine.</summary>
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint APNortheast1 = new RegionEndpoint();

        RegionEndpoint() { }
    }
}
