/*
 * Builds a sample save slot with three characters and records read lines and statuses on two
 * scenarios of the first character's first story. It then appends the resulting JSON to a fixed
 * log file.
 */
using CalbeTia.NovelEngine.Data;
using UnityEngine;

namespace CalbeTia.NovelEngine.Data
{
    class DataTest
    {
        static void Write(string s)
        {
            var dataFile = "D:\\workspace\\output.log";
            System.IO.File.AppendAllText(dataFile, s + "\n");
        }
        
        public static void DoTest()
        {
            Debug.unityLogger.Log("@@@ debug");
            var gameData = new GameData(1);
            gameData.character.Add(1, new CharacterSlotData(1));
            gameData.character.Add(2, new CharacterSlotData(2));
            gameData.character.Add(3, new CharacterSlotData(3));

            // Character throws for a missing id, so the three slots are added before it is called.
            var cd = gameData.Character(1);
            var story = cd.Story(1);
            var sd1 = story.Scenario(1);
            var sd2 = story.Scenario(2);
            sd1.AddReadLine(1);
            sd1.AddReadLine(2);
            sd1.AddReadLine(3);
            sd1.status = ScenarioProgress.COMPLETE;

            sd2.AddReadLine(1);
            sd2.AddReadLine(2);
            sd2.status = ScenarioProgress.OPEN;

            // Serializing runs the callbacks that turn the nested dictionaries into their list
            // fields.
            var json = JsonUtility.ToJson(gameData);
            Write(json);
        }
    }
}
