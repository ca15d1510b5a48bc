using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CalbeTia.Input;
using CalbeTia.NovelEngine;

public class GalleryThumbnailView : CalbeTia.ViewBase {
    /// <summary>
    /// 開放済みのスチルID ("1_01" など)
    /// </summary>
    private List<string> steelIds;

    /// <summary>
    /// 表示中のスチルの番号
    /// </summary>
    private int index = 0;

    public GalleryThumbnailView() {
        var prefab = "ui/gallerythumbnail";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("LeftAnnounce", 	    CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("RightAnnounce", 	CalbeTia.ViewAssetType.Button, prefab, false),
        };
    }

    /// <summary>
    /// Shows the first unlocked still of the set; the page buttons show only when there are two
    /// or more (GalleryThumbnailModel.buttonFlg).
    /// </summary>
    public override void Initialize(){
        steelIds = GalleryThumbnailModel.getSteelIds(GalleryThumbnailModel.charThumbnail);
        steelIds.Sort(string.CompareOrdinal);

        GalleryThumbnailModel.buttonFlg = steelIds.Count > 1;
        Find("LeftAnnounce").SetActive(GalleryThumbnailModel.buttonFlg);
        Find("RightAnnounce").SetActive(GalleryThumbnailModel.buttonFlg);

        ShowSteel();
    }

    /// <summary>
    /// スチルを送る. Left は次, Right は前.
    /// </summary>
    public void moveObject(SlideDirection direction)
    {
        index = MovePage(index, steelIds.Count - 1, direction);
        ShowSteel();
    }

    void ShowSteel()
    {
        var ids = new string[] { GalleryThumbnailModel.charId.ToString(), steelIds[index] };
        Find("Steel").GetComponent<Image>().sprite = Steel.I.Load<Sprite>(ids);
    }
}
