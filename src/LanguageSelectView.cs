/*
 * Lets the user pick Japanese, English or Spanish from three buttons and exposes the choice
 * through SelectedLanguage. The buttons dictionary maps each button name to its language.
 * Initialize wires each button to Select and preselects the user's main language. Select stores
 * the language and passes the dictionary to SelectButton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelectView : CalbeTia.ViewBase {
    /// <summary>
    /// 言語ボタンの名前と言語
    /// </summary>
    private Dictionary<string, SystemLanguage> buttons;

    /// <summary>
    /// 選択中の言語
    /// </summary>
    private SystemLanguage selected;

    public LanguageSelectView() {
        buttons = new Dictionary<string, SystemLanguage>() {
            {"JapaneseButton", SystemLanguage.Japanese},
            {"EnglishButton",  SystemLanguage.English},
            {"SpanishButton",  SystemLanguage.Spanish},
        };
    	var prefab = "ui/languageselect";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("Background", 	    CalbeTia.ViewAssetType.Image,  prefab, false),
            new CalbeTia.ViewBase.ViewItem("JapaneseButton", 	CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("EnglishButton", 	CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("SpanishButton", 	CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("Submit", 	        CalbeTia.ViewAssetType.Button, prefab, false),
        };
    }

    public override void Initialize(){
        foreach (KeyValuePair<string, SystemLanguage> data in buttons)
        {
            // language is copied for each entry, so each listener keeps its own value.
            var language = data.Value;
            Find(data.Key).GetComponent<Button>().onClick.AddListener(() => Select(language));
        }
        // 端末の言語が選べない言語の場合は英語を選択しておく
        var lang = UserData.global.mainLanguage;
        if (CalbeTia.Localization.LangToShort(lang) == null) {
            lang = SystemLanguage.English;
        }
        Select(lang);
    }

    /// <summary>
    /// 選択中の言語を返します
    /// </summary>
    public SystemLanguage SelectedLanguage()
    {
        return selected;
    }

    /// <summary>
    /// 言語を選択します (選択中のボタンは押せなくする)
    /// </summary>
    /// <param name="language">Language.</param>
    private void Select(SystemLanguage language)
    {
        // selected is set before the buttons change, so SelectedLanguage returns the latest
        // choice. Before Initialize runs, it holds the enum's default value.
        selected = language;
        SelectButton(buttons, language);
    }
}
