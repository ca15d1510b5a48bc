/*
 * Sets up the dialog's items and, in Initialize, shows the purchase button, message and item name
 * only in purchase or all mode. GoodsName looks the id up in the data/goods table and takes the
 * column for the main language. When no name is found, it falls back to the id.
 */
using CalbeTia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// シェア/購入ダイアログのビュー。購入モードと全モードでは購入ボタンと商品名を表示する。
/// </summary>
public class ShareDialogView : CalbeTia.ViewBase
{
    /// <summary>
    /// 購入の案内文のテキストID
    /// </summary>
    public const string ID_PURCHASE_MSG = "0020-0001";

    public ShareDialogView()
    {
        var prefab = "ui/sharedialog";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("ShareDialogBackground", CalbeTia.ViewAssetType.Image,  prefab, false),
            new CalbeTia.ViewBase.ViewItem("PurchaseButton",        CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("CloseButton",           CalbeTia.ViewAssetType.Button, "ui/common", true),
            new CalbeTia.ViewBase.ViewItem("MessageText",           CalbeTia.ViewAssetType.Text,   prefab, ID_PURCHASE_MSG, true),
        };
    }

    public override void Initialize()
    {
        bool purchase = ShareDialogModel.mode == ShareDialogModel.MODE_PURCHASE || ShareDialogModel.mode == ShareDialogModel.MODE_ALL;
        Find("PurchaseButton").SetActive(purchase);
        Find("MessageText").SetActive(purchase);
        // ItemNameText is found by name, not listed as a view item; outside the purchase modes it
        // is emptied.
        Find("ItemNameText").GetComponent<Text>().text = purchase ? GoodsName(ShareDialogModel.purchaseId) : string.Empty;
    }

    /// <summary>
    /// グッズ名（data/goods の名前の列。無ければIDのまま）
    /// </summary>
    private string GoodsName(string id)
    {
        string[] row;
        int index = Localization.LangToIndex(UserData.global.mainLanguage);
        // Column 0 is the key, so language index n reads column n + 1; index 1 needs a row of at
        // least 3 entries. A missing or too-short row returns the id, and a null id returns null.
        if (id == null || !CalbeTia.Text.Loader.IndexedTab("data", "goods", 0).TryGetValue(id, out row) || row.Length <= index + 1)
        {
            return id;
        }
        return row[index + 1];
    }
}
