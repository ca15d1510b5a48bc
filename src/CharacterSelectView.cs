/*
 * Lists the view items of the character select screen for ViewBase. The background and back button
 * come from the ui/common bundle, and the title image and the five numbered character buttons come
 * from ui/characterselect. The class adds no logic beyond this list.
 */
using UnityEngine;

public class CharacterSelectView : CalbeTia.ViewBase {
    public CharacterSelectView() {
    	var prefab = "ui/characterselect";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("Background", 	    CalbeTia.ViewAssetType.Image,  "ui/common", false),
            new CalbeTia.ViewBase.ViewItem("BackButton", 	CalbeTia.ViewAssetType.Button, "ui/common", true),
            new CalbeTia.ViewBase.ViewItem("TitleImage", 	CalbeTia.ViewAssetType.Image,  prefab, true),
            new CalbeTia.ViewBase.ViewItem("Button01", 	    CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("Button02", 	    CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("Button03", 	    CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("Button04", 	    CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("Button05", 	    CalbeTia.ViewAssetType.Button, prefab, false),
        };
    }
}
