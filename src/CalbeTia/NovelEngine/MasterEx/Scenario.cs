using System.Collections.Generic;
using CalbeTia.Object;
using UnityEngine;

namespace CalbeTia.NovelEngine.MasterEx
{
    /// <summary>
    /// Loader of the scenario scripts (bundle "data", asset "scenario_CC_SS_NNN"; set up in
    /// Bootstrap).
    /// </summary>
    public class ScenarioImpl : AssetLoader
    {
        public static ScenarioImpl I
        {
            get { return Scenario.I; }
        }
    }

    /// <summary>
    /// シナリオマスター
    /// </summary>
    public class Scenario : SingletonObject<ScenarioImpl>
    {
        /// <summary>
        /// The script rows of a scenario, split on '\t'; [0] is the command name.
        /// </summary>
        public static List<string[]> Load(int charId, int storyId, int scenarioId)
        {
            var asset = I.Load<TextAsset>(new string[] { charId.ToString(), storyId.ToString(), scenarioId.ToString() });
            return CalbeTia.Text.Loader.SplitRows(asset.text);
        }
    }
}
