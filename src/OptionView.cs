/*
 * Shows stored option values on three sliders and two groups of language buttons. Initialize
 * copies the global user settings into an OptionModel.KeepData and passes it to setInitialize.
 * setInitialize sets the slider values and calls ChangeButtonStatus once per group.
 * ChangeButtonStatus picks that group's name-to-language table and hands it, with the chosen
 * language, to the base class's SelectButton. The sliders are found by name but are not listed
 * among the view items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionView : CalbeTia.ViewBase {
    /// <summary>
    /// メイン言語のボタン (グループ1)
    /// </summary>
    private Dictionary<string, SystemLanguage> mainButtons;
    /// <summary>
    /// 副言語のボタン (グループ2)
    /// </summary>
    private Dictionary<string, SystemLanguage> subButtons;

    public OptionView() {
        // Keys are the names of the MainLang view items below, and ChangeButtonStatus passes this
        // table for group 1.
        mainButtons = new Dictionary<string, SystemLanguage>() {
            {"MainLangJpnButton", SystemLanguage.Japanese},
            {"MainLangEngButton", SystemLanguage.English},
            {"MainLangSpaButton", SystemLanguage.Spanish},
        };
        // The same three languages for group 2, under the SubLang button names.
        subButtons = new Dictionary<string, SystemLanguage>() {
            {"SubLangJpnButton", SystemLanguage.Japanese},
            {"SubLangEngButton", SystemLanguage.English},
            {"SubLangSpaButton", SystemLanguage.Spanish},
        };
    	var prefab = "ui/option";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("BackButton", 	    CalbeTia.ViewAssetType.Button, "ui/common", true),
            new CalbeTia.ViewBase.ViewItem("TitleImage", 	    CalbeTia.ViewAssetType.Image,  prefab, true),
            new CalbeTia.ViewBase.ViewItem("InitializeButton", 	CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("UserNameChgButton", CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("RestoreButton", 	CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("MainLangJpnButton", CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("MainLangEngButton", CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("MainLangSpaButton", CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("SubLangJpnButton", 	CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("SubLangEngButton", 	CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("SubLangSpaButton", 	CalbeTia.ViewAssetType.Button, prefab, false),
        };
    }

    public override void Initialize(){
        // テキスト速度のスライダーは 0～100 (初期値 UserData.TEXT_SPEED)
        Find("TextSpeedSlider").GetComponent<Slider>().maxValue = 100;

        // 保存されている値を表示する
        OptionModel.KeepData data = new OptionModel.KeepData();
        // Copies the stored global values into a KeepData, so showing them goes through the same
        // setInitialize path as any other KeepData.
        data.bgmVolume = UserData.global.bgmVolume;
        data.seVolume = UserData.global.seVolume;
        data.textSpeed = UserData.global.textSpeed;
        data.mainLang = UserData.global.mainLanguage;
        data.subLang = UserData.global.subLanguage;
        setInitialize(data);
    }

    /// <summary>
    /// 選択中の言語のボタンを押せなくします
    /// </summary>
    /// <param name="group">1:メイン言語 2:副言語</param>
    /// <param name="language">選択中の言語</param>
    public void ChangeButtonStatus(int group, SystemLanguage language)
    {
        // Any group other than 1, such as 0 or 3, gets the sub-language table.
        SelectButton(group == 1 ? mainButtons : subButtons, language);
    }

    /// <summary>
    /// スライダーと言語ボタンに設定値を表示します
    /// </summary>
    /// <param name="data">設定値</param>
    public void setInitialize(OptionModel.KeepData data)
    {
        Find("BGMSlider").GetComponent<Slider>().value = data.bgmVolume;
        Find("SESlider").GetComponent<Slider>().value = data.seVolume;
        // Initialize raised TextSpeedSlider's maxValue to 100 before this. A Unity slider clamps
        // value to its range, so with the default max of 1 a stored speed of 50 would show as 1.
        Find("TextSpeedSlider").GetComponent<Slider>().value = data.textSpeed;
        // Group 1 is the main language and group 2 the sub language, matching the two tables.
        ChangeButtonStatus(1, data.mainLang);
        ChangeButtonStatus(2, data.subLang);
    }
}
