/*
 * Builds the home screen around one character: the last saved one, or character 1 when nothing is
 * saved. Initialize instantiates that character's parts prefab under MainCanvas and fills in its
 * name and message in the user's main language. InitView hides the base method with new so that a
 * language change also refreshes the name and message. It runs only when called through a
 * HomeView-typed reference.
 */
using CalbeTia;
using CalbeTia.NovelEngine;
using UnityEngine;
using UnityEngine.UI;

public class HomeView : CalbeTia.ViewBase {
    public HomeView() {
    	var prefab = "ui/home";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("Background", 	    CalbeTia.ViewAssetType.Image,  prefab, false),
            new CalbeTia.ViewBase.ViewItem("StoryButton", 	    CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("ContinueButton", 	CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("LoadButton", 	    CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("GalleryButton", 	CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("PrologueButton", 	CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("ConfigButton", 	    CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("AccountButton", 	CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("HelpButton", 	    CalbeTia.ViewAssetType.Button, prefab, true),
        };
    }

    public override void Initialize(){
        ShowCharacter();
        ShowMessage(UserData.global.mainLanguage);
    }

    /// <summary>
    /// ビューアイテムとキャラクターのメッセージを指定言語で設定します (オプションで言語を変えたとき)
    /// </summary>
    /// <param name="lang">言語</param>
    public new void InitView(SystemLanguage lang)
    {
        base.InitView(lang);
        ShowMessage(lang);
    }

    /// <summary>
    /// ホームのキャラクター (まだセーブがなければ1人目)
    /// </summary>
    private int CharId()
    {
        int charId = SaveLoadModel.getLastSavedCharId();
        // A result of 0 means nothing is saved, so the first character is shown.
        return charId == 0 ? 1 : charId;
    }

    /// <summary>
    /// キャラクターを今の時間帯の表情 (home_character のパーツ指定) で表示します
    /// </summary>
    private void ShowCharacter()
    {
        int charId = CharId();
        // Character IDs become four-digit keys, so charId 3 reads PartsData["0003"].
        string imageId = string.Format("{0:D4}", charId);
        string[] characterData = HomeModel.GetCharacterData(charId);
        string[] partsRow = Character.PartsData[imageId];

        // The second column of the parts row names the prefab in the character_prefab bundle, and
        // characterData[1] is passed on to LoadPartsImage.
        GameObject prefab = AssetBundleManager.LoadAsset<GameObject>("character_prefab", partsRow[1]);
        GameObject imageObj = Instantiate(prefab, Find("MainCanvas").transform);
        imageObj.name = "CharacterImage";
        Character.LoadPartsImage(imageObj, Character.LoadImage(imageId), partsRow, characterData[1]);
        Character.Resize(imageId, 1, 0, imageObj.GetComponent<RectTransform>());
    }

    /// <summary>
    /// キャラクターの今の時間帯の名前とメッセージを表示します
    /// </summary>
    /// <param name="lang">言語</param>
    private void ShowMessage(SystemLanguage lang)
    {
        int charId = CharId();
        Find("NameText").GetComponent<Text>().text = HomeModel.GetNameText(charId, lang);
        Find("MessageText").GetComponent<Text>().text = HomeModel.GetMessageText(charId, lang);
    }
}
