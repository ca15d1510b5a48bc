/*
 * Plays each screen of the game in the console player and checks what is printed, the files in the
 * data folder, the saved settings and static members of the game. Device prepares either a fresh
 * device or a fully installed one, sets the device language to English and returns the path of the
 * global save file. Boot then runs Title once, so bundles and texts are loaded before a test calls
 * game code directly. At picks the output of one command and Screen picks the last screen. Tests
 * that fix debugDateTime clear it again, because the state is static and shared.
 */
using System;
using System.IO;
using System.Text;
using CalbeTia;
using CalbeTia.NovelEngine;
using StandIn;
using UnityEngine;
using Xunit;
using static TestWorld;
using SceneManager = CalbeTia.SceneManager;

public class ScreensTests
{
    static string Device(bool installed = true)
    {
        // Installed copies every built bundle into the data folder, while Fresh leaves it empty;
        // Fresh sets the device language to Japanese, so English is set after it.
        if (installed) TestWorld.Installed(); else TestWorld.Fresh();
        Settings.systemLanguage = SystemLanguage.English;
        // The path of the global save file; one test reads its raw bytes.
        return Path.Combine(UnityEngine.Application.persistentDataPath, "gamedata", "gamedata_global");
    }

    [Fact]
    public void StartCopiesPreloadBundlesAndShowsTitleWithBgm12()
    {
        Device(false);
        // PurchaseManager is destroyed so that the boot creates it again and logs its
        // initialisation.
        CalbeTia.Social.PurchaseManager.Destroy();
        // An empty script with the default scene runs the boot from Initialize through to Title.
        var output = TestWorld.Play("");
        Assert.True(File.Exists(Path.Combine(AppConfig.assetBundlePath, "sound", "bgm_012")));
        Assert.Contains("log: call Initialized", output);
        Assert.Empty(UserData.global.goods);
        Assert.Contains("-- scene loaded: Title", output);
        Assert.Contains("StartButton", output);
        Assert.Contains("AudioManager: playing=bgm_012 (loop)", output);
        // A preload bundle that cannot be read is not kept empty: the next start copies it.
        var download = Path.Combine(AppConfig.assetBundlePath, "ui", "download");
        // The preload bundle is moved out of the built folder so the copy at start cannot read it.
        File.Move(Path.Combine(Bundles, "ui", "download"), Path.Combine(Bundles, "download.away"));
        // The finally block puts the bundle back even if the play throws, since later starts copy
        // from the built folder.
        try { TestWorld.Fresh(); TestWorld.Play(""); }
        finally { File.Move(Path.Combine(Bundles, "download.away"), Path.Combine(Bundles, "ui", "download")); }
        // A copy that fails leaves no file behind, rather than an empty one.
        Assert.False(File.Exists(download));
        // Restart keeps the data folder, so this start finds the bundle missing and copies it from
        // the built folder.
        TestWorld.Restart();
        TestWorld.Play("");
        Assert.Equal(File.ReadAllBytes(Path.Combine(Bundles, "ui", "download")), File.ReadAllBytes(download));
        // A device language with no texts: the Title in English, Start downloads, English preselected.
        TestWorld.Fresh();
        // French has no texts, so the Title falls back to English.
        Settings.systemLanguage = SystemLanguage.French;
        // A local asset server on a free loopback port serves the built bundles, and the
        // asset_host setting points the player at it, so Start can download.
        var port = FreePort();
        var server = new StandIn.Player.AssetServer();
        server.Start(port, Bundles);
        output = TestWorld.Play("click StartButton", "Initialize", "asset_host=127.0.0.1:" + port);
        server.Stop();
        Assert.Contains("StartButton: [button] sprite=StartButton_eng", output);
        // The English button shows as not interactable, which is how a preselected language
        // appears.
        Assert.Contains("EnglishButton: [button, not interactable]", At(output, "click StartButton"));
    }

    [Fact]
    public void LanguageSelectSpanishConfirmsInSpanishAndSavesEncrypted()
    {
        var file = Device();
        // The first Submit opens the confirm dialog and DialogButton1 closes it; the second Submit
        // followed by DialogButton2 confirms Spanish and moves on to Eula.
        var output = TestWorld.Play("click SpanishButton\nclick Submit\nclick DialogButton1\nclick Submit\nclick DialogButton2", "LanguageSelect");
        Assert.Contains("DialogMessage: \"¿Usar este idioma?\"", At(output, "click Submit"));
        // After DialogButton1 no dialog is left on screen.
        Assert.DoesNotContain("Dialog:", At(output, "click DialogButton1"));
        Assert.Contains("-- scene loaded: Eula", At(output, "click DialogButton2"));
        Assert.Equal(SystemLanguage.Spanish, UserDataManager.LoadGlobal().mainLanguage);
        // The raw bytes must not contain the field name, so the file is not saved as plain JSON
        // text.
        Assert.DoesNotContain("mainLanguage", Encoding.UTF8.GetString(File.ReadAllBytes(file)));
    }

