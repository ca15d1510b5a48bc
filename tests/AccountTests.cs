/*
 * Drives account linking end to end. Each test first calls Device, which resets the installed
 * world and the Cognito singleton and points CognitoSync at a cloud folder. The test then plays UI
 * scripts through TestWorld.Play or calls the managers directly. Passing the folder returned by an
 * earlier Device call gives a second device that shares the first one's cloud copy. Link performs
 * the social logins, and the assertions read the saved global data, the cloud files stored under
 * provider/user names, and the state of the connect buttons.
 */
using System;
using System.IO;
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Data;
using CalbeTia.Social;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestWorld;

public class AccountTests
{
    /// <summary>
    /// Its constructor sets instance, so CognitoManager.Instance returns this probe, and Logins
    /// exposes the login providers held by its credentials.
    /// </summary>
    class Probe : CognitoManager
    {
        public Probe() { instance = this; }
        public string[] Logins { get { return credentials.CurrentLoginProviders; } }
    }

    /// <summary>A new device whose cloud copy lives in the folder given (a new one by default).</summary>
    static string Device(string cloud = null)
    {
        TestWorld.Installed();
        CognitoManager.Destroy();
        AccountConnectModel.fromTitle = false;
        // The folder gets a unique name beside the folder of persistentDataPath, so a new device
        // starts with no cloud copy unless an earlier folder is passed in.
        return CognitoSync.Directory = cloud ?? Path.Combine(Path.GetDirectoryName(Settings.persistentDataPath), "cloud-" + Guid.NewGuid().ToString("N"));
    }

    static void Link(int p)
    {
        CognitoManager.Instance.Initialize();
        FacebookManager.Instance.Initialize();
        TwitterManager.Instance.Initialize();
        // Each social login finishes in its callback by authenticating with Cognito. Any p other
        // than the Facebook and Twitter constants adds a fixed Google token instead.
        if (p == CognitoManager.COGNITO_FACEBOOK) FacebookManager.Instance.login(null, null, ok => FacebookManager.Instance.AuthenticateCognito());
        else if (p == CognitoManager.COGNITO_TWITTER) TwitterManager.Instance.login(ok => TwitterManager.Instance.AuthenticateCognito());
        else CognitoManager.Instance.AddGoogleToken("g-player.1");
    }

    /// <summary>
    /// Reads the Button component's enabled flag rather than interactable; the disconnect check
    /// below reads interactable.
    /// </summary>
    static bool Enabled(string name) { return GameObject.Find(name).GetComponent<Button>().enabled; }

    [Fact]
    public void HomeFacebookLinkUploadsSavesAndDisconnectReopens()
    {
        Device();
        var o = TestWorld.Play("click AccountButton\nclick FacebookConnect\nwait 1\n", "Home");
        Assert.Contains(Jp(AccountConnect.ID_COLLABO_SUCCESS), o);
        Assert.Equal(IdentityProviders.Facebook, UserDataManager.LoadGlobal().identityProvider);
        Assert.False(Enabled("FacebookConnect") || Enabled("TwitterConnect"));
        Assert.True(GameObject.Find("DisconnectButton").GetComponent<Button>().interactable);
        // Linking uploads the save, so the cloud file for Facebook user fb-player must hold the
        // save-data key.
        Assert.Contains(CognitoManager.SAVEDATA_KEY, File.ReadAllText(CognitoSync.FileOf(CognitoManager.PROVIDER_FACEBOOK + "/fb-player")));
        // DialogButton1 closes the link result dialog before the disconnect is pressed.
        TestWorld.Play("click DialogButton1\nclick DisconnectButton\n", null);
        Assert.True(Enabled("FacebookConnect") && Enabled("TwitterConnect"));
        Assert.False(CognitoManager.Instance.isCooperation());
        Assert.Equal(IdentityProviders.None, UserDataManager.LoadGlobal().identityProvider);
    }

    [Fact]
    public void TitleTwitterLinkReplacesLocalSavesWithCloudCopy()
    {
        var cloud = Device();
        TestWorld.Play("", "Home");
        // The first device sets a name and then links Twitter, which puts this global data in the
        // cloud.
        UserData.global.userName = "Cloud";
        UserData.SaveGlobal();
        TestWorld.Play("click AccountButton\nclick TwitterConnect\nwait 1\n", null);
        Device(cloud);
        // A second device sharing the cloud links from the title; the cloud copy replaces the
        // local one, so the name reads Cloud.
        var o = TestWorld.Play("click AccountConnectButton\nclick TwitterConnect\nwait 1\nclick DialogButton1\nclick BackButton\n");
        Assert.Contains(Jp(AccountConnect.ID_DATAOVER_COMPLETE), o);
        Assert.Equal("Cloud", UserDataManager.LoadGlobal().userName);
        Assert.Contains("scene loaded: Title", At(o, "click BackButton"));
        Device(cloud);
        // A third device signs in as a different Twitter user who has no cloud copy, so the title
        // reports no data.
        TwitterLogin.UserName = "tw-newcomer";
        o = TestWorld.Play("click AccountConnectButton\nclick TwitterConnect\nwait 1\n");
        Assert.Contains(Jp(AccountConnect.ID_NODATA), o);
    }

