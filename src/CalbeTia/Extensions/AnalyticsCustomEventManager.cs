// Stand-in of the analytics service (the service is not on this machine): custom events are only logged.
using CalbeTia.Object;
using UnityEngine;

namespace CalbeTia.Extensions
{
    /// <summary>
    /// Stand-in of the analytics service (not on this machine): custom events are only logged.
    /// </summary>
    public class AnalyticsCustomEventManager : SingletonObject<AnalyticsCustomEventManager>
    {
        /// <summary>
        /// シナリオの進行状況を送信する
        /// </summary>
        public void SendScenarioStatus(int charId, int storyId, int scenarioId)
        {
            Debug.Log(string.Format("Analytics : scenario_status charId={0} storyId={1} scenarioId={2}", charId, storyId, scenarioId));
        }
    }
}