    [Fact]
    public void EulaDisagreeReturnsAndAgreeOpensPrologueOrHome()
    {
        Device();
        // Disagreeing shows the warning, and DialogButton1 closes it and returns to the terms
        // page.
        var output = TestWorld.Play("click DisagreeButton\nclick DialogButton1\nclick AgreeButton", "Eula");
        Assert.Contains("/eng/eula.html?appid=001&platform=android visible", output);
        Assert.Contains("You cannot play without agreeing", At(output, "click DisagreeButton"));
        Assert.Contains("platform=android visible", At(output, "click DialogButton1"));
        Assert.Contains("-- scene loaded: ScenarioMain", At(output, "click AgreeButton"));
        // With no game saved yet, agreeing opens the prologue with character 0.
        Assert.Equal(0, ScenarioMainModel.charId);
        // Agreeing records the terms version, so a check against 20200101 passes.
        Assert.True(Terms.IsConfirm(20200101));
        // Once game slot 0 exists, agreeing opens Home instead of the prologue.
        UserDataManager.SaveGame(0, UserData.game);
        Assert.Contains("-- scene loaded: Home", TestWorld.Play("click AgreeButton", "Eula"));
    }

    [Fact]
    public void NameRejectsOneLetterAndSavesTrimmedName()
    {
        Device();
        // The name "A" is too short; after the warning is closed, a name with spaces around it is
        // typed.
        var output = TestWorld.Play("type NameField A\nclick DecisionButton\nclick DialogButton1\ntype NameField   Alice  \nclick DecisionButton\nclick DialogButton2", "Name");
        Assert.Contains("Please enter a name of 2 to 10 characters.", output);
        Assert.Contains("DialogMessage: \"Alice\\nIs this name correct?\"", output);
        Assert.Contains("-- scene unloaded: Name", At(output, "click DialogButton2"));
        // The name is saved without its surrounding spaces.
        Assert.Equal("Alice", UserDataManager.LoadGlobal().userName);
    }

    [Theory]
    [InlineData("AB", true)]
    [InlineData("ABCDEFGHIJ", true)]
    [InlineData("ABCDEFGHIJK", false)]
    public void NameLengthRule(string name, bool accepted)
    {
        Device();
        // Two and ten letters pass and eleven fail, so the 2 to 10 rule includes both ends.
        var output = TestWorld.Play("type NameField " + name + "\nclick DecisionButton", "Name");
        Assert.Equal(accepted, output.Contains("Is this name correct?"));
        Assert.Equal(!accepted, output.Contains("2 to 10 characters"));
    }

    [Fact]
    public void HomeShowsTheHourAndOpensItsScreens()
    {
        Device();
        // A fixed hour of 10:00 picks the Home greeting that is checked below.
        CalbeTia.Application.debugDateTime = new DateTime(2020, 1, 1, 10, 0, 0);
        var output = TestWorld.Play("click StoryButton\nclick DialogButton1\nclick ConfigButton\nclick BackButton\nclick HelpButton\nclick CloseButton\nclick PrologueButton", "Home");
        // The clock is cleared as soon as the play ends, so later tests see the real time.
        CalbeTia.Application.debugDateTime = null;
        Assert.Contains("NameText: \"Aoi\"", output);
        Assert.Contains("MessageText: \"Almost lunchtime, keep going!\"", output);
        Assert.Contains("Finish the prologue to unlock this.", At(output, "click StoryButton"));
        // Option loads on top of Home, beside DontDestroyOnLoad, without replacing Home.
        Assert.Contains(": Home, Option, DontDestroyOnLoad", At(output, "click ConfigButton"));
        Assert.Contains("-- scene loaded: Help", At(output, "click HelpButton"));
        Assert.Contains("-- scene loaded: ScenarioMain", At(output, "click PrologueButton"));
        Assert.Equal(0, ScenarioMainModel.charId);
        // Continue before any save: no scenario to go back to.
        Assert.Contains("-- scene loaded: CharacterSelect", TestWorld.Play("click ContinueButton", "Home"));
    }

