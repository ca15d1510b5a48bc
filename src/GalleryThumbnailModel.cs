/*
 * Holds gallery state in static properties and, given a thumbnail name, picks the current
 * character's collected entries that share its number.
 */
using System.Collections.Generic;

public class GalleryThumbnailModel : CalbeTia.ModelBase
{
    /// <summary>
    /// キャラクターID.
    /// </summary>
    public static int charId { get; set; }
    /// <summary>
    /// キャラクターサムネイル.
    /// </summary>
    public static string charThumbnail { get; set; }

    /// <summary>
    /// ボタン表示フラグ
    /// </summary>
    public static bool buttonFlg { get; set; }

    //initialize
    public GalleryThumbnailModel()
    {
        // Zero, the unset value, becomes character 1; any other ID set before construction is
        // kept.
        charId = (charId == 0) ? 1 : charId;
        buttonFlg = true;
    }

    //charIdにコレクションを取得済のサムネイルをIDで返す
	public static List<string> getSteelIds(string thumbName)
    {

        // thumbName needs a number after its first '_', or the indexing or parse throws; for
        // "thumb_3" the number is 3, so stored entries "3_01" match and "4_01" do not.
        string[] thumbArray = thumbName.Split('_');
        int checkthumbId = int.Parse(thumbArray[1]);

        //コレクションためるリスト
        List<string> steelIds = new List<string>();

        // キャラクターがない
        if (!UserData.global.character.ContainsKey(charId))
        {
            return steelIds;
        }

        List<string> thumbList = UserData.global.character[charId].steelId;

        foreach (string thumb in thumbList)
        {
            var arrayList = thumb.Split('_');
            if (int.Parse(arrayList[0]) == checkthumbId)
            {
                steelIds.Add(thumb);
            }
        }

        return steelIds;
    }
}
