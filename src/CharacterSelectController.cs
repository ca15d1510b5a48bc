/*
 * Character select screen: each of Button01 to Button05 stores its number as the character id and
 * opens the character home scene, and the back button returns to Home.
 */
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SceneManager = CalbeTia.SceneManager;

public class CharacterSelectController : ControllerBase<NullModel, CharacterSelectView>
{
	public override void Initialize()
	{
		GameObject.Find ("BackButton").GetComponent<Button>().onClick.AddListener(OnBackButton);

		// A helper lambda gives each button its own id. A closure over num directly would share
		// the one loop variable, so every button would pass 6.
		System.Action<Button, int> addListener = (button, id) =>
		{
			button.onClick.AddListener(()=>
			{
				OnCharacterClick(id);
			});
		};
		for (int num = 1; num <= 5; num++)
		{
			var button = GameObject.Find ("Button0" + num).GetComponent<Button>();
			addListener(button, num);
		}
	}

	private void OnBackButton()
	{
		SceneManager.LoadScene ("Home", LoadSceneMode.Single);
	}

	private void OnCharacterClick(int id)
	{
		CharacterHomeModel.charId = id;
		SceneManager.LoadScene ("CharacterHome", LoadSceneMode.Single);
	}
}
