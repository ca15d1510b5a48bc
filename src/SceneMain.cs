/*
 * Boots each scene by convention: Start runs global setup, then finds the model, view and
 * controller types named after the scene and wires them together. The model is created and
 * initialized first. The view is then added as a component on this object and initialized with the
 * main language. The controller receives scene, model and view through its public properties
 * before its two initialization methods run. StartScene later calls the controller's Start method,
 * so it needs Start to have finished.
 */
using CalbeTia;
using CalbeTia.Object;
using CalbeTia.Input;
using CalbeTia.NovelEngine.Data;
using CalbeTia.NovelEngine;
using CalbeTia.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System;

public class SceneMain : MonoBehaviour
{
    public object controller;
    public CalbeTia.ModelBase model;
    public CalbeTia.ViewBase view;

    private void Start()
    {
        // Bootstrap.Initilizeを呼び出してゲームの設定をよみこませる
        Bootstrap.Initialize();

        var mainStartTime = DateTime.Now;

        // 複数シーンが読み込まれている場合、このシーンのカメラのAudioListenerを止める
        var scene = gameObject.scene;
        Debug.Log("Load Scene : " + scene.name);

        // With several scenes loaded, only one AudioListener should stay active, so this scene's
        // camera disables its own.
        if(UnityEngine.SceneManagement.SceneManager.sceneCount > 1){
            var sharedCameraGameObject = CalbeTia.GameObjectUtil.Find(scene.name, "Main Camera");
            if (sharedCameraGameObject != null)
            {
                sharedCameraGameObject.GetComponent<AudioListener>().enabled = false;
            }
        }

        // InputManagerを初期化
        InputManager.Reset();

        // タップエフェクトの初期化
        TapEffect.Initialize();

        // シーン名に対応するデータクラス名
        var type = Type.GetType(scene.name + "Model") ?? Type.GetType("CalbeTia.NullModel");
        // シーン名に対応するビュークラス名
        var viewType = Type.GetType(scene.name + "View") ?? Type.GetType("CalbeTia.NullView");
        // シーン名に対応するコントローラークラス名
        var controllerType = Type.GetType(scene.name + "Controller") ?? Type.GetType("CalbeTia." + scene.name + "Controller");
        if (controllerType == null)
        {
            throw new UnityException("undefined controller. " + scene.name + "Controller");
        }
        
        var startTime = DateTime.Now;
        model = Activator.CreateInstance(type) as CalbeTia.ModelBase;
        model.Initialize();
        Debug.unityLogger.Log("SceneMain.Start", string.Format("model.Initialize : elapsed time = {0}ms", (DateTime.Now - startTime).TotalMilliseconds));

        startTime = DateTime.Now;
        view = gameObject.AddComponent(viewType) as CalbeTia.ViewBase;
        view.InitView(UserData.global.mainLanguage);
        view.Initialize();
        Debug.unityLogger.Log("SceneMain.Start", string.Format("view.Initialize : elapsed time = {0}ms", (DateTime.Now - startTime).TotalMilliseconds));


        
        if (controllerType != null)
        {
            startTime = DateTime.Now;
            controller = Activator.CreateInstance(controllerType);
            // Each lookup needs a public instance property with exactly this name; a missing
            // property makes GetProperty return null and the call throw.
            controllerType.GetProperty("scene",      System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).SetValue(controller, scene, null);
            controllerType.GetProperty("model",      System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).SetValue(controller, model, null);
            controllerType.GetProperty("view",       System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).SetValue(controller, view, null);

            // InitializeInternal runs before Initialize for every scene.
            controllerType.GetMethod("InitializeInternal").Invoke(controller, null);
            controllerType.GetMethod("Initialize").Invoke(controller, null);
            Debug.unityLogger.Log("SceneMain.Start", string.Format("controller.Initialize : elapsed time = {0}ms", (DateTime.Now - startTime).TotalMilliseconds));
        }

        Debug.unityLogger.Log("SceneMain.Start", string.Format("elapsed time = {0}ms", (DateTime.Now - mainStartTime).TotalMilliseconds));
    }

    public void StartScene()
    {
        var controllerType = controller.GetType();
        controllerType.GetMethod("Start").Invoke(controller, null);

    }

}
