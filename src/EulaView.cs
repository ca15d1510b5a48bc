/*
 * Lists the view items of the license agreement screen: a shared background from ui/common, plus
 * the title image and the agree and disagree buttons from ui/eula.
 */
using UnityEngine;

public class EulaView : CalbeTia.ViewBase {
    public EulaView() {
    	var prefab = "ui/eula";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("Background", 	    CalbeTia.ViewAssetType.Image,  "ui/common", false),
            new CalbeTia.ViewBase.ViewItem("TitleImage", 	    CalbeTia.ViewAssetType.Image,  prefab, true),
            new CalbeTia.ViewBase.ViewItem("AgreeButton", 	    CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("DisagreeButton", 	CalbeTia.ViewAssetType.Button, prefab, true),
        };
    }
}
