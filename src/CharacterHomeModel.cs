/*
 * Decides whether the current character's story can be read. The constructor fills unset static
 * character and story numbers with 1 and then calls isBuyScenario. isBuyScenario loads that
 * story's master rows, and getPurchaseList collects the distinct purchase-type item IDs from them.
 * The story counts as bought when that list is empty or the user owns any item in it. The static
 * IDs are shared state read by every static method here.
 */
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Data;
using CalbeTia.NovelEngine.MasterEx;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterHomeModel : ModelBase
{
    //キャラクター番号
    public static int charId { get; set; } = 0;
    //ストーリー番号
    public static int storyId { get; set; } = 0;

    //シェアダイアログ制御用
    public static bool shareDialogFlg = false;

    //購入判定
    public static bool buyScenario = false;

    //コンストラクタ
    public CharacterHomeModel ()
	{
        //キャラ番号が未取得の場合は１を設定（デバック用）
        CharacterHomeModel.charId = ( CharacterHomeModel.charId == 0 )?1: CharacterHomeModel.charId;
        CharacterHomeModel.storyId = ( CharacterHomeModel.storyId == 0 ) ? 1 : CharacterHomeModel.storyId;

        // This must run after the defaults above, because isBuyScenario reads the static IDs
        // instead of taking arguments.
        CharacterHomeModel.buyScenario = isBuyScenario();

    }

    public static bool isBuyScenario()
    {
        bool buyFlag = false;

        var goodsData = UserData.global.goods;

        string[][] baseData = CalbeTia.NovelEngine.Master.LoadStory( CharacterHomeModel.charId, CharacterHomeModel.storyId );
        string[] dataList = getPurchaseList(baseData);

        //購入アイテムリストが存在しなければ無条件で読めるようにする
        if (dataList.Length <= 0)
        {
            buyFlag = true;
            return buyFlag;
        }

        //シナリオに購入アイテムが設定されている場合は
        //その中から持っているかどうか判定し、
        //一つでも持っていれば購入フラグを立てる
        foreach ( var item in goodsData )
        {
            // Each owned goods key is checked against the purchase IDs, and one match is enough,
            // so the loop stops early.
            if ( dataList.Contains(item.Key) )
            {
                buyFlag = true;
                break;
            }
        }

        return buyFlag;
    }

    //各スクリプトにアクセスして購入アイテムリストを作成
    static string[] getPurchaseList( string[][] baseData )
    {
        List<string> returnData = new List<string>();
        for (int i = 0; i < baseData.Length; i++)
        {
            // Every row needs at least three columns, because column 2 holds the item list.
            string[] spl = baseData[i];

            //企業ベンダーの領域に「none」が代入されているデータがあるので処理を抜ける
            if ( spl[2] == "none" )  continue;

            // Column 2 may hold several items joined by '|', for example "A|B" gives A and B, and
            // each is checked on its own.
            string[] vendorSpl = spl[2].Split( '|' );

            //のべでどのアイテムを引いても判定が持たれてしまうので
            //項目IDがPURCHASE_ITEM保持のアイテムのみ追加
            foreach (var buyItem in vendorSpl)
            {
                if (Goods.GetFlag(buyItem) == Goods.FLAG_PURCHASE)
                {
                    returnData.Add(buyItem);
                }
            }
        }

        //読み込んだアイテムから重複を削除したものを返す
        var resultArray = returnData.Distinct();
        return resultArray.ToArray();
    }

    public static string[] getTargetPurchaseId( int scenarioId )
    {
        //ストーリー情報を取得
        StoryInfo target = CalbeTia.NovelEngine.MasterEx.Story.Get(
                CharacterHomeModel.charId,
                CharacterHomeModel.storyId,
                scenarioId
            );

        // This looks up one scenario inside the current story and returns the items listed as
        // opening it.
        return target.openItems;
    }
}