    [Fact]
    public void CharacterSelectOpensTheCharacterAndBackGoesHome()
    {
        Device();
        // Button03 picks character 3, which CharacterHomeModel.charId then holds.
        var output = TestWorld.Play("click Button03", "CharacterSelect");
        Assert.Contains("-- scene loaded: CharacterHome", output);
        Assert.Contains("NameText: \"Rin\"", output);
        Assert.Equal(3, CharacterHomeModel.charId);
        Assert.Contains("-- scene loaded: Home", TestWorld.Play("click BackButton", "CharacterSelect"));
    }

    [Fact]
    public void OptionsApplyAtOnceSaveOnBackAndResetToDefaults()
    {
        Device();
        CalbeTia.Application.debugDateTime = new DateTime(2020, 1, 1, 10, 0, 0);
        // Each slider and the language button apply at once; Restore is confirmed with
        // DialogButton2, its result is closed with DialogButton1, and Back saves the settings.
        var output = TestWorld.Play("click ConfigButton\nslide BGMSlider 0.2\nslide SESlider 0.8\nslide TextSpeedSlider 50\nclick MainLangSpaButton\n" +
                                    "click RestoreButton\nclick DialogButton2\nclick DialogButton1\nclick BackButton", "Home");
        // The new BGM volume reaches the track that is already playing.
        Assert.Contains("playing=bgm_008 (loop) volume=0.2", At(output, "slide BGMSlider 0.2"));
        Assert.Equal(0.8f, AudioManager.SE.volume);
        Assert.Contains("TitleImage: sprite=TitleImage_spa", At(output, "click MainLangSpaButton"));
        // On this device the restore fails and the message comes in the newly chosen Spanish.
        Assert.Contains("No se pudieron restaurar tus compras.", At(output, "click DialogButton2"));
        // The greeting was already printed at 10:00; the checks that follow read the captured
        // output.
        CalbeTia.Application.debugDateTime = null;
        Assert.Contains("MessageText: \"¡Ya casi es la hora de comer, ánimo!\"", At(output, "click BackButton"));
        Assert.Contains("StoryButton: [button] sprite=StoryButton_spa", At(output, "click BackButton"));
        var saved = UserDataManager.LoadGlobal();
        // The values saved by Back are exactly the ones that were slid and chosen.
        Assert.Equal(new object[] { 0.2f, 0.8f, 50f, SystemLanguage.Spanish }, new object[] { saved.bgmVolume, saved.seVolume, saved.textSpeed, saved.mainLanguage });
        // Initialize followed by its confirmation resets the settings to their defaults, BGM
        // volume 0.5 and English, before the name screen is opened.
        output = TestWorld.Play("click ConfigButton\nclick InitializeButton\nclick DialogButton2\nclick UserNameChgButton", "Home");
        Assert.Contains("BGMSlider: slider=0.5", At(output, "click DialogButton2"));
        Assert.Equal(SystemLanguage.English, UserData.global.mainLanguage);
        Assert.Contains("-- scene loaded: Name", At(output, "click UserNameChgButton"));
    }

    [Fact]
    public void HelpAndNoticeShowTheLanguagePageAndCloseUnloads()
    {
        Device(false);
        // A fresh device with no scene boots to Title, where the Notice button is.
        var output = TestWorld.Play("click NoticeButton\nclick CloseButton");
        Assert.Contains("TitleImage: sprite=TitleImage_eng", At(output, "click NoticeButton"));
        // The device is installed again, and the output is appended so both web pages are checked
        // together.
        Device();
        output += TestWorld.Play("click HelpButton\nclick CloseButton", "Home");
        Assert.Contains("webview url=https://www.app-site.example/eng/notice.html visible", output);
        Assert.Contains("webview url=https://www.app-site.example/eng/help.html visible", output);
        Assert.Contains("-- scene unloaded: Notice", output);
        Assert.Contains("-- scene unloaded: Help", output);
    }

