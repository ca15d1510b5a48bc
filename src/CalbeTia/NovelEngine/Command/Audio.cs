/*
 * Records what the audio commands play in context.current so the state is known after skipping.
 * PlayBGM stores its id in every mode and plays only when the screen updates. PlaySE stores
 * looping ids once each and plays the sound only in normal execution.
 */
namespace CalbeTia.NovelEngine.Command
{
    /// <summary>
    /// BGM再生
    /// BGM再生 \t BGM ID
    /// </summary>
    public class PlayBGM : AbstractCommand
    {
        public override void CommandForward(bool screenUpdate)
        {
            context.current.bgmId = parameters[1];
            if (screenUpdate)
            {
                AudioManager.PlayBGM(parameters[1], true, 0.0f);
            }
        }
    }

    /// <summary>
    /// SE再生
    /// SE再生 \t SE ID [\t 1 (ループ)]
    /// ループするSEは復元用に覚えておく
    /// </summary>
    public class PlaySE : AbstractCommand
    {
        private bool loop;

        public override void Validate()
        {
            // Loops only when a third column exists and is exactly "1"; otherwise the SE plays
            // once.
            loop = parameters.Length > 2 && parameters[2] == "1";
        }

        public override void CommandExecute()
        {
            CommandForward(false);
            AudioManager.PlaySE(parameters[1], loop);
        }

        public override void CommandForward(bool screenUpdate)
        {
            // Keeps duplicates out, so replaying the line does not list the same loop twice.
            if (loop && !context.current.seId.Contains(parameters[1]))
            {
                context.current.seId.Add(parameters[1]);
            }
        }
    }
}
