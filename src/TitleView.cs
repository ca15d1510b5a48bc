/*
 * Lists the title screen's five items from "ui/title": background, logo, and the start, account
 * connect and notice buttons TitleController wires; only the background has the false flag.
 */
using UnityEngine;

public class TitleView : CalbeTia.ViewBase {
    public TitleView() {
    	var prefab = "ui/title";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("Background", 	        CalbeTia.ViewAssetType.Image,  prefab, false),
            new CalbeTia.ViewBase.ViewItem("TitleLogo", 	        CalbeTia.ViewAssetType.Image,  prefab, true),
            new CalbeTia.ViewBase.ViewItem("StartButton", 	        CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("AccountConnectButton", CalbeTia.ViewAssetType.Button, prefab, true),
            new CalbeTia.ViewBase.ViewItem("NoticeButton", 	    CalbeTia.ViewAssetType.Button, prefab, true),
        };
    }
}
