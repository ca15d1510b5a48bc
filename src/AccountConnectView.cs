/*
 * Drives the account-linking screen. The constructor lists the screen's assets and the provider
 * names, and Initialize passes the stored identity provider to ChangeStatus. ChangeStatus switches
 * each provider button between a pressed, disabled look and a normal, clickable look, loading each
 * sprite from a language-specific bundle. It then sets whether the disconnect button can be
 * pressed.
 */
using System.Collections.Generic;
using CalbeTia.NovelEngine.Data;
using UnityEngine;
using UnityEngine.UI;

public class AccountConnectView : CalbeTia.ViewBase {
    private Dictionary<int, string> target;
    public AccountConnectView() {
    	// Only the names are read: each one plus "Connect" is the name of a button listed below,
    	// so adding a provider here needs a matching button and sprites.
    	target = new Dictionary<int, string>() {
            {(int) IdentityProviders.Facebook, "Facebook"},
            {(int) IdentityProviders.Twitter,  "Twitter"},
        };
    	var prefab = "ui/accountconnect";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("BackButton", 	    CalbeTia.ViewAssetType.Button, "ui/common", true),
            new CalbeTia.ViewBase.ViewItem("TitleImage", 	    CalbeTia.ViewAssetType.Image, prefab, true),
            new CalbeTia.ViewBase.ViewItem("FacebookConnect", 	CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("TwitterConnect", 	CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("DisconnectBtnText", CalbeTia.ViewAssetType.Text, prefab, AccountConnect.ID_UNLINK_SNS, true),
            new CalbeTia.ViewBase.ViewItem("Caution", 	        CalbeTia.ViewAssetType.Text,   prefab, AccountConnect.ID_CAUTION, true),
        };

    }

    public override void Initialize(){
        ChangeStatus(UserData.global.identityProvider);
    }

    /// <summary>
    /// SNSステータスを変更します
    /// </summary>
    /// <param name="select">Select.</param>
    public void ChangeStatus(IdentityProviders select)
    {
        Debug.Log("select::" + select);
        // Falls back to English when the user's language yields no short code, because the bundle
        // and sprite names below need the suffix.
        var lang = CalbeTia.Localization.LangToShort(UserData.global.mainLanguage);
        if (lang == null) {
            lang = CalbeTia.Localization.LangToShort(SystemLanguage.English);
        }
        // Any value above zero locks every button in target, not only the linked provider's
        // button.
        if (select > 0)
        {
            foreach (KeyValuePair<int, string> data in target)
            {
                Find(data.Value + "Connect").GetComponent<Button>().enabled = false;
                // 連携済みの場合は画像をpressにする
                Find(data.Value + "Connect").GetComponent<Image>().sprite = CalbeTia.AssetBundleManager.LoadAsset<Sprite>(string.Format("ui/accountconnect_{0}", lang), data.Value + "Connect_press_" + lang);
            }
        }
        else
        {
            foreach (KeyValuePair<int, string> data in target)
            {
                Find(data.Value + "Connect").GetComponent<Button>().enabled = true;
                Find(data.Value + "Connect").GetComponent<Image>().sprite = CalbeTia.AssetBundleManager.LoadAsset<Sprite>(string.Format("ui/accountconnect_{0}", lang), data.Value + "Connect_" + lang);
            }
        }

        // 解除ボタンの有効無効切り替え
        Find("DisconnectButton").GetComponent<Button>().interactable = false;
        // This reads the stored provider rather than the select argument, so the disconnect button
        // follows saved data even when ChangeStatus is called with another value.
        if (UserData.global.identityProvider != IdentityProviders.None)
        {
            Find("DisconnectButton").GetComponent<Button>().interactable = true;
        }


    }

}
