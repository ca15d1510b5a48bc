/*
 * Lists this view's two items: a title image from the "ui/title" prefab and a close button from
 * the shared "ui/common" prefab.
 */
using UnityEngine;

public class NoticeView : CalbeTia.ViewBase {
    public NoticeView() {
    	var prefab = "ui/title";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("TitleImage", 	CalbeTia.ViewAssetType.Image,  prefab, true),
            new CalbeTia.ViewBase.ViewItem("CloseButton", 	CalbeTia.ViewAssetType.Button, "ui/common", true),
        };
    }
}
