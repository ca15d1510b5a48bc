/// <summary>
/// Lists two items: a back button from the shared "ui/common" prefab and a title image from the
/// "ui/scenariolog" prefab.
/// </summary>
public class ScenarioLogView : CalbeTia.ViewBase {
    public ScenarioLogView() {
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("BackButton", 	    CalbeTia.ViewAssetType.Button, "ui/common", true),
            new CalbeTia.ViewBase.ViewItem("TitleImage", 	    CalbeTia.ViewAssetType.Image,  "ui/scenariolog", true),
        };
    }
}
