using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CalbeTia
{
    /// <summary>
    /// シーンのコントローラーの基底
    /// scene, model, view は SceneMain がリフレクションで設定する
    /// </summary>
    public class ControllerBase<TModel, TView> where TModel : ModelBase where TView : ViewBase
    {
        /// <summary>
        /// このコントローラーのシーン
        /// </summary>
        public Scene scene { get; set; }

        /// <summary>
        /// シーンのデータ
        /// </summary>
        public TModel model { get; set; }

        /// <summary>
        /// シーンのビュー
        /// </summary>
        public TView view { get; set; }

        /// <summary>
        /// このシーンが破棄されたときに呼ばれる
        /// </summary>
        public event EventHandler unloadHandler;

        public ControllerBase()
        {
        }

        /// <summary>
        /// Initialize の前の共通初期化：シーン破棄の監視を始める
        /// </summary>
        public void InitializeInternal()
        {
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// シーン開始（SceneMain.StartScene から呼ばれる）
        /// </summary>
        public virtual void Start()
        {
        }

        /// <summary>
        /// このシーンのオブジェクトを名前で探す（見つからない場合は null）
        /// </summary>
        public GameObject Find(string name)
        {
            return GameObjectUtil.Find(scene.name, name);
        }

        /// <summary>
        /// オブジェクトの破棄
        /// </summary>
        protected static void Destroy(UnityEngine.Object obj)
        {
            UnityEngine.Object.Destroy(obj);
        }

        void OnSceneUnloaded(Scene unloaded)
        {
            if (unloaded.name != scene.name)
            {
                return;
            }
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded -= OnSceneUnloaded;
            if (unloadHandler != null)
            {
                unloadHandler(this, EventArgs.Empty);
            }
        }
    }
}
