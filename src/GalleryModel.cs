/*
 * Builds the gallery view data for one character by comparing the master gallery list with the
 * image IDs the user has unlocked through stories. Master keys ending in "_01" stand for one
 * thumbnail per group, and getMasterCount groups keys by their second underscore-separated
 * segment. The result pairs each group thumbnail with an unlocked flag and with an owned/total
 * count. The static charId, fromHome and pageId keep navigation state between screens.
 */
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Data;
using CalbeTia.NovelEngine.MasterEx;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GalleryModel : ModelBase
{
    //キャラクター番号
    public static int charId { get; set; } = 0;

    //ギャラリーページからシナリオをみた際にstashへ戻ってくるよう
    //フラグを立てる
    public static bool fromHome { get; set; } = false;

    //選択したページの番号（ギャラリートップ画面に戻るときの初期表示控え）
    public static int pageId { get; set; } = 0;

    //コンストラクタ
    public GalleryModel()
    {
        //キャラ番号が未取得の場合は１を設定
        GalleryModel.charId = (GalleryModel.charId == 0) ? 1 : GalleryModel.charId;
        GalleryModel.pageId = (GalleryModel.pageId == 0) ? 0 : GalleryModel.pageId;
    }

    public struct galleryCharData
    {
        //全ての参照枚数(Thumbiewを生成する際のアイテムID生成、及びアイテムの枚数)
        //<string(key),存在フラグ>
        public Dictionary<string, bool> thumbList;
        //コレクトした枚数を保持
        //Thumbview表示用　<string(key),取得枚数/全体の枚数>
        public Dictionary<string, int[]> collectList;
    }
    public static galleryCharData getCharGalleryInfo(int charId)
    {
        galleryCharData returnData = new galleryCharData();

        Dictionary<int, List<string>> charGalleryList = new Dictionary<int, List<string>>();

        //ストーリー開放状況を取得
        Dictionary<int, CharacterGlobalData> storyReleaseData = UserData.global.character;
        foreach (var item in storyReleaseData)
        {
            // Dictionary.Add throws on a duplicate key, so each character must appear only once in
            // the user data.
            charGalleryList.Add(item.Value.charId, item.Value.steelId);
        }

        //キャラごとの全体差分リスト生成用配列　
        List<string> characterGallery = new List<string>();

        //選択したキャラ番号でマスタを検索してリストを生成
        string[] masterGalleryList = CalbeTia.NovelEngine.Master.LoadGallery(charId);
        Dictionary<string, int> galleryTemp = new Dictionary<string, int>();
        foreach (string _gallery in masterGalleryList)
        {
            //キーが「_01」（キャラ毎全体表示用サムネイル）となっている要素を抜き出す
            //全体の枚数も一緒にカウント
            if (_gallery.EndsWith("_01"))
            {
                int count = getMasterCount(_gallery, masterGalleryList);
                // The stored value is the group's total. For example, master keys 001_03_01,
                // 001_03_02 and 001_04_01 give 2 for 001_03_01.
                galleryTemp.Add(_gallery, count);
            }
        }

        //charGalleryList[ストーリーで指定された差分]と該当キャラのリストを照らし合わせる
        if (charGalleryList.ContainsKey(charId))
        {
            foreach (var key in charGalleryList[charId])
            {
                // This rebuilds master-style keys from unlocked IDs by adding the character number
                // padded to three digits, so charId 7 and ID 03_02 give 007_03_02.
                string galleryKey = string.Format("{0:D3}_"+key, charId);
                characterGallery.Add(galleryKey);
            }
        }

        //リストに存在しているかどうかを判定する

        //全体の差分リストを生成
        Dictionary<string, bool> masterThumbList = new Dictionary<string, bool>();

        foreach (var _temp in galleryTemp)
        {
            //全てのキャラ獲得差分に含まれていた場合（サムネイルが表示される場合）に存在フラグを立てる
            if (characterGallery.IndexOf(_temp.Key) >= 0)
            {
                masterThumbList.Add(_temp.Key, true);
            }
            else
            {
                masterThumbList.Add(_temp.Key, false);
            }
        }

        returnData.thumbList = masterThumbList;

        //リストの枚数表示用データ
        Dictionary<string, int> countList = new Dictionary<string, int>();
        foreach (var item in galleryTemp)
        {
            // Counting against the rebuilt unlocked keys gives how many images of the group the
            // user owns.
            int collectTemp = getMasterCount(item.Key, characterGallery.ToArray());
            countList.Add(item.Key, collectTemp);
        }

        returnData.collectList = new Dictionary<string, int[]>();

        foreach (var countItem in galleryTemp)
        {
            // Each entry is [owned, total], for example {1, 2} when one of two images is unlocked.
            int[] countTemp = new int[] { countList[countItem.Key], countItem.Value };
            returnData.collectList.Add(countItem.Key, countTemp);
        }

        return returnData;
    }

    //末尾指定文字列を含むかどうかを判定して、その個数を返す
    static int getMasterCount( string key , string[] masterData)
    {
        int count = 0;
        foreach (string _data in masterData)
        {
            //末尾に結合したキー
            string[] keyData = key.Split('_');

            //走査対象
            string[] dataResult = _data.Split('_');

            //_前の文字列を比較
            if ( keyData[1] == dataResult[1])
            {
                count++;
            }
        }

        return count;
    }
}
