/*
 * Loads and unloads Unity scenes by name, optionally behind a screen fade, and after a load calls
 * StartScene on the SceneMain of the new scene's root object named "MainScript". Each load
 * subscribes a sceneLoaded handler that removes itself on its first call, so it serves only the
 * next load. BGMPlay chooses, keeps or stops background music for the target scene using the
 * static fromScene. The class also builds full-screen overlay layers and raises an event when the
 * Android back key is released.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CalbeTia
{
	public class SceneManager : Object.SingletonMonoBehaviour<SceneManager>
	{
        public static event EventHandler KeyUpEvent;

        public static string fromScene = string.Empty;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
            LoadScene(sceneName, true, mode);
        }

        /// <summary>
        /// Waits until the end of the current frame, then scans only the scene's root objects for
        /// one named exactly "MainScript"; if there is none, nothing is started.
        /// </summary>
        static IEnumerator DoStartScene(Scene scene)
        {
            yield return new WaitForEndOfFrame();

            var objs = scene.GetRootGameObjects();

            for (int el = 0; el < objs.Length; el++)
            {
                if (objs[el].name == "MainScript")
                {
                    var sm = objs[el].GetComponent<SceneMain>();

                    sm.StartScene();

                    break;
                }
            }
        }

        /// <summary>
        /// Detaches itself first so later loads don't trigger it again, then reverses the fade and
        /// starts the scene only once the reverse finishes.
        /// </summary>
        static void OnLoadSceneWithFade(Scene scene, LoadSceneMode mode)
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLoadSceneWithFade;
            CalbeTia.UI.FadeManager.Reverse(new EventHandler ((s2, e2)=>
            {
                Instance.StartCoroutine(DoStartScene(scene));
            }));
        }
        static void OnLoadSceneWithoutFade(Scene scene, LoadSceneMode mode)
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLoadSceneWithoutFade;
            Instance.StartCoroutine(DoStartScene(scene));
        }

        /// <summary>
        /// With fade, the load waits for the 0.3-second FadeIn to finish, and the handler is
        /// subscribed before LoadScene so this load's own sceneLoaded event is caught. BGMPlay runs
        /// at once, before the scene has loaded.
        /// </summary>
        public static void LoadScene(string sceneName, bool fade, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (fade)
			{
				CalbeTia.UI.FadeManager.FadeIn(0.3f, (s, e) =>
				{
					UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLoadSceneWithFade;
					UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, mode);
				});
			}
			else
			{
				UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLoadSceneWithoutFade;
                UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, mode);
			}
            BGMPlay(sceneName);

        }

		/// <summary>
		/// The fade path starts the asynchronous unload and reverses the fade at once, without
		/// waiting for the unload to finish.
		/// </summary>
		public static void UnloadScene(string sceneName, bool fade = true, bool thisObjectDestroy = false)
		{
			if (fade)
			{
				CalbeTia.UI.FadeManager.FadeIn(0.3f, (sender, e) =>
				{
					UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(sceneName);
					CalbeTia.UI.FadeManager.Reverse(null);
				});
			}
			else
			{
				UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(sceneName);
			}
		}

		/// <summary>
		/// Searches each root object's hierarchy and returns the first SceneMain found, or null
		/// when no valid scene has that name or it holds none.
		/// </summary>
		public static SceneMain GetSceneMain(string name)
		{
			var scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(name);

			if (!scene.IsValid())
			{
				return null;
			}

			var roots = scene.GetRootGameObjects();
			foreach (var root in roots)
			{
				var main = root.GetComponentInChildren<SceneMain>();
				if (main != null)
				{
					return main;
				}
			}

			return null;
		}

		// 親全体を覆うレイヤーを作成します（タップ時のハンドラを指定可能）
		public static GameObject CreateLayerScreen(string name, RectTransform parent, Color color, UnityAction<BaseEventData> handler = null)
		{
			var layer = new GameObject(name, new Type[]
			{
				typeof(RectTransform),
				typeof(CanvasRenderer),
				typeof(Image),
				typeof(EventTrigger)
			});

			var rt = layer.GetComponent<RectTransform>();
			rt.SetParent(parent);
			// Anchors at both corners plus a zero sizeDelta stretch the layer to fill the parent
			// exactly; position and scale are reset because SetParent keeps the world transform by
			// default.
			rt.anchorMax = Vector2.one;
			rt.anchorMin = Vector2.zero;
			rt.sizeDelta = Vector2.zero;
			rt.localPosition = Vector2.zero;
			rt.localScale = Vector3.one;

			var image = layer.GetComponent<Image>();
			image.color = color;
			image.sprite = null;

			if (handler != null)
			{
				var trigger = layer.GetComponent<EventTrigger>();
				var entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerClick;
				entry.callback.AddListener(handler);
				trigger.triggers.Add(entry);
			}

			return layer;
		}

		void Update()
		{
            // Unity reports the Android back button as Escape, so other platforms never raise
            // KeyUpEvent; the singleton is passed as sender.
            if (Application.platform == RuntimePlatform.Android && UnityEngine.Input.GetKeyUp(KeyCode.Escape) && KeyUpEvent != null)
			{
				KeyUpEvent.Invoke(this, new EventArgs());
			}
		}
        public static void BGMPlay(string sceneName) {

            // Traced: going to "Option" from "ScenarioMain" keeps the current track; going to
            // "Gallery" with an empty fromScene plays track "10"; going to an unlisted scene while
            // music plays changes nothing and leaves fromScene as it was, but if music is stopped,
            // track "12" plays.
            string defaultBgmId = "12";
            string[] scenarioScenes = { "ScenarioMain", "GalleryThumbnail" };
            string[] keepBgmScenes = { "SaveLoad", "ScenarioLog", "ShareDialog", "Option", "Gallery" };
            // シーン固有のBGM
            Dictionary<string, string> defaultBgmIdList = new Dictionary<string, string>()
            {
                { "Option", "8"},
                { "Gallery", "10" },
            };

            // 特殊
            if (sceneName == "ShareDialog" || sceneName == "Initialize") { fromScene = string.Empty; return; }

            // 今回と前回がどちらもシナリオ系の場合はBGMを停止
            if (scenarioScenes.Contains(sceneName) && scenarioScenes.Contains(fromScene)) { fromScene = string.Empty; AudioManager.StopBGM(0); return; }
            // 曲が指定ディクショナリ内に存在すれば特定曲、さもなければデフォルト曲
            string bgmId = defaultBgmIdList.ContainsKey(sceneName) ? defaultBgmIdList[sceneName] : defaultBgmId;

            // 前回がシナリオ系で今回がログ等のシーンの場合は現在の曲を継続
            if (keepBgmScenes.Contains(sceneName) && scenarioScenes.Contains(fromScene)) { fromScene = string.Empty; return; }

            // シーン固有の曲があり前回がシナリオ系でない場合、またはBGMが停止している場合は再生
            if ((defaultBgmIdList.ContainsKey(sceneName) && !scenarioScenes.Contains(fromScene)) || !AudioManager.IsPlayBGM)
            { fromScene = string.Empty; AudioManager.PlayBGM(bgmId); }
        }


    }
}
