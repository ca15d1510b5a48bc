/*
 * Checks the character screens, the chapter list and the store. Boot installs every bundle and
 * destroys PurchaseManager so the boot creates it again, then plays Initialize and sets the
 * character for CharacterHome. Installed leaves Japanese as the device language, so texts are
 * compared through Jp. Store outcomes depend on StandIn.Store, which reports a purchase as unpaid
 * unless MarkPaid was called for it. The last tests call ChapterSelectModel and the private
 * getPurchaseList directly to check status by goods and progress.
 */
using System.Linq;
using System.Reflection;
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Data;
using CalbeTia.Social;
using Xunit;
using static TestWorld;

public class StoreTests
{
    static void Boot(int charId)
    {
        TestWorld.Installed();
        PurchaseManager.Destroy();
        TestWorld.Play("");
        CharacterHomeModel.charId = charId;
    }

    [Fact]
    public void CharacterHomeOpensProfileGalleryAndBack()
    {
        TestWorld.Installed();
        var o = TestWorld.Play("click Button02\nclick ProfileButton\nclick ProfileCloseButton\nclick GalleryButton\nclick BackButton\nclick BackButton\n", "CharacterSelect");
        Assert.Contains("scene loaded: CharacterHome", At(o, "click Button02"));
        // Jp is used because the device language is Japanese.
        Assert.Contains("ProfileText: \"" + Jp("0017-0002"), At(o, "click ProfileButton"));
        Assert.DoesNotContain("ProfileWindow", At(o, "click ProfileCloseButton"));
        Assert.Contains("scene loaded: Gallery", At(o, "click GalleryButton"));
        Assert.Equal(2, GalleryModel.charId);
        // Only the output after the last Back is searched, which should show CharacterSelect
        // again.
        Assert.Contains("scene loaded: CharacterSelect", o.Substring(o.LastIndexOf("> click BackButton")));
    }

    [Fact]
    public void FirstEpisodeListsPagesAndPlaysOpenChapter()
    {
        TestWorld.Installed();
        CharacterHomeModel.charId = 2;
        // Swiping left shows the second page of chapters; Back returns to CharacterHome, and
        // Chapter1 confirmed with DialogButton2 starts the scenario.
        var o = TestWorld.Play("click FirstEpisodeButton\nswipe left\nclick BackButton\nclick FirstEpisodeButton\nclick Chapter1\nclick DialogButton2\n", "CharacterHome");
        var page1 = At(o, "click FirstEpisodeButton");
        Assert.Contains("Status: \"" + Jp(ChapterSelect.ID_NOWATCH), page1);
        Assert.Contains("Lock: sprite=Lock", page1);
        Assert.DoesNotContain("Chapter3", page1);
        var page2 = At(o, "swipe left");
        Assert.Contains("Chapter3", page2);
        Assert.DoesNotContain("Chapter1", page2);
        Assert.Contains("scene loaded: CharacterHome", At(o, "click BackButton"));
        Assert.Contains("scene loaded: ScenarioMain", At(o, "click DialogButton2"));
        Assert.Equal(new[] { 2, 1, 1, 0 }, new[] { ScenarioMainModel.charId, ScenarioMainModel.storyId, ScenarioMainModel.scenarioId, ScenarioMainModel.scenarioLine });
    }

    [Fact]
    public void MainStoryWithoutGoodsAnswersUnpaidAndStaysLocked()
    {
        Boot(2);
        // No MarkPaid was called, so the purchase is answered as failed.
        var o = TestWorld.Play("click MainStoryButton\nclick PurchaseButton\nclick DialogButton1\nclick CloseButton\n", "CharacterHome");
        Assert.Contains("scene loaded: ShareDialog", At(o, "click MainStoryButton"));
        Assert.Equal(ShareDialogModel.MODE_PURCHASE, ShareDialogModel.mode);
        Assert.Equal("story_02_01", ShareDialogModel.purchaseId);
        Assert.Contains(Jp(ShareDialogController.ID_PURCHASE_FAILED), At(o, "click PurchaseButton"));
        Assert.Contains("scene unloaded: ShareDialog", At(o, "click CloseButton"));
        Assert.Empty(UserDataManager.LoadGlobal().goods);
        Assert.False(CharacterHomeModel.isBuyScenario());
    }

