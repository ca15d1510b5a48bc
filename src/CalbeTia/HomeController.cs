/*
 * Wires the home screen's buttons and sends each to its scene. Static model fields are set first
 * so the target knows where it came from or what to open. Option and Help load additively over
 * Home, while the others replace it. Story stays blocked by a dialog until character 0's story 1
 * scenario 1 is complete. Continue resumes the latest character's saved story, scenario and line,
 * or falls back to character selection.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CalbeTia {
    using CalbeTia.UI;
    using NovelEngine;
    using NovelEngine.Data;
    public class HomeController : ControllerBase<HomeModel, HomeView>
    {
        public HomeController() { }

        override public void Initialize()
        {
            //Button eventListener設定
            Find( "ConfigButton" ).GetComponent<UnityEngine.UI.Button>().onClick.AddListener( OnConfigButtonClick );
            Find( "AccountButton" ).GetComponent<UnityEngine.UI.Button>().onClick.AddListener( OnAccountButtonClick );
            Find( "StoryButton" ).GetComponent<UnityEngine.UI.Button>().onClick.AddListener( OnStoryButtonClick );
            Find( "LoadButton" ).GetComponent<UnityEngine.UI.Button>().onClick.AddListener( OnLoadButtonClick );
            Find( "ContinueButton" ).GetComponent<UnityEngine.UI.Button>().onClick.AddListener( OnContinueButtonClick );
            Find( "GalleryButton" ).GetComponent<UnityEngine.UI.Button>().onClick.AddListener( OnGalleryButtonClick );
            Find( "PrologueButton" ).GetComponent<UnityEngine.UI.Button>().onClick.AddListener( OnPrologueButtonClick );
            Find( "HelpButton" ).GetComponent<UnityEngine.UI.Button>().onClick.AddListener( OnHelpButtonClick );
        }

        void OnConfigButtonClick()
        {
            // Tells the Option scene it was opened from Home.
            OptionModel.fromHome = true;
            SceneManager.LoadScene( "Option", LoadSceneMode.Additive );
        }

        void OnHelpButtonClick()
        {
            SceneManager.LoadScene( "Help", false, LoadSceneMode.Additive );
            Debug.Log( "HelpButtonClick" );
        }

        void OnAccountButtonClick()
        {
            SceneManager.LoadScene( "AccountConnect" );
        }

        void OnStoryButtonClick()
        {
            // Only completing this one scenario unlocks character selection; any other status
            // shows the dialog and stays on Home.
            if( UserData.game.Character( 0 ).Story( 1 ).Scenario( 1 ).status != ScenarioProgress.COMPLETE )
            {
                Dialog dlg = new Dialog();
                dlg.Show( 
                    Localization.GetText( "0022-0001", UserData.global.mainLanguage ),
                    Localization.GetText( "0000-0003", UserData.global.mainLanguage ),
                    new DialogButton( Localization.GetText( "0000-0008", UserData.global.mainLanguage ), ()=>{
                        dlg.Close();
                    })
                );
                return;
            }

            SceneManager.LoadScene( "CharacterSelect" );
        }

        void OnLoadButtonClick()
        {
            SaveLoadModel.fromHome = true;
            SaveLoadModel.mode = SaveLoadModel.modeLoad;
            SceneManager.LoadScene( "SaveLoad" );
        }

        void OnContinueButtonClick()
        {
            int charId = UserData.game.latestCharId;
            // Falls back when the latest character has no slot or has a story id of 0.
            if( UserData.game.character.ContainsKey( charId ) == false || UserData.game.character[ charId ].storyId == 0 )
            {
                Debug.Log("no lastScenario");
                SceneManager.LoadScene( "CharacterSelect" );
                return;
            }

            // Copies the slot's story, scenario and line into ScenarioMainModel before
            // ScenarioMain loads.
            CharacterSlotData character = UserData.game.character[charId];
            ScenarioMainModel.charId = charId;
            ScenarioMainModel.storyId = character.storyId;
            ScenarioMainModel.scenarioId = character.scenarioId;
            ScenarioMainModel.scenarioLine = character.line;
            SceneManager.LoadScene( "ScenarioMain" );
        }

        void OnGalleryButtonClick()
        {
            GalleryModel.fromHome = true;
            int charId = SaveLoadModel.getLastSavedCharId();
            // An id of 0 becomes 1; any other id is kept.
            GalleryModel.charId = charId == 0 ? 1 : charId;
            Debug.Log(GalleryModel.charId);
            SceneManager.LoadScene( "Gallery" );
        }

        void OnPrologueButtonClick()
        {
            ScenarioMainModel.SetPrologue();
            SceneManager.LoadScene( "ScenarioMain" );
        }
    }
}
