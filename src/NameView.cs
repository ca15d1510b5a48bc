/*
 * Lists this view's two items, a title image and a decision button, both taken from the "ui/name"
 * prefab with the true flag.
 */
using UnityEngine;

public class NameView : CalbeTia.ViewBase {
    public NameView() {
    	var prefab = "ui/name";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("TitleImage", 	    CalbeTia.ViewAssetType.Image,  prefab, true),
            new CalbeTia.ViewBase.ViewItem("DecisionButton", 	CalbeTia.ViewAssetType.Button, prefab, true),
        };
    }
}
