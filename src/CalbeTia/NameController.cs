/*
 * Collects the player's name from an input field, checks its length, confirms it in a dialog and
 * saves it to global user data. Initialize seeds setName with the field's starting text, and the
 * change listener keeps it current. The decision button therefore works on the latest input. Once
 * confirmed, the name is saved and the Name scene unloads itself. BGM stops unless the origin
 * scene name contains Option.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia {
    using UI;
    
    using NovelEngine;

    public class NameController : ControllerBase<ModelBase, NameView>
    {
        string setName;

        public string fromScene = string.Empty;

        public NameController() { }

        override public void Initialize()
        {
            // Both canvases get sorting order 200, so the name entry draws above canvases with
            // lower orders.
            Find( "MainCanvas" ).GetComponent<Canvas>().sortingOrder = 200;
            Find( "NameCanvas" ).GetComponent<Canvas>().sortingOrder = 200;

            Find( "DecisionButton" ).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
                ()=>
                {
                    OnDecisionClick();
                }
            );
            Find( "NameField" ).GetComponent<UnityEngine.UI.InputField>().onValueChanged.AddListener(
                textTmp=>
                {
                    textChange( textTmp );
                }
            );
            setName = Find( "NameField" ).GetComponent<UnityEngine.UI.InputField>().text ;
            // Copied at start, so OnOK tests the origin that was set when this scene opened.
            fromScene = SceneManager.fromScene;
        }

        void OnDecisionClick()
        {
            setName = setName.Trim();   // スペースの場合にエラー回避
            //入れ込み処理
            SystemLanguage language = UserData.global.mainLanguage;
            // Length is counted after trimming. For example, " A " becomes "A" with length 1 and
            // is rejected; names of 2 to 10 characters pass.
            if( setName.Length < 2 || setName.Length > 10 )
            {
                Dialog dlg = new Dialog();
                dlg.Show( 
                    Localization.GetText( "0004-0005", language ),
                    Localization.GetText( "0000-0007", language ),
                    new DialogButton( Localization.GetText( "0000-0011", language ), ()=>{
                        dlg.Close();
                    })
                );
                return;
            }

            Dialog dlg2 = new Dialog();
            dlg2.Show( 
                setName + "\n" + Localization.GetText( "0004-0004", language ),
                Localization.GetText( "0000-0003", language ),
                new DialogButton( Localization.GetText( "0000-0002", language ), ()=>{
                    dlg2.Close();
                }),
                new DialogButton( Localization.GetText( "0000-0001", language ), ()=>{
                    dlg2.Close();
                    OnOK();
                })
            );
        }

        // InputFieldに変化があったとき
        void textChange(string textTmp)
        {
            setName= textTmp;
        }

        void OnOK()
        {
            //名前を保存
            UserData.global.userName = setName;
            UserDataManager.SaveGlobal( UserData.global );
            //シーン切りかえ
            if (!fromScene.Contains("Option"))
            {
                AudioManager.StopBGM(0.0f);
            }
            SceneManager.UnloadScene( "Name" );
        }
    }
}