    [Fact]
    public void TapSpawnsTheEffectAndBackKeyRaisesKeyUpEvent()
    {
        Device();
        // TapEffect is destroyed so that this boot creates it anew.
        TapEffect.Destroy();
        int raised = 0;
        EventHandler count = (s, e) => raised++;
        SceneManager.KeyUpEvent += count;
        TestWorld.Play("");
        // TapEffect spaces taps 75 ms apart on the device clock.
        System.Threading.Thread.Sleep(100);
        var output = TestWorld.Play("tap Background 100 200\nkey escape", null);
        SceneManager.KeyUpEvent -= count;
        Assert.Contains("TapEffect(Clone): particles playing at (-440.0, -760.0, 0.0)", At(output, "tap Background 100 200"));
        // A single escape key raises KeyUpEvent once.
        Assert.Equal(1, raised);
        // the effect's canvas outlives the scene: taps still show in the next one
        SceneManager.LoadScene("CharacterIntro");
        System.Threading.Thread.Sleep(100);
        output = TestWorld.Play("wait 3\ntap Timeline 100 200", null);
        Assert.Contains("TapEffect(Clone): particles playing at (-440.0, -760.0, 0.0)", At(output, "tap Timeline 100 200"));
    }

    static void Boot()
    {
        Device();
        // Runs Title once, so that texts and bundles are loaded for direct calls.
        TestWorld.Play("", "Title");
    }

    [Theory]
    [InlineData("0000-0003", SystemLanguage.Spanish, "Confirmar")]
    [InlineData("0000-0003", SystemLanguage.French, "Confirm")]
    [InlineData("9999-9999", SystemLanguage.Japanese, "9999-9999")]
    public void TextByLanguageFallsBackToEnglishThenToTheId(string id, SystemLanguage lang, string text)
    {
        Boot();
        // Spanish has a text for 0000-0003, French falls back to the English text, and an unknown
        // id comes back as itself.
        Assert.Equal(text, Localization.GetText(id, lang));
    }

    [Theory]
    [InlineData(-300, 0, "Left")]
    [InlineData(300, 50, "Right")]
    [InlineData(20, 300, "Upper")]
    [InlineData(0, -300, "Down")]
    [InlineData(90, -90, "")]
    public void SwipeDirectionFromTheDrag(float dx, float dy, string direction)
    {
        Boot();
        InputManager.Reset();
        var seen = "";
        InputManager.SwipeEvent += (s, e) => seen += e.direction;
        var from = new Vector2(500, 500);
        // The drag is fed over three frames: press at the start, hold at the midpoint, release at
        // the end, so the direction is judged from the whole movement (dx, dy).
        Engine.SetPointer(true, from);
        Engine.Frame();
        Engine.SetPointer(true, from + new Vector2(dx, dy) / 2);
        Engine.Frame();
        Engine.SetPointer(false, from + new Vector2(dx, dy));
        Engine.Frame();
        InputManager.Reset();
        // From the cases: (-300, 0) is Left, (300, 50) is Right, (20, 300) is Upper and (0, -300)
        // is Down, while (90, -90) raises no swipe and leaves the string empty.
        Assert.Equal(direction, seen);
    }

    [Fact]
    public void TermsAcceptedCountUntilANewerVersion()
    {
        TestWorld.Fresh();
        Assert.False(Terms.IsConfirm(20200101));
        // Stores an accepted version of 20170101, which covers that version but not the newer
        // 20200101.
        PlayerPrefs.SetInt("Terms.confirm", 20170101);
        Assert.True(Terms.IsConfirm(20170101));
        Assert.False(Terms.IsConfirm(20200101));
        // Confirm stores the current version, so 20200101 now counts as accepted.
        Terms.Confirm();
        Assert.True(Terms.IsConfirm(20200101));
    }

    [Theory]
    [InlineData("1", "ScenarioMain", "ShareDialog", "1")]
    [InlineData("1", "ScenarioMain", "GalleryThumbnail", "")]
    [InlineData("1", "ScenarioMain", "ScenarioLog", "1")]
    [InlineData("12", "", "Option", "8")]
    [InlineData("8", "", "Home", "8")]
    [InlineData("", "", "Home", "12")]
    public void BgmRulesOfSceneChanges(string playing, string from, string scene, string after)
    {
        Boot();
        // An empty id stands for no BGM playing.
        if (playing == "") AudioManager.StopBGM(); else AudioManager.PlayBGM(playing);
        SceneManager.fromScene = from;
        // From the cases: track 1 coming from ScenarioMain keeps playing into ShareDialog or
        // ScenarioLog but stops for GalleryThumbnail; Option switches 12 to 8; Home keeps 8, and
        // starts 12 when nothing is playing.
        SceneManager.BGMPlay(scene);
        Assert.Equal(after, AudioManager.IsPlayBGMId);
        // BGMPlay clears fromScene after using it.
        Assert.Equal("", SceneManager.fromScene);
    }
}
