/*
 * Plays the scenario engine through scripted taps, swipes and clicks, then checks what it printed,
 * what it saved and its live Context. Boot starts at Home with player name タロウ. Run sets
 * ScenarioMainModel's character, scenario and line before loading ScenarioMain, and Start does
 * both. PrologueAt opens the prologue, then fixes its branch answer and current line so that
 * single commands can be run at chosen lines.
 */
using System.Linq;
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Command;
using CalbeTia.NovelEngine.Data;
using CalbeTia.NovelEngine.MasterEx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NovelEngineTests
{
    static string Taps(int n) { return string.Concat(Enumerable.Repeat("tap TapScreen\n", n)); }

    static string Boot(string script)
    {
        TestWorld.Home("タロウ");
        // Removes the two-character sequence backslash-n from the output, so split texts can be
        // matched as one string.
        return TestWorld.Play(script, null).Replace("\\n", "");
    }

    /// <summary>Boots at Home and opens ScenarioMain on a chapter at a line, as Continue does.</summary>
    static string Start(int chara, int scenario, int line, string script)
    {
        return Boot(string.Empty) + Run(chara, scenario, line, script);
    }

    static string Run(int chara, int scenario, int line, string script)
    {
        ScenarioMainModel.charId = chara; ScenarioMainModel.storyId = 1; ScenarioMainModel.scenarioId = scenario; ScenarioMainModel.scenarioLine = line;
        CalbeTia.SceneManager.LoadScene("ScenarioMain");
        return TestWorld.Play(script, null).Replace("\\n", "");
    }

    /// <summary>
    /// Strips real line breaks from the message box text, where Boot strips the escaped form.
    /// </summary>
    static string Shown() { return NovelManager.MessageBox.text.Replace("\n", ""); }

    /// <summary>The prologue started, its branch answered with choice, and the line set to line.</summary>
    static Context PrologueAt(int line, int choice)
    {
        Start(0, 1, 0, "wait 5\n");
        var ctx = NovelManager.Context;
        // Records choice as the answer to the prologue's branch 00_01_001_1, so commands that read
        // the answer take that path.
        ctx.Story.SetBranchResult("00_01_001_1", choice, true);
        ctx.currentLine = line;
        return ctx;
    }

    static void InOrder(string o, params string[] parts)
    {
        var at = 0;
        foreach (var p in parts)
        {
            // Each part is searched from the end of the previous match, so the parts must appear
            // in this order without overlapping. A failure names the part and the offset it was
            // searched from.
            var i = o.IndexOf(p, at);
            Assert.True(i >= 0, p + " after " + at);
            at = i + p.Length;
        }
    }

    [Fact]
    public void PrologueRunsToCharacterSelect()
    {
        var o = Boot("click PrologueButton\nwait 5\n" + Taps(4) + "type NameField ジロウ\nclick DecisionButton\nclick DialogButton2\n" + Taps(4) + "click BranchButton1\n" + Taps(6) + "wait 20\n");
        InOrder(o, "ChapterText: \"プロローグ\"", "ChapterName: \"はじまりの日\"", "end chapterStartAnimation", "playing=bgm_012", "BACKGROUND: sprite=b01",
            "NamePlate: \"案内人\"", "TextBox: \"ようこそ、タロウさん。\"", "TextBox: \"ようこそ、タロウさん。ここは物語の入り口です。\"", "NamePlate: \"タロウ\"",
            "Eye: sprite=0000-2-02", "scene loaded: Name", "TextBox: \"ジロウさん、ですね。覚えました。\"", "CUTIN: sprite=cutin_01", "Effect.Rain", "playing=se_003",
            "BranchButton1: \"話を聞く\"", "TextBox: \"ありがとうございます。\"", "TextBox: \"あなたなら、きっと大丈夫。\"", "Slit0", "BACKGROUND: sprite=b02",
            "STEEL: sprite=st_002_1_01", "playing=bgm_001", "Scenario Play Complete", "scene loaded: CharacterIntro", "scene loaded: CharacterSelect");
        // the prologue goes on to the intro alone: no chapter ending starts beside it
        Assert.DoesNotContain("TextJpn: \"おわり\"", o.Substring(o.IndexOf("Scenario Play Complete")));
        // The run completes the prologue, stores BranchButton1 as answer 1, and unlocks character
        // 2's still 1_01 shown during it.
        Assert.Equal(ScenarioProgress.COMPLETE, UserData.game.Character(0).Story(1).Scenario(1).status);
        Assert.Equal(1, UserData.game.Character(0).Story(1).GetBranchResult("00_01_001_1"));
        Assert.Contains("1_01", UserData.global.character[2].steelId);
    }

    [Theory]
    [InlineData(1, 1, false, "第1話 ベストエンド (Best End)")]
    [InlineData(1, 1, true, "第1話 ベストエンド (Best End)")]
    [InlineData(1, 2, false, "第1話 ノーマルエンド")]
    [InlineData(3, 0, true, "第3話")]
    [InlineData(3, 0, false, "第3話")]
    public void ChapterEndLeadsOnByGoods(int scenario, int choice, bool goods, string end)
    {
        Boot(string.Empty);
        if (goods) UserData.global.AddGoods("story_01_01");
        // The steps from the first text to the chapter end.
        var toEnd = "wait 5\n" + Taps(3) + "wait 10\n";
        CharacterHomeModel.charId = 1;
        var o = scenario == 3 ? Run(1, 3, 0, "wait 5\n" + Taps(2) + toEnd)
            : TestWorld.Play("click FirstEpisodeButton\nclick Chapter1\nclick DialogButton2\nwait 5\n" + Taps(5) + "click BranchButton" + choice + "\n" + Taps(2) + toEnd, "CharacterHome");
        // Scenario 1 always shows its ending title and おわり, while scenario 3 shows them only when
        // story_01_01 is owned.
        Assert.Equal(scenario == 1 || goods, o.Contains("ChapterText: \"" + end + "\""));
        Assert.Equal(scenario == 1 || goods, o.Contains("TextJpn: \"おわり\""));
        Assert.Contains("scene loaded: CharacterHome", o.Substring(o.LastIndexOf("Scenario Play Complete")));
        // after a best ending chapter 3 opens when the goods open it, else the share dialog offers them
        Assert.Equal(choice == 1 && !goods, o.Contains("scene loaded: ShareDialog") && o.Contains("ItemNameText: \"葵ストーリー 第2話・第3話\""));
        // Choice 1 with the goods opens scenario 3. Choice 2, or scenario 3 itself, neither opens
        // it nor shows the share dialog.
        Assert.Equal(choice == 1 && goods, UserData.game.Character(1).Story(1).Scenario(3).status == ScenarioProgress.OPEN);
    }

    [Fact]
    public void ControlsDrivePlayback()
    {
        var o = Start(1, 1, 0, "wait 5\n" + Taps(1) + "click LanguageButton\nclick LanguageButton\nswipe up\nclick BackButton\nswipe down\nclick BackButton\n" +
            "click HomeButton\nclick ContinueButton\nswipe left\n" + Taps(1) + "swipe right\nclick AutoButton\nwait 5\n");
        // Toggling the language twice returns to Japanese. Swipe up opens the log and swipe down
        // opens the options, each closed by BackButton. Home followed by Continue resumes the same
        // line.
        InOrder(o, "TextBox: \"はじめまして、葵さん。\"", "TextBox: \"Nice to meet", "TextBox: \"はじめまして、葵さん。\"",
            "scene loaded: ScenarioLog", "scene unloaded: ScenarioLog", "scene loaded: Option", "scene unloaded: Option", "scene loaded: Home",
            "scene loaded: ScenarioMain", "TextBox: \"はじめまして、葵さん。\"", "TextBox: \"こんにちは、タロウさん。\"",
            "> swipe right", "TextBox: \"はじめまして、葵さん。\"", "> click AutoButton", "\"AUTO\"",
            "TextBox: \"はじめまして、葵さん。よろしくお願いします。\"", "TextBox: \"約束してくれますか？\"", "BranchButton1: \"もちろん\"");
        // Between the swipe right and Auto, the rewound line must stop at its first part and must
        // not show the continuation よろしく.
        var forward = o.Substring(o.IndexOf("> swipe right"), o.IndexOf("> click AutoButton") - o.IndexOf("> swipe right"));
        Assert.DoesNotContain("よろしく", forward);
    }

    [Theory]
    [InlineData(0, 24, "click LanguageButton\ntap TapScreen\n", "First, let's")]
    [InlineData(1, 4, "swipe down\nclick BackButton\ntap TapScreen\ntap TapScreen\n", "はじめまして、葵さん。よろしく")]
    public void LanguageOrOptionKeepsTheNextLine(int chara, int line, string script, string text)
    {
        Start(chara, 1, line, script);
        // After a language switch or a visit to the options, the next tap still shows the line
        // that was due, in the language now set.
        Assert.StartsWith(text, Shown());
    }

    [Theory]
    [InlineData(25, 1, 28)]
    [InlineData(32, 1, 33)]
    [InlineData(29, 1, 31)]
    [InlineData(29, 2, 34)]
    [InlineData(34, 1, 35)]
    [InlineData(34, 2, 38)]
    public void JumpSetsItsTargetLine(int line, int choice, int target)
    {
        var ctx = PrologueAt(line, choice);
        var row = ctx.scriptData[line];
        CommandFactory.Create(ctx, row[0], row, null).Execute(CalbeTia.NovelEngine.PlayMode.NORMAL);
        Assert.Equal(target, ctx.currentLine);
    }

    [Theory]
    [InlineData(8, 1, 10)]
    [InlineData(21, 1, -2)]
    [InlineData(25, 1, 36)]
    [InlineData(25, 2, 39)]
    [InlineData(56, 1, -1)]
    public void NextTextCommandFollowsJumps(int from, int choice, int next)
    {
        Assert.Equal(next, TextUtil.GetNextTextCommand(PrologueAt(from, choice)));
    }

    [Theory]
    [InlineData(1, 10, 2, "うれしい！")]
    [InlineData(2, 0, 5, "……そうですか。")]
    public void BranchAddsPointsAndPicksNextChapter(int choice, int points, int next, string text)
    {
        Start(1, 1, 0, "wait 5\n" + Taps(5) + "click BranchButton" + choice + "\n");
        var ctx = NovelManager.Context;
        // Choice 1 adds 10 friendliness and choice 2 adds none. The story's next chapter follows
        // the total: 2 for 10 and 5 for 0.
        Assert.Equal(points, ctx.uppedFriendly);
        Assert.Equal(points, ctx.Story.GetFriendly());
        Assert.Equal(next, Story.Get(1, 1, 1).Next(ctx.Story.GetFriendly()));
        Assert.Equal(text, Shown());
    }

    [Fact]
    public void RewindPopsTheHistory()
    {
        Start(0, 1, 0, "wait 5\n" + Taps(2));
        var ctx = NovelManager.Context;
        // Rewinding shows the previous text. AutoStop leaves the line at 7 with row 6 on top of
        // the history, and the next played frame shows the text before that.
        NovelManager.RewindStart();
        Assert.Equal("ここは物語の入り口です。", Shown());
        NovelManager.AutoStop();
        Assert.Equal(7, ctx.currentLine);
        Assert.Equal("6", ctx.history.Peek()[0]);
        TestWorld.Play("", null);
        Assert.Equal("ようこそ、タロウさん。", Shown());
    }

    [Fact]
    public void EngineMadeBeforeTheOldOneIsGoneStays()
    {
        Start(0, 1, 0, "wait 5\n");
        // A new Instance is requested right after Destroy; after a frame has run, that new engine
        // must still be the instance.
        NovelManager.Destroy();
        var engine = NovelManager.Instance;
        StandIn.Engine.Frame();
        Assert.Same(engine, NovelManager.Instance);
    }

    [Fact]
    public void TextLinesAreReadAndSavedAtPauses()
    {
        Start(0, 1, 0, "wait 5\n" + Taps(2));
        var saved = UserDataManager.LoadGame(0).character[0];
        Assert.Equal(8, saved.line);
        foreach (var s in new[] { NovelManager.Context.Story.Scenario(1), saved.Story(1).Scenario(1) })
            Assert.Equal(new[] { true, true, true, false }, new[] { 4, 7, 8, 10 }.Select(s.IsReadLine));
    }

    [Theory]
    [InlineData(8, "ようこそ、タロウさん。ここは物語の入り口です。", "0000-2-01", null, 0f)]
    [InlineData(15, "五人の少女があなたを待っています。", "0000-2-02", "cutin_01", 0.5f)]
    [InlineData(21, "外では雨が降り始めた。", "0000-2-02", null, 0f)]
    public void ResumeRestoresPageAndLayers(int line, string text, string eye, string cutin, float sheet)
    {
        // on a device whose decimal separator is a comma
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        // Under de-DE, culture-dependent parsing of a value written as 0.5 would give 5. The
        // finally block restores the culture for later tests.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { Start(0, 1, line, ""); }
        finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        // the looping rain of line 20 plays again, once
        Assert.Equal(line > 20 ? 1 : 0, AudioManager.IsPlaySEId.Count(id => id == "3"));
        Assert.Equal(text, Shown());
        // Maps each layer key to its object. The cutin layer and the extra character layer at
        // CHARACTER + 1 exist only at some lines.
        var layers = LayerManager.Layers.ToDictionary(p => p.Key, p => p.Value.gameObject);
        Assert.Equal("b01", layers[Layer.BACKGROUND].GetComponent<Image>().sprite.name);
        Assert.Equal(eye, layers[Character.GetLayer(0)].transform.Find("Eye").GetComponent<Image>().sprite.name);
        Assert.Equal(cutin, layers.ContainsKey(Layer.CUTIN) ? layers[Layer.CUTIN].GetComponent<Image>().sprite.name : null);
        Assert.Equal(sheet, layers.ContainsKey(Layer.CHARACTER + 1) ? layers[Layer.CHARACTER + 1].GetComponent<Image>().color.a : 0f);
    }
}
