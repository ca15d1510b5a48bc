/*
 * Runs the save/load screen's navigation: Initialize raises the canvas to sorting order 100 and
 * wires the back and page buttons. Back returns to Home as a full single-scene load when the
 * screen was opened from Home, and otherwise unloads the additive SaveLoad scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.Input;
using CalbeTia.UI;

/// <summary>
/// セーブ・ロードコントローラ
/// </summary>
public class SaveLoadController : ControllerBase<SaveLoadModel, SaveLoadView>
{
    public SaveLoadController()
    {
        ;
    }

    public override void Initialize()
    {
        Find("MainCanvas").GetComponent<Canvas>().sortingOrder = 100;

        // もどるボタン
        Find("BackButton").GetComponent<Button>()
            .onClick.AddListener(OnBackButtonClick);

        // The left button slides the pages right and the right button slides them left.
        Find("leftbutton").GetComponent<Button>()
            .onClick.AddListener(OnLeftButtonClick);

        Find("rightbutton").GetComponent<Button>()
            .onClick.AddListener(OnRightButtonClick);
    }

    void OnBackButtonClick()
    {
        // The flag is cleared before leaving so a later opening that is not from Home takes the
        // unload path.
        if (SaveLoadModel.fromHome)
        {
            SaveLoadModel.fromHome = false;
            SceneManager.LoadScene("Home", UnityEngine.SceneManagement.LoadSceneMode.Single);
        }
        else
        {
            SceneManager.UnloadScene("SaveLoad", thisObjectDestroy:true);
        }
    }

    void OnLeftButtonClick()
    {
        view.moveObject(SlideDirection.Right);
    }

    void OnRightButtonClick()
    {
        view.moveObject(SlideDirection.Left);
    }
}
