/*
 * Lets the user preview a character's face by choosing a character and typing a parts string. The
 * dropdown is filled with the keys of the character_parts master data. A choice or an edit redraws
 * the character from its master row with the current scale and vertical position. The size buttons
 * scale the image down or up by fixed steps, and reset clears it. A pointer-up hook brings the
 * dropdown list back to the scroll position of the last chosen entry.
 */
using LitJson;
using System.Collections.Generic;
using CalbeTia;
using CalbeTia.Text;
using CalbeTia.UI;
using CalbeTia.NovelEngine;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using SceneManager = CalbeTia.SceneManager;

public class CharacterFaceController : ControllerBase<NullModel, NullView>
{
	private Dictionary<string, string[]> partsData;
	private Dropdown characterList;
	private InputField characterParts;
	private GameObject mainCanvas;
	/// <summary>
	/// imageSize and imagePos change together: each 0.1 of scale moves the image by 30 units. -180
	/// matches a scale of 1.
	/// </summary>
	private float imageSize = 1f;
	private float imagePos = -180f;
	/// <summary>
	/// Normalized scroll position of the dropdown list, saved when an entry other than the first is
	/// chosen.
	/// </summary>
	private float lastScrollPosition = 1f;

	private static UnityAction ef;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize ()
	{
		// Master rows keyed by the names shown in the dropdown; OnCharacterClick and
		// RedrawCharacter look them up by option text.
		partsData = Loader.IndexedTab ("data", "character_parts",0);


		mainCanvas = Find ("MainCanvas");

		//　イベント設定
		Find ("BackButton").GetComponent<Button> ().onClick.AddListener (() => {
			SceneManager.LoadScene ("ScenarioMain",LoadSceneMode.Single);
		});
		// Restores scale 1 and position -180 but only removes the image; the next choice or edit
		// draws it with these values.
		Find ("SizeReset").GetComponent<Button> ().onClick.AddListener (() => {
			imageSize = 1f;
			imagePos = -180f;
			RemoveCharacter();
		});
		// Example: from 1 and -180, one press gives 0.9 and -150. SizePlus reverses this and stops
		// at 1.
		Find ("SizeMinus").GetComponent<Button> ().onClick.AddListener (() => {
			if(imageSize <= 0f){
				return;
			}
			imageSize -= 0.1f;
			imagePos += 30f;
			RedrawCharacter();
		});
		Find ("SizePlus").GetComponent<Button> ().onClick.AddListener (() => {
			if(imageSize >= 1f){
				return;
			}
			imageSize += 0.1f;
			imagePos -= 30f;
			RedrawCharacter();
		});

		//	入力欄設定
		characterParts = Find ("CharacterParts").GetComponentInChildren<InputField> ();

		//	イベント設定
		characterList = Find ("CharacterList").GetComponent<Dropdown>();
		characterList.onValueChanged.AddListener(OnCharacterClick);

		characterParts.onEndEdit.AddListener ((value) => {
			RedrawCharacter();
		});

		// When the pointer is released on the dropdown, its open list is scrolled back to
		// lastScrollPosition.
		EventTrigger trigger = characterList.GetComponent<EventTrigger> ();
		EventTrigger.Entry entry_PointerUp = new EventTrigger.Entry ();
		entry_PointerUp.eventID = EventTriggerType.PointerUp;
		entry_PointerUp.callback.AddListener((data) => {
			ScrollRect scrollrect = characterList.GetComponentInChildren<ScrollRect> ();
			scrollrect.verticalNormalizedPosition = lastScrollPosition;
		});
		trigger.triggers.Add (entry_PointerUp);

		//	リストの中身をマスターデータからセット
		List<Dropdown.OptionData> characterNames = new List<Dropdown.OptionData> (50);
		foreach (KeyValuePair<string, string[]> entry in partsData) {
			characterNames.Add(new Dropdown.OptionData(entry.Key));
		}
		characterList.options = characterNames;

		//初期値のキャラクターをセット
		characterList.value = 0;
		OnCharacterClick(0);

		//	テキスト入力状態にする
		characterParts.ActivateInputField ();
	}

	/// <summary>
	/// The first entry is skipped for scroll saving; Initialize calls this with 0 before any list
	/// has been opened.
	/// </summary>
	private void OnCharacterClick(int id){
		// Row layout used here: index 0 names the base image, index 1 the prefab in the
		// character_prefab bundle, and index 4 the default parts string.
		string[] partsMaster = partsData[characterList.options[id].text];

		characterParts.text = partsMaster[4];
		DrawCharacter(partsMaster);

		characterParts.ActivateInputField ();

		//　最初の要素は除外
		if(id != 0){
			ScrollRect scrollrect = characterList.GetComponentInChildren<ScrollRect> ();
			lastScrollPosition = scrollrect.verticalNormalizedPosition;
		}
	}

	/// <summary>
	/// キャラ描画
	/// </summary>
	private void RedrawCharacter()
	{
		Dropdown.OptionData name = characterList.options[characterList.value];
		string[] partsMaster = partsData[name.text];
		DrawCharacter(partsMaster);

		characterParts.ActivateInputField ();
	}

	/// <summary>
	/// キャラ削除
	/// </summary>
	private void RemoveCharacter()
	{
		GameObject image = Find ("CharacterImage");
		if (image != null) {
			// Renamed before Destroy because Destroy takes effect later in the frame; otherwise a
			// Find("CharacterImage") in the same frame could still return this object instead of
			// the new one.
			image.name = "CharacterImage.delete";
			Destroy(image);
			image = null;
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// キャラ描画
	/// </summary>
	/// <param name="partsMaster">マスターデータ配列</param>
	private void DrawCharacter(string[] partsMaster)
	{
		RemoveCharacter ();

		Sprite baseImage = Character.LoadImage(partsMaster[0]);
		GameObject prefab = AssetBundleManager.LoadAsset<GameObject>("character_prefab",partsMaster[1]);

		GameObject imageObj = GameObject.Instantiate (prefab);
		imageObj.name = "CharacterImage";

		RectTransform tr = imageObj.GetComponent<RectTransform> ();
		tr.SetParent (mainCanvas.transform);
		tr.sizeDelta = new Vector2 (baseImage.rect.width, baseImage.rect.height);

		Character.LoadPartsImage (imageObj, baseImage, partsMaster, characterParts.text);

		// Character.Resize sets the base size first; localScale then applies the user's zoom on
		// top of it.
		Character.Resize (partsMaster[0], 1, 0, tr);

		tr.localScale = new Vector3 (imageSize, imageSize, 1f);
		tr.localPosition = new Vector3 (Character.GetPosX (0), imagePos, 0);
	}
}
