/*
 * Builds the character home screen for CharacterHomeModel.charId. Initialize fills the character
 * image and name, and createProfile builds a profile window from code on demand. The window is
 * kept in profileObj: building it again destroys the old one first, and its close button destroys
 * it and clears the field. The window is not parented here, so the caller has to place it.
 */
using CalbeTia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラホームビュー。キャラクターの画像と名前、各ボタン、プロフィールウィンドウ。
/// </summary>
public class CharacterHomeView : CalbeTia.ViewBase
{
    /// <summary>
    /// プロフィール文のテキストID（"0017-" + キャラクター番号4桁）
    /// </summary>
    private const string ID_PROFILE = "0017-{0:D4}";

    /// <summary>
    /// プロフィールウィンドウ（createProfileで作成）
    /// </summary>
    public GameObject profileObj;

    public CharacterHomeView()
    {
        var prefab = "ui/characterhome";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("Background",         CalbeTia.ViewAssetType.Image,  prefab, false),
            new CalbeTia.ViewBase.ViewItem("BackButton",         CalbeTia.ViewAssetType.Button, "ui/common", true),
            new CalbeTia.ViewBase.ViewItem("FirstEpisodeButton", CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("MainStoryButton",    CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("GalleryButton",      CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("ProfileButton",      CalbeTia.ViewAssetType.Button, prefab, true),
        };
    }

    public override void Initialize()
    {
        // The sprite name pads the ID to two digits, so charId 3 loads Character03 from the
        // ui/characterhome bundle.
        Find("CharacterImage").GetComponent<Image>().sprite =
            AssetBundleManager.LoadAsset<Sprite>("ui/characterhome", string.Format("Character{0:D2}", CharacterHomeModel.charId));
        Find("NameText").GetComponent<Text>().text = HomeModel.GetNameText(CharacterHomeModel.charId, UserData.global.mainLanguage);
    }

    /// <summary>
    /// プロフィールウィンドウを作成する（名前とプロフィール文、閉じるボタン）
    /// 親の設定は呼び出し側が行う
    /// </summary>
    public void createProfile()
    {
        // Only one profile window exists at a time.
        if (profileObj != null)
        {
            Destroy(profileObj);
        }
        var lang = UserData.global.mainLanguage;

        profileObj = new GameObject("ProfileWindow", typeof(RectTransform), typeof(Image));
        profileObj.GetComponent<Image>().sprite = AssetBundleManager.LoadAsset<Sprite>("ui/characterhome", "ProfileWindow");

        CreateText(profileObj, "ProfileName", HomeModel.GetNameText(CharacterHomeModel.charId, lang));
        // ID_PROFILE pads the ID to four digits, so charId 3 gives the text ID 0017-0003.
        CreateText(profileObj, "ProfileText", Localization.GetText(string.Format(ID_PROFILE, CharacterHomeModel.charId), lang));

        var close = CreateButton(profileObj, "ProfileCloseButton", () =>
        {
            // Clearing the field lets the next createProfile skip its destroy step.
            Destroy(profileObj);
            profileObj = null;
        });
        close.GetComponent<Image>().sprite = AssetBundleManager.LoadAsset<Sprite>("ui/characterhome", "ProfileCloseButton");
    }
}
