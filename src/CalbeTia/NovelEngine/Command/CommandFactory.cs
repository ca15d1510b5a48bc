/*
 * Maps the command name of a script row to a constructor. Create looks the name up, builds a fresh
 * instance for that row, binds it to the context and the row, and attaches the completion handler.
 * Add registers new names or replaces existing ones at runtime.
 */
using System;
using System.Collections.Generic;

namespace CalbeTia.NovelEngine.Command
{
    /// <summary>
    /// コマンドファクトリー
    /// コマンド名からコマンドを作る
    /// </summary>
    public class CommandFactory
    {
        /// <summary>
        /// Static and shared by all scenarios; NULL and label rows get a command whose hooks do
        /// nothing, and both text commands share Message, which tells them apart by parameters[0].
        /// </summary>
        private static Dictionary<string, Func<AbstractCommand>> commands = new Dictionary<string, Func<AbstractCommand>>
        {
            {"NULL", () => new NullCommand()},
            {Context.LABEL, () => new NullCommand()},
            {"テキスト", () => new Message()},
            {"テキスト2", () => new Message()},
            {"BGM再生", () => new PlayBGM()},
            {"SE再生", () => new PlaySE()},
            {"背景表示", () => new ShowBackground()},
            {"キャラクター表示", () => new ShowCharacter()},
            {"キャラクター更新", () => new UpdateCharacter()},
            {"カットイン表示", () => new ShowCutin()},
            {"シート表示", () => new ShowSheet()},
            {"スチル表示", () => new ShowSteel()},
            {"分岐", () => new BranchMenu()},
            {"分岐ジャンプ", () => new BranchJump()},
            {"ジャンプ", () => new Jump()},
            {"ジャンプ2", () => new Jump2()},
            {"親密度ジャンプ", () => new FriendlyJump()},
            {"タイムフェード", () => new TimeFade()},
        };

        /// <summary>
        /// コマンドを登録する。
        /// </summary>
        public static void Add<T>(string name) where T : AbstractCommand, new()
        {
            // Overwrites any entry with the same name instead of failing.
            commands[name] = () => new T();
        }

        /// <summary>
        /// コマンドを作る。
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <param name="name">コマンド名</param>
        /// <param name="row">コマンド行</param>
        /// <param name="onComplete">完了イベント</param>
        public static AbstractCommand Create(Context context, string name, string[] row, EventHandler onComplete)
        {
            // An unknown name throws instead of being skipped.
            if (!commands.ContainsKey(name))
            {
                throw new UnityEngine.UnityException("unknown command : " + name);
            }

            var command = commands[name]();
            // Initialize reads context.currentLine now, so the command keeps the line current at
            // creation.
            command.Initialize(context, row);
            command.AddCompleteEvent(onComplete);
            return command;
        }
    }

    /// <summary>
    /// 何もしないコマンド（NULL、ラベル）
    /// </summary>
    public class NullCommand : AbstractCommand
    {
    }
}
