/*
 * Tracks one scenario of a story: its ids, which line numbers have been read, and its progress
 * status, which starts as CLOSE. The scenarioId is its key inside a StoryData.
 */
namespace CalbeTia.NovelEngine.Data
{
    [System.Serializable]
    public class ScenarioData : IScenarioProgress, ISerializableScenarioData<int>
    {
        public int charId;
        public int storyId;
        public int scenarioId;
        public ReadLinesData readLines;
        public ScenarioProgress status;

        public ScenarioData(int charId, int storyId, int scenarioId)
        {
            this.charId = charId;
            this.storyId = storyId;
            this.scenarioId = scenarioId;
            readLines = new ReadLinesData();
            status = ScenarioProgress.CLOSE;
        }

        /// <summary>
        /// Skips lines already recorded, so each line number appears at most once.
        /// </summary>
        public void AddReadLine(int line)
        {
            if (!readLines.lines.Contains(line))
            {
                readLines.lines.Add(line);
            }
        }

        public bool IsReadLine(int line)
        {
            return readLines.lines.Contains(line);
        }

        public int GetPrimaryKey()
        {
            return scenarioId;
        }

        public ScenarioProgress GetProgressStatus()
        {
            return status;
        }
    }
}
