/*
 * Registers app-specific commands with CommandFactory and defines them. Until Initialize runs,
 * Create throws for these names as unknown. The effect and UI commands always write their state
 * into context.current, which is kept through skip. They touch the screen only when screenUpdate
 * is true. StopEffect resets all three effect fields together.
 */
using CalbeTia.NovelEngine.Command;
using System.Globalization;

namespace CalbeTia.NovelEngine.Extensions
{
    /// <summary>
    /// アプリ固有のコマンドを登録する
    /// </summary>
    public class CustomCommand
    {
        public static void Initialize()
        {
            // Add overwrites entries, so calling Initialize twice leaves the same registrations.
            CommandFactory.Add<FireEffect>("火エフェクト");
            CommandFactory.Add<RainEffect>("雨エフェクト");
            CommandFactory.Add<SnowEffect>("雪エフェクト");
            CommandFactory.Add<StopEffect>("エフェクト停止");
            CommandFactory.Add<ShowUIFrame>("UIフレーム表示");
            CommandFactory.Add<InputName>("名前入力");
        }
    }

    /// <summary>
    /// 火エフェクト
    /// </summary>
    public class FireEffect : AbstractCommand
    {
        public override void CommandForward(bool screenUpdate)
        {
            context.current.effectFire = true;
            if (screenUpdate)
            {
                Effect.FireStart();
            }
        }
    }

    /// <summary>
    /// 雨エフェクト
    /// 雨エフェクト \t 角度 \t 大きさ
    /// </summary>
    public class RainEffect : AbstractCommand
    {
        public override void CommandForward(bool screenUpdate)
        {
            // Keeps the whole row; StopEffect replaces it with an empty array.
            context.current.effectRain = parameters;
            if (screenUpdate)
            {
                // Angle and size are parsed with the invariant culture, so "1.5" reads the same in
                // every locale.
                Effect.RainStart(float.Parse(parameters[1], CultureInfo.InvariantCulture), float.Parse(parameters[2], CultureInfo.InvariantCulture));
            }
        }
    }

    /// <summary>
    /// 雪エフェクト
    /// </summary>
    public class SnowEffect : AbstractCommand
    {
        public override void CommandForward(bool screenUpdate)
        {
            context.current.effectSnow = true;
            if (screenUpdate)
            {
                Effect.SnowStart();
            }
        }
    }

    /// <summary>
    /// エフェクト停止（火、雨、雪すべて）
    /// </summary>
    public class StopEffect : AbstractCommand
    {
        public override void CommandForward(bool screenUpdate)
        {
            context.current.effectFire = false;
            context.current.effectRain = new string[0];
            context.current.effectSnow = false;
            if (screenUpdate)
            {
                Effect.Stop();
            }
        }
    }

    /// <summary>
    /// UIフレーム表示
    /// UIフレーム表示 \t 1（表示） / 0（非表示）
    /// </summary>
    public class ShowUIFrame : AbstractCommand
    {
        public override void CommandForward(bool screenUpdate)
        {
            // Only "1" shows the frame; any other value, "0" included, hides it.
            context.current.showUI = parameters[1] == "1";
            // The callback is optional; without it the state is still recorded.
            if (screenUpdate && NovelManager.I.ShowUIFrame != null)
            {
                NovelManager.I.ShowUIFrame(context.current.showUI);
            }
        }
    }

    /// <summary>
    /// 名前入力
    /// 名前スクリーンを表示してタップを待つ
    /// </summary>
    public class InputName : AbstractCommand
    {
        public InputName()
        {
            // Waits for a tap after the name screen is shown.
            isPause = true;
        }


        public override void CommandForward(bool screenUpdate)
        {
            // Skip records nothing and shows no screen; normal and forward play with screen
            // updates show it.
            if (screenUpdate && NovelManager.I.ShowNameScreen != null)
            {
                NovelManager.I.ShowNameScreen();
            }
        }

        public override void CommandRewind(bool screenUpdate)
        {
            // Rewinding past the name input does not stop for a tap.
            isPause = false;
        }
    }
}
