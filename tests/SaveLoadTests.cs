/*
 * Plays the prologue in the console player and checks saving to a slot, loading it, continuing
 * from the auto-save and the scenario log. Each test starts from Prologue, which boots an
 * installed device to Home with the player named Taro and English selected, then taps on through
 * the script. Later Play calls pass a null scene, so they go on in the scenes already loaded. The
 * checks read the last printed screen, the save store through UserDataManager, and NovelManager's
 * current command line and context.
 */
using System.Linq;
using System.Text.RegularExpressions;
using CalbeTia;
using CalbeTia.NovelEngine;
using UnityEngine;
using Xunit;
using static TestWorld;

public class SaveLoadTests
{
    /// <summary>The lines the log lists, by their HistoryNode names.</summary>
    static string[] Nodes(string screen)
    {
        // Collects the digits after each "HistoryNode-" in the order they appear, so a log showing
        // HistoryNode-4 and then HistoryNode-7 gives {"4", "7"}; these are the script lines the
        // log lists.
        return Regex.Matches(screen, @"HistoryNode-(\d+)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
    }

    // The prologue in English with the player named Taro, played on for taps lines.
    static string Prologue(int taps)
    {
        // The name is set after Home has booted, so the lines that show the player's name say
        // Taro.
        TestWorld.Home("Taro");
        // Both languages are set so the prologue shows the English texts the assertions look for.
        UserData.global.mainLanguage = UserData.global.currentLanguage = SystemLanguage.English;
        // With taps = 1 the script is "click PrologueButton, wait 5, tap TapScreen, wait 2"; each
        // tap-and-wait pair moves one line on.
        return TestWorld.Play("click PrologueButton\nwait 5\n" + string.Concat(Enumerable.Repeat("tap TapScreen\nwait 2\n", taps)), null);
    }

    [Fact]
    public void SaveToSlot3ThenLoadFromHomeResumesAtTheSavedLine()
    {
        Prologue(1);
        // The second dialog button is the one that confirms the save, as the slot label checked
        // next shows.
        var o = TestWorld.Play("click SaveButton\nclick Slot3\nclick DialogButton2\n", null);
        Assert.Contains("Slot3: [button] \"03  Guide  Prologue The First Day", Screen(o));
        // Comparing the JSON of the live game data with what LoadGame(3) reads back shows the slot
        // holds the whole game state.
        Assert.Equal(JsonUtility.ToJson(UserData.game), JsonUtility.ToJson(UserDataManager.LoadGame(3)));
        // Two more lines are played after leaving the save screen, so the position has moved past
        // the saved line before the slot is loaded.
        o = TestWorld.Play("click BackButton\ntap TapScreen\nwait 2\ntap TapScreen\nwait 2\n", null);
        Assert.Contains("-- scene unloaded: SaveLoad", o);
        Assert.Contains("\"Where... am I?\"", Screen(o));
        var s = Screen(TestWorld.Play("click HomeButton\nclick LoadButton\nclick Slot3\nwait 2\n", null));
        Assert.Contains("NovelEngine.TextBox: \"Welcome, Taro.\"", s);
        Assert.Contains("BACKGROUND: sprite=b01", s);
        Assert.Contains("Eye: sprite=0000-2-01", s);
        Assert.Equal(7, NovelManager.Instance.currentCommand.commandLine);
    }

    [Fact]
    public void EmptySlotLoadsNothingPagesTurnAndContinueResumesAtTheAutoSave()
    {
        Prologue(1);
        var o = TestWorld.Play("tap TapScreen\nwait 2\nclick HomeButton\nclick LoadButton\nclick Slot1\n", null);
        // Only the output after the last "click Slot1" is searched, so earlier scenario scenes do
        // not count; an empty slot must load nothing.
        Assert.DoesNotContain("ScenarioMain", o.Substring(o.LastIndexOf("click Slot1")));
        // One press of the right button shows a later page, where Slot5 appears and Slot1 no
        // longer does.
        var s = Screen(TestWorld.Play("click rightbutton\n", null));
        Assert.Contains("Slot5:", s);
        Assert.DoesNotContain("Slot1:", s);
        Assert.Contains("Slot12:", Screen(TestWorld.Play("click rightbutton\nclick rightbutton\n", null)));
        Assert.Contains("Slot1:", Screen(TestWorld.Play("click leftbutton\nclick leftbutton\n", null)));
        s = Screen(TestWorld.Play("click BackButton\nclick ContinueButton\nwait 2\n", null));
        Assert.Contains("entrance to\\nthe stories.\"", s);
        Assert.Equal(8, NovelManager.Instance.currentCommand.commandLine);
    }

    [Fact]
    public void LogListsTextLinesWithSpeakersBackGoesOnAndTapPlaysFromThatLine()
    {
        Prologue(2);
        // Going back from the log must unload it and leave the scenario where it was, so the tap
        // that follows plays on.
        var o = TestWorld.Play("click LogButton\nclick BackButton\ntap TapScreen\n", null);
        Assert.Contains("-- scene unloaded: ScenarioLog", o);
        Assert.Contains("\"Where... am I?\"", Screen(o));
        var s = Screen(TestWorld.Play("click LogButton\n", null));
        Assert.Equal(new[] { "4", "7", "8", "10" }, Nodes(s));
        // The pattern needs the name plate and message right under the node, so each entry carries
        // its own speaker.
        Assert.Matches("HistoryNode-7: .*\n *NamePlate: \"Guide\"\n *Message: \"Welcome, Taro.\"", s);
        Assert.Matches("HistoryNode-10: .*\n *NamePlate: \"Taro\"\n *Message: \"Where... am I\\?\"", s);
        o = TestWorld.Play("tap HistoryNode-7\n", null);
        Assert.Contains("-- scene unloaded: ScenarioLog", o);
        Assert.Contains("NovelEngine.TextBox: \"Welcome, Taro.\"", Screen(o));
        Assert.Equal(7, NovelManager.Instance.currentCommand.commandLine);
        Assert.Equal(new[] { 7 }, NovelManager.Context.messageList);
    }

    [Fact]
    public void LogKeepsOneEntryPerLineAfterAResumeRepeatsIt()
    {
        Prologue(1);
        TestWorld.Play("tap TapScreen\nwait 2\nclick HomeButton\nclick ContinueButton\nwait 2\n", null);
        Assert.Equal(2, NovelManager.Context.history.Count(h => h[0] == "8"));
        var s = Screen(TestWorld.Play("click LogButton\n", null));
        Assert.Equal(new[] { "4", "7", "8" }, Nodes(s));
    }

    [Fact]
    public void LogTapOnASecondTextLinePlaysItWithItsPage()
    {
        Prologue(3);
        TestWorld.Play("click LogButton\ntap HistoryNode-8\n", null);
        Assert.Equal(8, NovelManager.Instance.currentCommand.commandLine);
        Assert.Equal(new[] { 7, 8 }, NovelManager.Context.messageList);
    }
}
