/*
 * Shows one character's gallery as pages of four thumbnails and opens the still list of a tapped
 * set. ChangePanel stores the character in GalleryModel, disables that character's button and
 * loads its thumbnail keys in master order. ShowPage then fills the four slots for
 * GalleryModel.pageId. moveObject turns pages, and a tap hands the chosen key to
 * GalleryThumbnailModel before loading that scene. Character and page live in static GalleryModel
 * fields, so reopening the screen returns to them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CalbeTia.Input;
using CalbeTia.NovelEngine;

public class GalleryView : CalbeTia.ViewBase {
    /// <summary>
    /// 1ページのサムネイル数 ("Thumbnail1".."Thumbnail4")
    /// </summary>
    private const int PAGE_THUMBNAIL = 4;

    /// <summary>
    /// 表示中のキャラクターのギャラリー情報
    /// </summary>
    private GalleryModel.galleryCharData info;

    /// <summary>
    /// サムネイルのキー ("002_1_01" など、マスターの順)
    /// </summary>
    private List<string> thumbKeys;

    public GalleryView() {
        var prefab = "ui/gallery";
        viewItems = new CalbeTia.ViewBase.ViewItem[] {
            new CalbeTia.ViewBase.ViewItem("BackButton", 	    CalbeTia.ViewAssetType.Button, "ui/common", true),
            new CalbeTia.ViewBase.ViewItem("TitleImage", 	    CalbeTia.ViewAssetType.Image,  prefab, true),
            new CalbeTia.ViewBase.ViewItem("Button01", 	        CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("Button02", 	        CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("Button03", 	        CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("Button04", 	        CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("Button05", 	        CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("LeftAnnounce", 	    CalbeTia.ViewAssetType.Button, prefab, false),
            new CalbeTia.ViewBase.ViewItem("RightAnnounce", 	CalbeTia.ViewAssetType.Button, prefab, false),
        };
    }

    public override void Initialize(){
        for (int i = 0; i < PAGE_THUMBNAIL; i++)
        {
            int index = i;
            // index copies i, so each listener gets its own slot number from 0 to 3 rather than
            // the loop's final value.
            Find("Thumbnail" + (i + 1)).GetComponent<Button>().onClick.AddListener(delegate {
                OnThumbnailClick(index);
            });
        }
        // 前回のキャラクターとページ (GalleryModel.pageId) で表示する
        ChangePanel(string.Format("Button0{0}", GalleryModel.charId), GalleryModel.charId);
    }

    /// <summary>
    /// キャラクターを切り替える. 選択中のキャラクターボタンは押せなくする.
    /// </summary>
    public void ChangePanel(string buttonName, int charId)
    {
        GalleryModel.charId = charId;
        // The character buttons are fixed as Button01 to Button05, and only the one whose name
        // matches buttonName becomes non-interactable. For example, charId 2 disables Button02.
        for (int i = 1; i <= 5; i++)
        {
            string name = string.Format("Button0{0}", i);
            Find(name).GetComponent<Button>().interactable = name != buttonName;
        }

        info = GalleryModel.getCharGalleryInfo(charId);
        // GalleryModel.pageId is kept when switching characters. ShowPage hides any slot whose
        // index passes the end of the new key list.
        thumbKeys = info.thumbList.Keys.ToList();
        ShowPage();
    }

    /// <summary>
    /// ページを送る. Left は次のページ, Right は前のページ.
    /// </summary>
    public void moveObject(SlideDirection direction)
    {
        // The last page is (count-1)/4, so 9 keys give pages 0 to 2. MovePage receives this bound.
        GalleryModel.pageId = MovePage(GalleryModel.pageId, (thumbKeys.Count - 1) / PAGE_THUMBNAIL, direction);
        ShowPage();
    }

    /// <summary>
    /// ページのサムネイルを表示する. 開放済みはサムネイル画像, 未開放はロック画像,
    /// どちらも「取得枚数 / 全体の枚数」.
    /// </summary>
    void ShowPage()
    {
        var lockSprite = CalbeTia.AssetBundleManager.LoadAsset<Sprite>("ui/gallery", "ThumbnailLock");
        for (int i = 0; i < PAGE_THUMBNAIL; i++)
        {
            var thumbnail = Find("Thumbnail" + (i + 1));
            // For example, slot 2 on page 1 reads key index 1*4+2 = 6.
            int index = GalleryModel.pageId * PAGE_THUMBNAIL + i;
            thumbnail.SetActive(index < thumbKeys.Count);
            if (index >= thumbKeys.Count)
            {
                continue;
            }

            var key = thumbKeys[index];
            var isOpen = info.thumbList[key];
            var count = info.collectList[key];
            // Unopened sets show the lock sprite and cannot be tapped, so OnThumbnailClick runs
            // only for opened sets. The label shows the two collectList entries, for example 3 /
            // 5.
            thumbnail.GetComponent<Image>().sprite = isOpen ? LoadSteel(key) : lockSprite;
            thumbnail.GetComponent<Button>().interactable = isOpen;
            thumbnail.GetComponentInChildren<Text>().text = string.Format("{0} / {1}", count[0], count[1]);
        }
    }

    /// <summary>
    /// "002_1_01" のスチル (steel/st_002_1_01)
    /// </summary>
    Sprite LoadSteel(string key)
    {
        // The key is split at its first underscore only, so 002_1_01 gives 002 and 1_01. int.Parse
        // then turns 002 into 2, and Steel.I.Load receives {2, 1_01}.
        var ids = key.Split(new char[] { '_' }, 2);
        return Steel.I.Load<Sprite>(new string[] { int.Parse(ids[0]).ToString(), ids[1] });
    }

    /// <summary>
    /// 開放済みのサムネイルからそのセットのスチル一覧を開く
    /// </summary>
    void OnThumbnailClick(int index)
    {
        GalleryThumbnailModel.charId = GalleryModel.charId;
        // The slot number is turned back into a key with the same page formula that ShowPage uses.
        GalleryThumbnailModel.charThumbnail = thumbKeys[GalleryModel.pageId * PAGE_THUMBNAIL + index];
        CalbeTia.SceneManager.fromScene = "Gallery";
        CalbeTia.SceneManager.LoadScene("GalleryThumbnail");
    }
}
