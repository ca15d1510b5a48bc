using System.Linq;
using CalbeTia.Object;

namespace CalbeTia.NovelEngine.MasterEx
{
    /// <summary>
    /// Loader of the story masters (bundle "data", asset "story_CC_SSS"; set up in Bootstrap).
    /// </summary>
    public class StoryImpl : AssetLoader
    {
        public static StoryImpl I
        {
            get { return Story.I; }
        }
    }

    /// <summary>
    /// ストーリーマスター
    /// </summary>
    public class Story : SingletonObject<StoryImpl>
    {
        /// <summary>
        /// The master row of one scenario of a story.
        /// </summary>
        public static StoryInfo Get(int charId, int storyId, int scenarioId)
        {
            var row = Master.LoadStory(charId, storyId).First(data => int.Parse(data[0]) == scenarioId);
            return new StoryInfo(row);
        }
    }
}
