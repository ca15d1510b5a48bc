/*
 * Preloads a fixed set of asset bundles from streaming assets, then sets up in-app purchasing and
 * opens the Title scene. The view runs the loading coroutine. Its completion callback hands the
 * purchasable goods ids and the success and failure handlers to PurchaseManager. A successful
 * purchase adds the product id to the global goods and saves the global data at once.
 */
using System.Collections.Generic;
using System.Linq;
using CalbeTia.Social;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CalbeTia {
    
    public class InitializeController : ControllerBase<NullModel, NullView>
    {
        public InitializeController() { }
        public override void Initialize()
        {
            // Shared data, common, title, download and account-connect UI in each language
            // variant, plus one BGM track, all loaded before Title opens.
            string[] preloadAssetBundles = {
                "data",
                "ui/common",
                "ui/common_jpn",
                "ui/common_eng",
                "ui/common_spa",
                "ui/title",
                "ui/title_jpn",
                "ui/title_eng",
                "ui/title_spa",
                "ui/download",
                "ui/accountconnect",
                "ui/accountconnect_jpn",
                "ui/accountconnect_eng",
                "ui/accountconnect_spa",
                "sound/bgm_012"
            };
            view.StartCoroutine(AssetBundleManager.InitializeStreamingAsset(preloadAssetBundles, OnComplete, false));
        }

        void OnComplete()
        {
            PurchaseManager.Instance.InitializeData(getPurchaseIds(), OnPurchaseSuccess, OnPurchaseFailure);
            SceneManager.LoadScene( "Title" );
        }

        private void OnPurchaseSuccess(Product p)
        {
            Debug.Log("completeEvent::" + p.definition.id);

            UserData.@global.AddGoods(p.definition.id);
            NovelEngine.UserDataManager.SaveGlobal(UserData.@global);
        }

        private void OnPurchaseFailure(Product p, PurchaseFailureReason reason)
        {
            Debug.Log("FailedReason::" + reason);
        }

        private string[] getPurchaseIds()
        {
            List<string> list = new List<string>();
            string[] ids = NovelEngine.Goods.GetIds();
            // Keeps only the ids whose goods flag equals FLAG_PURCHASE.
            list = ids.ToList().FindAll(x => NovelEngine.Goods.GetFlag(x) == NovelEngine.Goods.FLAG_PURCHASE);
            return list.ToArray();
        }
    }
}
