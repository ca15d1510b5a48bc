/*
 * Static helpers that share asset-bundle and localization lookups for UI objects. The sprite
 * helpers add an optional language suffix to both the bundle name and the asset name before
 * loading. They then assign the result to every given object, throwing when a required component
 * is missing. SetText puts one localized string into several Text components. InitRectTransform
 * puts a RectTransform back to a centered, unscaled, unrotated state.
 */
using System;
using CalbeTia.NovelEngine;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia
{
	/// <summary>
	/// アプリで共通して使われるView系処理群
	/// </summary>
	public class ViewUtil
	{
		public ViewUtil()
		{
		}

		/// <summary>
		/// Imageスプライトを設定する
		/// </summary>
		/// <param name="gameObjects">対象ゲームオブジェクト</param>
		/// <param name="assetBundleName">アセットバンドル名</param>
		/// <param name="assetName">アセット名</param>
		/// <param name="lang">言語(空白可)</param>
		/// <exception cref="Exception">Imageコンポーネントがない場合に発生</exception>
		public static void SetImageSprite(GameObject[] gameObjects, string assetBundleName, string assetName, string lang = "")
		{
			// Suffix rule: lang "en" turns bundle "title" into "title_en" and asset "logo" into
			// "logo_en"; an empty lang leaves both unchanged.
			lang = lang != string.Empty ? "_" + lang : string.Empty;
			assetBundleName += lang;

			//  スプライトの読込
			Sprite sprite = AssetBundleManager.LoadAsset<Sprite>(assetBundleName, assetName + lang);

			// Every object gets the same sprite loaded once above. The first object without an
			// Image throws, and objects earlier in the array keep the sprite already set on them.
			foreach (GameObject gameObject in gameObjects)
			{
				//  Image取得
				Image image = gameObject.GetComponent<Image>();
				if (image == null)
				{
					throw new Exception(string.Format("not found Image component in {0}. assetBundleName={1},assetName={2},lang={3}", gameObject.name, assetBundleName, assetName, lang));
				}
				//  画像変更
				image.sprite = sprite;
			}
		}

		/// <summary>
		/// ボタンスプライトを設定する
		/// </summary>
		/// <param name="gameObjects">対象ゲームオブジェクト</param>
		/// <param name="assetBundleName">アセットバンドル名</param>
		/// <param name="assetName">アセット名</param>
		/// <param name="lang">言語(空白可)</param>
		/// <exception cref="Exception">Button/Imageコンポーネントがない場合に発生</exception>
		public static void SetButtonSprite(GameObject[] gameObjects, string assetBundleName, string assetName, string lang = "")
		{
			lang = lang != string.Empty ? "_" + lang : string.Empty;
			assetBundleName += lang;


			string assetNameTmp;
			Sprite disableSprite = null;
			Sprite highlightSprite = null;
			Sprite pressSprite = null;

			// Each state variant is optional and found by name, e.g. "logo_disable_en". A variant
			// not found in the bundle stays null, so that state shows no separate sprite.
			assetNameTmp = assetName + "_disable" + lang;
			if (AssetBundleManager.Contains(assetBundleName, assetNameTmp))
			{
				//  Disableスプライトの読込
				disableSprite = AssetBundleManager.LoadAsset<Sprite>(assetBundleName, assetNameTmp);
			}
			assetNameTmp = assetName + "_highlight" + lang;
			if (AssetBundleManager.Contains(assetBundleName, assetNameTmp))
			{
				//  Highlightスプライトの読込
				highlightSprite = AssetBundleManager.LoadAsset<Sprite>(assetBundleName, assetNameTmp);
			}
			assetNameTmp = assetName + "_press" + lang;
			if (AssetBundleManager.Contains(assetBundleName, assetNameTmp))
			{
				//  Pressスプライトの読込
				pressSprite = AssetBundleManager.LoadAsset<Sprite>(assetBundleName, assetNameTmp);
			}

			foreach (GameObject gameObject in gameObjects)
			{
				//  Button取得
				Button button = gameObject.GetComponent<Button>();
				// Both Button and Image are required. The base sprite is reloaded for each object
				// inside this loop, whereas the state sprites are loaded once above.
				Image image = gameObject.GetComponent<Image>();
				if (button == null || image == null)
				{
					throw new Exception(string.Format("not found Button or Image component in {0}. assetBundleName={1},assetName={2},lang={3}", gameObject.name, assetBundleName, assetName, lang));
				}
				//  画像変更
				image.sprite = AssetBundleManager.LoadAsset<Sprite>(assetBundleName, assetName + lang);
				// A fresh SpriteState replaces the button's whole state, so states set on it
				// earlier are overwritten, including with null.
				SpriteState spriteState = new SpriteState();
				spriteState.disabledSprite = disableSprite;
				spriteState.highlightedSprite = highlightSprite;
				spriteState.pressedSprite = pressSprite;
				button.spriteState = spriteState;
			}
		}

		/// <summary>
		/// Textコンポーネントにテキストを設定する
		/// </summary>
		/// <param name="gameObjects">対象のゲームオブジェクト</param>
		/// <param name="textId">テキストID</param>
		/// <param name="lang">言語</param>
		/// <exception cref="Exception">Textコンポーネントがない場合に発生</exception>
		public static void SetText(GameObject[] gameObjects, string textId, SystemLanguage lang)
		{
			// Looked up once, then written to every object; an object without a Text component
			// throws and stops the loop partway.
			string text = Localization.GetText(textId, lang);
			foreach (GameObject gameObject in gameObjects)
			{
				UnityEngine.UI.Text textCmp = gameObject.GetComponent<UnityEngine.UI.Text>();
				if (textCmp == null)
				{
					throw new System.Exception(string.Format("not found Text component in {0}. textId={1},lang={2}", gameObject.name, textId, lang));
				}
				textCmp.text = text;
			}
		}

		/// <summary>
		/// RectTransformの移動/回転/拡大縮小をゼロにリセットする
		/// </summary>
		/// <param name="transform">RectTransform</param>
		public static void InitRectTransform(RectTransform transform)
		{
			// Anchors and pivot are centered, so a zero anchored position puts the rect at its
			// parent's center.
			transform.localScale = Vector3.one;
			transform.localEulerAngles = Vector3.zero;
			transform.anchoredPosition = Vector2.zero;
			transform.anchorMin = new Vector2(0.5f, 0.5f);
			transform.anchorMax = new Vector2(0.5f, 0.5f);
			// Set after anchoredPosition so the z offset is zeroed as well.
			transform.localPosition = Vector3.zero;
			transform.pivot = new Vector2(0.5f, 0.5f);
		}
	}
}
