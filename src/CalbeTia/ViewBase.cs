using UnityEngine;

namespace CalbeTia
{
    /// <summary>
    /// ビューアイテムの種類
    /// </summary>
    public enum ViewAssetType
    {
        Button,
        Image,
        Text
    }

    /// <summary>
    /// シーンのビューの基底
    /// </summary>
    public class ViewBase : MonoBehaviour
    {
        /// <summary>
        /// 言語に合わせて画像・テキストを設定するアイテム
        /// </summary>
        public class ViewItem
        {
            /// <summary>オブジェクト名（画像のアセット名を兼ねる）</summary>
            public string objectName;
            /// <summary>種類</summary>
            public ViewAssetType type;
            /// <summary>アセットバンドル名</summary>
            public string assetBundle;
            /// <summary>テキストID</summary>
            public string textId;
            /// <summary>言語別のアセットか（アセットバンドル名・アセット名に "_言語" が付く）</summary>
            public bool localized;

            public ViewItem(string objectName, ViewAssetType type, string assetBundle, bool localized)
                : this(objectName, type, assetBundle, null, localized)
            {
            }

            public ViewItem(string objectName, ViewAssetType type, string assetBundle, string textId, bool localized)
            {
                this.objectName = objectName;
                this.type = type;
                this.assetBundle = assetBundle;
                this.textId = textId;
                this.localized = localized;
            }
        }

        protected ViewItem[] viewItems;

        /// <summary>
        /// ビューアイテムを指定言語で設定する
        /// </summary>
        /// <param name="lang">言語</param>
        public void InitView(SystemLanguage lang)
        {
            if (viewItems == null)
            {
                return;
            }
            foreach (var item in viewItems)
            {
                var objects = new GameObject[] { Find(item.objectName) };
                var suffix = item.localized ? Localization.LangToShort(lang) : string.Empty;
                switch (item.type)
                {
                    case ViewAssetType.Button:
                        ViewUtil.SetButtonSprite(objects, item.assetBundle, item.objectName, suffix);
                        break;
                    case ViewAssetType.Image:
                        ViewUtil.SetImageSprite(objects, item.assetBundle, item.objectName, suffix);
                        break;
                    case ViewAssetType.Text:
                        ViewUtil.SetText(objects, item.textId, lang);
                        break;
                }
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// このシーンのオブジェクトを名前で探す（見つからない場合は null）
        /// </summary>
        public GameObject Find(string name)
        {
            return GameObjectUtil.Find(gameObject.scene.name, name);
        }
    }
}
