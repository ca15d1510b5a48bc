/*
 * Lists the two view items of the help screen: the title image from ui/help and the shared close
 * button from ui/common.
 */
using UnityEngine;

public class HelpView : CalbeTia.ViewBase {
    public HelpView() {
    	var prefab = "ui/help";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("TitleImage", 	CalbeTia.ViewAssetType.Image,  prefab, true),
            new CalbeTia.ViewBase.ViewItem("CloseButton", 	CalbeTia.ViewAssetType.Button, "ui/common", true),
        };
    }
}