    [Theory]
    [InlineData("FacebookConnect", false)]
    [InlineData("TwitterConnect", false)]
    [InlineData("FacebookConnect", true)]
    public void FailedLoginOrSyncShowsErrorAndStaysUnlinked(string button, bool syncFails)
    {
        Device();
        // When syncFails is false, both logins answer Error and the auth-failed text is expected.
        // When it is true, login succeeds and the sync fails instead. In both cases no provider is
        // stored.
        FacebookLogin.Answer = TwitterLogin.Answer = syncFails ? SignInAnswer.Success : SignInAnswer.Error;
        CognitoSync.Fails = syncFails;
        var o = TestWorld.Play("click AccountButton\nclick " + button + "\nwait 1\n", "Home");
        Assert.Contains(Jp(syncFails ? AccountConnect.ID_SYNC_FAILED : AccountConnect.ID_AUTH_FAILED), o);
        Assert.Equal(IdentityProviders.None, UserDataManager.LoadGlobal().identityProvider);
        Assert.False(CognitoManager.Instance.isCooperation());
    }

    [Fact]
    public void OptionsBackUploadsOnlyWhileLinked()
    {
        var cloud = Device();
        TestWorld.Play("click ConfigButton\nslide BGMSlider 0.2\nclick BackButton\n", "Home");
        // Before any link, leaving the options creates no cloud folder at all.
        Assert.False(Directory.Exists(cloud));
        TestWorld.Play("click AccountButton\nclick FacebookConnect\nwait 1\nclick DialogButton1\nclick BackButton\nclick ConfigButton\nslide BGMSlider 0.8\nclick BackButton\nwait 1\n", null);
        // After a Facebook link the new volume 0.8 reaches the cloud file; \W+ accepts whatever
        // separators stand between the key and the value.
        Assert.Matches("bgmVolume\\W+0\\.8", File.ReadAllText(CognitoSync.FileOf(CognitoManager.PROVIDER_FACEBOOK + "/fb-player")));
    }

    [Theory]
    [InlineData(CognitoManager.COGNITO_FACEBOOK, CognitoManager.PROVIDER_FACEBOOK)]
    [InlineData(CognitoManager.COGNITO_TWITTER, CognitoManager.PROVIDER_TWITTER)]
    [InlineData(CognitoManager.COGNITO_GOOGLE, CognitoManager.PROVIDER_GOOGLE)]
    public void CooperationPerProviderOneAtATime(int first, string provider)
    {
        Device();
        var m = new Probe();
        m.Initialize();
        Assert.False(m.isCooperation());
        // Cycles through the three provider values starting at first. With first 2 the loop links
        // (2+0-1)%3+1=2, then 3, then (2+2-1)%3+1=1. Only the first provider linked may remain in
        // Logins.
        for (int i = 0; i < 3; i++) Link((first + i - 1) % 3 + 1);
        Assert.True(m.isCooperation());
        Assert.Equal(new[] { provider }, m.Logins);
        m.logOut();
        Assert.False(m.isCooperation());
    }

    [Fact]
    public void LoadCognitoKeepsLocalGoodsAndRemovesSlotsEmptyInCloud()
    {
        var cloud = Device();
        TestWorld.Play("", "Home");
        Link(CognitoManager.COGNITO_TWITTER);
        // SaveCognito puts the first device's data in the cloud, and one engine frame runs before
        // the second device starts.
        UserDataManager.SaveCognito();
        Engine.Frame();
        Device(cloud);
        TestWorld.Play("", "Home");
        // The second device gains goods and a slot 3 that the cloud copy does not have.
        UserData.global.AddGoods("story_01_01");
        UserData.SaveGlobal();
        UserData.Save(3);
        Link(CognitoManager.COGNITO_TWITTER);
        Engine.Frame();
        // Loading the cloud copy keeps the local goods but deletes slot 3, because that slot is
        // empty in the cloud.
        Assert.True(UserDataManager.LoadCognito());
        Assert.Contains("story_01_01", UserData.global.goods.Keys);
        Assert.False(UserDataManager.ExistsGame(3));
    }
}
