/*
 * Tests the gallery screens and the GalleryModel data built from character 2's stills. Each test
 * seeds the unlocked still ids through Home, then plays scripts or calls the models.
 */
using System.Collections.Generic;
using System.Linq;
using CalbeTia;
using Xunit;
using static TestWorld;

public class GalleryTests
{
    /// <summary>
    /// Replaces character 2's unlocked stills with the ids given, each written as set_number, and
    /// clears fromHome.
    /// </summary>
    static void Home(params string[] steelIds)
    {
        TestWorld.Home("Taro");
        UserData.global.character[2].steelId = steelIds.ToList();
        GalleryModel.fromHome = false;
    }

    [Fact]
    public void GalleryFromHomeBeforeAnyStillShowsCharacter1LockedWithBgm10()
    {
        Home();
        var s = Screen(TestWorld.Play("click GalleryButton\n", null));
        // With no still unlocked, the set button and thumbnails are not interactable and show the
        // lock image with collected / total.
        Assert.Contains("Button01: [button, not interactable]", s);
        Assert.Contains("Thumbnail1: [button, not interactable] sprite=ThumbnailLock \"0 / 3\"", s);
        Assert.Contains("Thumbnail2: [button, not interactable] sprite=ThumbnailLock \"0 / 2\"", s);
        Assert.Contains("playing=bgm_010", s);
        Assert.Contains("-- scene loaded: Home", TestWorld.Play("click Thumbnail1\nclick BackButton\n", null));
    }

    [Fact]
    public void StillOfScenarioUnlocksItsSetAndOpensInThumbnail()
    {
        Home();
        CharacterHomeModel.charId = 2;
        // Playing character 2's first chapter through to its still unlocks 1_01.
        TestWorld.Play("click FirstEpisodeButton\nclick Chapter1\nclick DialogButton2\nwait 4\n" + string.Concat(Enumerable.Repeat("tap TapScreen\nwait 3\n", 3)), "CharacterHome");
        var o = TestWorld.Play("click GalleryButton\n", "CharacterHome");
        Assert.Contains("Thumbnail1: [button] sprite=st_002_1_01 \"1 / 3\"", Screen(o));
        o = TestWorld.Play("click Thumbnail1\n", null);
        Assert.Contains("Steel: sprite=st_002_1_01", Screen(o));
        // With only one unlocked still in the set, no right arrow is shown.
        Assert.DoesNotContain("RightAnnounce", Screen(o));
        Assert.Contains("Thumbnail1: [button] sprite=st_002_1_01", Screen(TestWorld.Play("tap BasePanel\n", null)));
        Assert.Contains("CharacterImage: sprite=Character02", Screen(TestWorld.Play("click BackButton\n", null)));
    }

    [Fact]
    public void ThumbnailPagesThroughTheUnlockedStillsOfItsSet()
    {
        Home("1_01", "1_03", "2_01");
        // Paging right from 1_01 skips the locked 1_02 and shows 1_03.
        var o = TestWorld.Play("click GalleryButton\nclick Button02\nclick Thumbnail1\nclick RightAnnounce\n", null);
        Assert.Contains("Steel: sprite=st_002_1_03", Screen(o));
        o = TestWorld.Play("click RightAnnounce\nclick LeftAnnounce\n", null);
        Assert.Contains("Steel: sprite=st_002_1_01", Screen(o));
    }

    [Fact]
    public void GalleryInfoCountsCollectedOfTotalAndOpensSetsWhoseFirstStillIsUnlocked()
    {
        Home("1_02", "1_03", "2_01");
        var info = GalleryModel.getCharGalleryInfo(2);
        // Sets are keyed by their first still, and a set counts as open only when that still is
        // unlocked. So set 1, holding 1_02 and 1_03, stays closed while set 2, holding 2_01,
        // opens.
        Assert.Equal(new[] { "002_1_01", "002_2_01" }, info.thumbList.Keys);
        Assert.Equal(new[] { false, true }, info.thumbList.Values);
        // Each entry is collected and total: 2 of 3 for set 1, 1 of 2 for set 2, and 0 of 3 for
        // character 1's first set.
        Assert.Equal(new[] { 2, 3 }, info.collectList["002_1_01"]);
        Assert.Equal(new[] { 1, 2 }, info.collectList["002_2_01"]);
        Assert.Equal(new[] { 0, 3 }, GalleryModel.getCharGalleryInfo(1).collectList["001_1_01"]);
    }

    [Fact]
    public void SteelIdsMatchTheThumbnailSetNumber()
    {
        Home("1_01", "2_01", "11_01", "1_02");
        GalleryThumbnailModel.charId = 2;
        // The set number must match as a whole, so 11_01 belongs to set 11 and not to set 1.
        Assert.Equal(new List<string> { "1_01", "1_02" }, GalleryThumbnailModel.getSteelIds("002_1_01"));
        Assert.Equal(new List<string> { "11_01" }, GalleryThumbnailModel.getSteelIds("002_11_01"));
    }
}
