/*
 * Wraps Unity IAP behind the singleton PurchaseManager. InitializeData registers every given id as
 * a non-consumable product, sets the Google Play public key and starts UnityPurchasing, whose
 * OnInitialized callback stores the controller and extension provider. doPurchase stores a
 * per-purchase success/failure pair on the singleton instance and starts the purchase. The store
 * then calls ProcessPurchase or OnPurchaseFailed, which send results to that pair when it is set,
 * otherwise to the restore callbacks given at initialization, and then clear the pair.
 * ProcessPurchase returns Pending on any failure, so ConfirmPendingPurchase can finish such
 * purchases later, while RestorePurchases replays past transactions on Apple platforms.
 */
using CalbeTia.Object;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace CalbeTia.Social
{
    /// <summary>
    /// Passed as the listener to UnityPurchasing.Initialize, so the store calls its OnInitialized,
    /// OnInitializeFailed, ProcessPurchase and OnPurchaseFailed.
    /// </summary>
    public class PurchaseManager : SingletonObject<PurchaseManager>, IStoreListener
    {
        /// <summary>
        /// Both fields stay null until OnInitialized runs, and isInitialized checks exactly this.
        /// </summary>
        protected IStoreController controller;
        protected IExtensionProvider extension;

        /// <summary>
        /// Set by doPurchase and reset to null after each result, so a non-null value means a
        /// purchase started through doPurchase is awaiting its outcome.
        /// </summary>
        private SuccessEvent OnPurchaseSuccessResult;
        private FailureEvent OnPurchaseFailureResult;
        private RestoreEvent OnPurchaseRestoreResult;

        /// <summary>
        /// Fallback callbacks from InitializeData, used whenever ProcessPurchase runs with no
        /// per-purchase pair set, as for restored transactions.
        /// </summary>
        private Action<Product> RestoreSuccessEvent;
        private Action<Product, PurchaseFailureReason> RestoreFailureEvent;

        private bool isInitialized()
        {
            // Reads the singleton instance's fields rather than this object's, and both must be
            // non-null; OnInitialized assigns them together.
            return SingletonObject<PurchaseManager>.Instance.controller != null && SingletonObject<PurchaseManager>.Instance.extension != null;
        }

        private static bool isConnection()
        {
            // Any reachability other than NotReachable counts as connected, whether carrier data
            // or local network; the store itself is not contacted.
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public void InitializeData(string[] productIds, Action<Product> success, Action<Product, PurchaseFailureReason> failure)
        {
            // Once initialized, later calls return here and keep the restore callbacks stored
            // earlier.
            if(isInitialized())
            {
                return;
            }

            // Stored before the connection check, so the callbacks are replaced even when the
            // method then throws.
            RestoreSuccessEvent = success;
            RestoreFailureEvent = failure;
            

            // 通信ができるか
            if(!isConnection())
            {
                // エラー
                throw new UnityException("NetworkError");
            }

            // 初期化にはモジュールとプロダクトの定義が必要
            // モジュールの作成 (通常これを使う)
            var pModule = StandardPurchasingModule.Instance();
            // モジュールを使ってプロダクトの定義をするクラスを作成
            var builder = ConfigurationBuilder.Instance(pModule);


            // プロダクトの定義 AddProduct(str,type)
            // strにプロダクトIDを入れる, typeは
            // Consumable,NonConsumable,Subscription
            // Consumableは消費型。アイテムなどの使い切り。
            foreach (string p in productIds)
            {
                // Every id is registered as NonConsumable, whatever kind of item it is.
                builder.AddProduct(p, ProductType.NonConsumable);
            }

            // レシート判定に必要な証明データの読み込み
            string key = System.Convert.ToBase64String(GooglePlayTangle.Data());
            // Androidアプリ公開鍵をセットする
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(key);

            

            // 初期化開始
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// アイテムが初期化されたら実行される
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="extensions"></param>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
            this.extension = extensions;
            Debug.Log("call Initialized");
        }

        /// <summary>
        /// アイテム初期化に失敗したときに実行される
        /// </summary>
        /// <param name="reason"></param>
        public void OnInitializeFailed(InitializationFailureReason reason)
        {
            // Throwing here leaves controller null, so isInitialized stays false and
            // InitializeData can run its setup again.
            throw new UnityException("Initialize Failed. Reason::" + reason);
        }

        /// <summary>
        /// 購入に成功したあと、検証が必要な場合は検証して非同期で拒否するとき等に使うメソッド
        /// 戻り値はPurchaseProcessingResult.Pending(延期処理)、PurchaseProcessingResult.Complete(完了)を返す
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Debug.Log("getData::" + args.purchasedProduct.transactionID);
            var definition = args.purchasedProduct.definition;
            String productId = args.purchasedProduct.definition.id;
            var product = args.purchasedProduct;

            // Application.identifierはプロジェクト> Edit> Player Menu > Other Settings > Identification>Package Nameを参照

            switch (productId)
            {
                // The switch has only a null case: a product with no id is reported as
                // ProductUnavailable and left Pending.
                case null:
                    if (SingletonObject<PurchaseManager>.Instance.OnPurchaseFailureResult != null)
                    {
                        SingletonObject<PurchaseManager>.Instance.OnPurchaseFailureResult.Invoke(product, PurchaseFailureReason.ProductUnavailable);
                        // The pair is cleared only after the failure callback has run, so the
                        // callback still sees the in-flight state.
                        SingletonObject<PurchaseManager>.Instance.OnPurchaseSuccessResult = null;
                        SingletonObject<PurchaseManager>.Instance.OnPurchaseFailureResult = null;
                    }
                    else
                    {
                        // With no purchase in flight, the failure goes to the restore callback
                        // from InitializeData instead.
                        RestoreFailureEvent.Invoke(product, PurchaseFailureReason.ProductUnavailable);
                    }
                    return PurchaseProcessingResult.Pending;
            }

            // Stays true unless Validate throws IAPSecurityException; any other exception from
            // Validate is not caught here and leaves the method.
            bool validPurchase = true; // Presume valid for platforms with no R.V.

            // Built per call from the Google Play and Apple tangle data plus the app's package
            // identifier, against which the receipt is checked.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
            try
            {
                // On Google Play, result will have a single product enabled.
                // On Apple stores, receipts contain multiple products.
                var result = validator.Validate(product.receipt);
                // For informational purposes, we list the receipt(s)
                Debug.Log("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt r in result)
                {
                    Debug.Log("productId:" + r.productID);
                    Debug.Log("purchaseDate:" + r.purchaseDate);
                    Debug.Log("transactionId:" + r.transactionID);
                }
            }
            catch (IAPSecurityException)
            {
                Debug.Log("Invalid Receipt, not unlocking content");
                validPurchase = false;
            }
            
            if(!validPurchase)
            {
                // 失敗イベントは失敗イベントに向かう
                if (SingletonObject<PurchaseManager>.Instance.OnPurchaseFailureResult != null)
                {
                    // OnPurchaseFailed already invokes the failure callback and clears both
                    // fields, so the two lines after it clear them a second time.
                    OnPurchaseFailed(product, PurchaseFailureReason.SignatureInvalid);
                    SingletonObject<PurchaseManager>.Instance.OnPurchaseSuccessResult = null;
                    SingletonObject<PurchaseManager>.Instance.OnPurchaseFailureResult = null;
                }
                else
                {
                    RestoreFailureEvent.Invoke(product, PurchaseFailureReason.SignatureInvalid);
                }
                
                return PurchaseProcessingResult.Pending;
            }
            


            // Any exception from a success callback becomes an Unknown failure and a Pending
            // result, so the transaction stays unconfirmed.
            try
            {
                if (SingletonObject<PurchaseManager>.Instance.OnPurchaseSuccessResult != null)
                {
                    SingletonObject<PurchaseManager>.Instance.OnPurchaseSuccessResult.Invoke(product);
                }
                else
                {
                    RestoreSuccessEvent.Invoke(product);
                }
            }
            catch (Exception)
            {
                if (SingletonObject<PurchaseManager>.Instance.OnPurchaseFailureResult != null)
                {
                    SingletonObject<PurchaseManager>.Instance.OnPurchaseFailureResult.Invoke(product, PurchaseFailureReason.Unknown);
                    SingletonObject<PurchaseManager>.Instance.OnPurchaseSuccessResult = null;
                    SingletonObject<PurchaseManager>.Instance.OnPurchaseFailureResult = null;
                }
                else
                {
                    RestoreFailureEvent.Invoke(product, PurchaseFailureReason.Unknown);
                }
                
                return PurchaseProcessingResult.Pending;
            }

            // Reached only when the success callback returned normally, and then Complete tells
            // the store no ConfirmPendingPurchase is needed.
            SingletonObject<PurchaseManager>.Instance.OnPurchaseSuccessResult = null;
            SingletonObject<PurchaseManager>.Instance.OnPurchaseFailureResult = null;

            return PurchaseProcessingResult.Complete;


        }

        /// <summary>
        /// 購入処理を完了させるメソッド
        /// </summary>
        /// <param name="product"></param>
        public bool ConfirmPendingPurchase(Product product)
        {
            // Returns false before initialization and throws when offline, so callers must handle
            // both outcomes.
            if (!isInitialized())
            {
                return false;
            }

            if(!isConnection())
            {
                throw new UnityException("NetworkError");
            }
            // Finishes a purchase for which ProcessPurchase returned Pending.
            controller.ConfirmPendingPurchase(product);

            return true;
        }


        /// <summary>
        /// アイテムの購入に失敗した時に実行するイベント
        /// </summary>
        /// <param name="product">Product.</param>
        /// <param name="reason">Reason.</param>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            // The pair is cleared even when no failure callback was set, ending any in-flight
            // purchase state.
            if (SingletonObject<PurchaseManager>.Instance.OnPurchaseFailureResult != null)
            {
                SingletonObject<PurchaseManager>.Instance.OnPurchaseFailureResult.Invoke(product, reason);
            }
            SingletonObject<PurchaseManager>.Instance.OnPurchaseSuccessResult = null;
            SingletonObject<PurchaseManager>.Instance.OnPurchaseFailureResult = null;
        }

        public bool doPurchase(string productId, SuccessEvent success, FailureEvent failure)
        {
            // Both callbacks are required, because ProcessPurchase and OnPurchaseFailed choose
            // their route by whether these fields are null.
            if(success == null || failure == null)
            {
                Debug.LogError("Noting finish Delegate.");
                return false;
            }
            
            // Before initialization controller is null, and the resulting exception is caught
            // below and turned into false.
            try
            {
                // controllerからproductIdで指定したアイテムの情報を探す
                Product product = controller.products.WithID(productId);
                // アイテムが存在しない場合や、アイテムの状態がavailableToPurchaseでない場合はエラー
                if (product == null || !product.availableToPurchase)
                {
                    Debug.LogError("Not buy Product. ProductId::"+ productId);
                    return false;
                }

                // 通信ができない時の
                if(!isConnection())
                {
                    Debug.LogError("Connection failed. In Purchase");
                    return false;
                }
                // Assigned only after every check passes; a second doPurchase before the first
                // result arrives overwrites this pair.
                SingletonObject<PurchaseManager>.Instance.OnPurchaseSuccessResult = success;
                SingletonObject<PurchaseManager>.Instance.OnPurchaseFailureResult = failure;
        
                // アイテムの購入処理の開始
                controller.InitiatePurchase(productId);

                return true;
            }
            catch (Exception)
            {
                // アイテムの購入で例外
                SingletonObject<PurchaseManager>.Instance.OnPurchaseSuccessResult = null;
                // Clearing here means a failed start does not route a later transaction to these
                // callbacks.
                SingletonObject<PurchaseManager>.Instance.OnPurchaseFailureResult = null;
                return false;
            }
        }


        /// <summary>
        /// 購入情報のリストア
        /// </summary>
        public void RestorePurchases(RestoreEvent restore)
        {
            // 対象のプラットフォームからメソッドが呼ばれていない場合は処理しない
            if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXPlayer)
            {
                // Every check failure reports false through the callback synchronously instead of
                // throwing.
                Debug.LogError("RestorePurchases FAIL. Not supported on this platform. Current=" + Application.platform);
                restore(false);
                return;
            }
            if(!isInitialized())
            {
                restore(false);
                return;
            }

            if(!isConnection())
            {
                restore(false);
                return;
            }

            // The Apple extension is fetched only after the platform check has confirmed iPhone or
            // macOS.
            var apple = extension.GetExtension<IAppleExtensions> ();
            // The callback runs once the store finishes; each restored transaction itself goes
            // through ProcessPurchase and the fallback callbacks.
            apple.RestoreTransactions((result) => {
                if(!result)
                {
                    Debug.LogError("Not Restored");
                    restore(false);
                    return;
                }
                restore(true);
            });
        }

        public delegate void SuccessEvent(Product product);
        public delegate void FailureEvent(Product product, PurchaseFailureReason reason);
        /// <summary>
        /// The bool returned by this delegate is ignored at every call in RestorePurchases.
        /// </summary>
        public delegate bool RestoreEvent(bool restoreResult);
    }
}
