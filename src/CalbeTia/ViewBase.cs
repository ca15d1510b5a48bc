/*
 * Base class for scene views. Subclasses fill viewItems, and InitView switches each listed
 * object's sprites or text to the chosen language. It also offers lookup by name within the view's
 * scene, language-button state, bounded paging, and static factories for Text and Button objects,
 * which Dialog uses.
 */
using System.Collections.Generic;
using CalbeTia.Input;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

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

            /// <summary>
            /// Items built this way have no textId, so they suit Button and Image entries; a Text
            /// entry needs the five-argument constructor.
            /// </summary>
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

        /// <summary>
        /// Null by default. A subclass sets it before InitView, or InitView does nothing.
        /// </summary>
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
                // Wrapped in a one-element array because the ViewUtil setters take several
                // objects. A name not found comes through as null.
                var objects = new GameObject[] { Find(item.objectName) };
                // Localized items get the language's short code as a suffix, falling back to
                // English's code when LangToShort gives null. Other items use an empty suffix.
                var suffix = item.localized ? (Localization.LangToShort(lang) ?? Localization.LangToShort(SystemLanguage.English)) : string.Empty;
                switch (item.type)
                {
                    case ViewAssetType.Button:
                        // objectName also serves as the asset name, so the object must be named
                        // like its sprite asset.
                        ViewUtil.SetButtonSprite(objects, item.assetBundle, item.objectName, suffix);
                        break;
                    case ViewAssetType.Image:
                        ViewUtil.SetImageSprite(objects, item.assetBundle, item.objectName, suffix);
                        break;
                    case ViewAssetType.Text:
                        // Text items use textId and lang; the suffix is not used here.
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
            // Passing this view's scene name limits the search to that scene.
            return GameObjectUtil.Find(gameObject.scene.name, name);
        }

        /// <summary>
        /// 言語ボタンのうち、選択中の言語のボタンを押せなくする
        /// </summary>
        /// <param name="buttons">ボタン名と言語</param>
        /// <param name="language">選択中の言語</param>
        protected void SelectButton(Dictionary<string, SystemLanguage> buttons, SystemLanguage language)
        {
            foreach (KeyValuePair<string, SystemLanguage> data in buttons)
            {
                // Only the selected language's button is disabled and every other listed button is
                // enabled again, so calling this after a change moves the disabled state.
                Find(data.Key).GetComponent<Button>().interactable = data.Value != language;
            }
        }

        /// <summary>
        /// ページ送り（Left で次、Right で前。0 ～ last の外には出ない）
        /// </summary>
        /// <returns>送った後のページ</returns>
        protected static int MovePage(int page, int last, SlideDirection direction)
        {
            // Example with last 3: page 3 with Left stays 3, page 0 with Right stays 0, and page 1
            // with Left gives 2.
            if (direction == SlideDirection.Left && page < last)
            {
                return page + 1;
            }
            if (direction == SlideDirection.Right && page > 0)
            {
                return page - 1;
            }
            return page;
        }

        /// <summary>
        /// 親の下にテキストのオブジェクトを作る
        /// </summary>
        public static GameObject CreateText(GameObject parent, string name, string text)
        {
            var obj = new GameObject(name, typeof(RectTransform), typeof(UnityEngine.UI.Text));
            // worldPositionStays false keeps the new object's local values instead of preserving
            // its world position under a scaled Canvas.
            obj.transform.SetParent(parent.transform, false);
            obj.GetComponent<UnityEngine.UI.Text>().text = text;
            return obj;
        }

        /// <summary>
        /// 親の下にボタンのオブジェクトを作る
        /// </summary>
        public static GameObject CreateButton(GameObject parent, string name, UnityAction onClick)
        {
            var obj = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Button));
            obj.transform.SetParent(parent.transform, false);
            // The listener is added at run time, so it is not serialized or shown in the
            // Inspector.
            obj.GetComponent<Button>().onClick.AddListener(onClick);
            return obj;
        }
    }
}
