/*
 * Reached when no global user data exists. Lets the user choose a language and confirms the choice
 * in a dialog shown in that language. Then saves the language to global user data and opens the
 * Eula scene.
 */
using UnityEngine;

namespace CalbeTia {
    using NovelEngine;
    using UI;

    public class LanguageSelectController : ControllerBase<NullModel, LanguageSelectView>
    {
        public LanguageSelectController() { }

        public override void Initialize() 
        {
            GameObject.Find("Submit").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnSubmit);
        }

        void OnSubmit()
        {
            SystemLanguage language = view.SelectedLanguage();
            Dialog dlg = new Dialog();
            dlg.Show( 
                Localization.GetText( "0009-0002", language ),
                Localization.GetText( "0000-0003", language ),
                new DialogButton( Localization.GetText( "0000-0002", language ), ()=>{
                    dlg.Close();
                }),
                new DialogButton( Localization.GetText( "0000-0001", language ), ()=>{
                    OnOK();
                })
            );
        }

        void OnOK()
        {
            SystemLanguage language = view.SelectedLanguage();

            // Both the static UserData fields and the saved global record are set, so the choice
            // takes effect now and is kept in the saved data.
            UserData.MAIN_LANGUAGE = language;
            // The sub language is English when Japanese is chosen and Japanese for any other
            // choice; for example, Spanish pairs with Japanese.
            UserData.SUB_LANGUAGE = language == SystemLanguage.Japanese ? SystemLanguage.English : SystemLanguage.Japanese;
            UserData.global.mainLanguage = language;
            UserData.global.currentLanguage = language;
            UserData.global.subLanguage = language == SystemLanguage.Japanese ? SystemLanguage.English : SystemLanguage.Japanese;
            UserDataManager.SaveGlobal( UserData.global );
            SceneManager.LoadScene( "Eula" );
        }
    }
}