    [Fact]
    public void PaidPurchaseAddsGoodsAndOpensMainStory()
    {
        Boot(2);
        TestWorld.Play("click MainStoryButton\n", "CharacterHome");
        // Marked paid between plays; the next play passes null, so the purchase dialog is still
        // open.
        StandIn.Store.MarkPaid("story_02_01");
        var o = TestWorld.Play("click PurchaseButton\nclick DialogButton1\nclick CloseButton\nclick MainStoryButton\n", null);
        // The purchase is answered as complete this time.
        Assert.Contains(Jp(ShareDialogController.ID_PURCHASE_COMPLETE), At(o, "click PurchaseButton"));
        Assert.Contains("story_02_01", UserDataManager.LoadGlobal().goods.Keys);
        // leftButton only appears once the main story has opened.
        Assert.Contains("leftButton", At(o, "click MainStoryButton"));
    }

    [Fact]
    public void BootInitializesStoreAndAppleRestoreFails()
    {
        Boot(1);
        // Five goods carry the purchase flag, and the store accepts each of them; story_00_01 is
        // refused.
        var ids = Goods.GetIds().Where(g => Goods.GetFlag(g) == Goods.FLAG_PURCHASE).ToArray();
        Assert.Equal(5, ids.Length);
        Assert.All(ids, id => Assert.True(PurchaseManager.Instance.doPurchase(id, p => { }, (p, r) => { })));
        Assert.False(PurchaseManager.Instance.doPurchase("story_00_01", p => { }, (p, r) => { }));
        // The platform setting plays the restore as on an iPhone, where it fails.
        var o = TestWorld.Play("click ConfigButton\nclick RestoreButton\nclick DialogButton2\n", "Home", "platform=IPhonePlayer");
        Assert.Contains(Jp("0005-0003"), At(o, "click DialogButton2"));
    }

    [Theory]
    [InlineData(2, "story_01_01", false)]
    [InlineData(0, null, true)]
    public void IsBuyScenarioNeedsAPurchaseItemOfTheStory(int charId, string owned, bool buy)
    {
        Boot(charId);
        CharacterHomeModel.storyId = 1;
        if (owned != null) UserData.global.AddGoods(owned);
        // getPurchaseList is private, so it is called through reflection with story 1 of the
        // character.
        var list = typeof(CharacterHomeModel).GetMethod("getPurchaseList", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { Master.LoadStory(charId, 1) });
        // Story 1 of character 0 has no purchase item, so nothing needs buying; for character 2,
        // owning story_01_01 does not cover story_02_01.
        Assert.Equal(charId == 0 ? new string[0] : new[] { "story_02_01" }, list);
        Assert.Equal(buy, CharacterHomeModel.isBuyScenario());
    }

    [Theory]
    [InlineData(1, ScenarioProgress.CLOSE, false, ChapterSelectModel.STATUS_OPEN)]
    [InlineData(2, ScenarioProgress.CLOSE, false, ChapterSelectModel.STATUS_CLOSE)]
    [InlineData(2, ScenarioProgress.OPEN, false, ChapterSelectModel.STATUS_OPEN)]
    [InlineData(1, ScenarioProgress.COMPLETE, false, ChapterSelectModel.STATUS_COMPLETE)]
    [InlineData(3, ScenarioProgress.OPEN, false, ChapterSelectModel.STATUS_PURCHASE)]
    [InlineData(3, ScenarioProgress.OPEN, true, ChapterSelectModel.STATUS_OPEN)]
    public void ScenarioStatusFollowsGoodsThenProgress(int scenarioId, ScenarioProgress progress, bool owned, int status)
    {
        Boot(2);
        ChapterSelectModel.charId = 2;
        ChapterSelectModel.storyId = 1;
        // The progress is set straight into the game data, without playing the chapter.
        UserData.game.Character(2).Story(1).Scenario(scenarioId).status = progress;
        if (owned) UserData.global.AddGoods("story_02_01");
        // From the cases: scenario 1 counts as OPEN even while CLOSE; scenario 3 is PURCHASE
        // without story_02_01 and OPEN with it, so goods are checked before progress.
        Assert.Equal(status, ChapterSelectModel.getScenarioStatus(scenarioId));
    }
}
