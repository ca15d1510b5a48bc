// Part of the engine stand-in: the driver the player and the tests use to run the engine
// (frames on simulated time, pointer and keys, clicks) and to look at its state.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace StandIn
{
    public static class Engine
    {
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        public static float time { get { return World.time; } }

        /// <summary>Destroys every object and scene, sets time to 0 and clears the engine's own registries.</summary>
        public static void Reset()
        {
            World.Reset();
            SceneManager.ClearHandlers();
            PlayerPrefs.Forget();
            Resources.Forget();
            QuitRequested = false;
            UnityEngine.Random.rng = new System.Random(0);
            Store.Reset();
            FacebookLogin.Reset();
            TwitterLogin.Reset();
            CognitoSync.Reset();
        }

        /// <summary>One frame: Start of new behaviours, Update, coroutines, animation events, directors,
        /// end-of-frame coroutines, scene loads/unloads, deferred destroys; then time advances 1/30 s.</summary>
        public static void Frame() { World.Frame(); }

        /// <summary>Runs frames until the condition holds (checked before each frame); false on timeout.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = World.time + maxSeconds;
            while (!condition())
            {
                if (World.time >= end || QuitRequested) return false;
                Frame();
            }
            return true;
        }

        /// <summary>The pointer (mouse button 0 / touch) state from the next frame on.</summary>
        public static void SetPointer(bool pressed, Vector2 position)
        {
            InputState.pressed = pressed;
            InputState.pointer = position;
        }

        /// <summary>The key is down in the next frame and up in the one after.</summary>
        public static void PressKey(KeyCode key) { InputState.pending.Add(key); }

        /// <summary>The loaded scenes in load order, then the DontDestroyOnLoad scene when it exists.</summary>
        public static Scene[] Scenes { get { return World.LoadedScenes().Select(s => new Scene(s)).ToArray(); } }

        /// <summary>Every object of a scene, depth first (objects made by a lookup only once used).</summary>
        public static GameObject[] AllObjects(Scene scene)
        {
            return scene.data == null ? new GameObject[0] : World.AllObjects(scene.data).ToArray();
        }

        /// <summary>A click: a Button's onClick when it is active, interactable and enabled; otherwise the
        /// object's EventTrigger PointerClick entries. False when nothing took it.</summary>
        public static bool Click(GameObject obj)
        {
            if (obj == null || !obj.ActiveInHierarchy) return false;
            var button = (Button)obj.FindOwn(typeof(Button));
            if (!ReferenceEquals(button, null))
            {
                if (!button.interactable || !button.enabled) return false;
                button.Press();
                return true;
            }
            var center = ScreenPoint(obj);
            var data = new PointerEventData { pointerPress = obj, clickCount = 1, position = center };
            return Trigger(obj, EventTriggerType.PointerClick, data);
        }

        /// <summary>Pointer down on the object (its EventTrigger PointerDown and the mouse button) in one
        /// frame, then pointer up (PointerUp) in the next.</summary>
        public static void PointerDownUp(GameObject obj, Vector2 position)
        {
            // As the engine does, pointerPress is set only once the pointer-down handlers have run.
            var data = new PointerEventData { clickCount = 1, position = position };
            SetPointer(true, position);
            if (obj != null) Trigger(obj, EventTriggerType.PointerDown, data);
            data.pointerPress = obj;
            Frame();
            SetPointer(false, position);
            if (obj != null) Trigger(obj, EventTriggerType.PointerUp, data);
            Frame();
        }

        static bool Trigger(GameObject obj, EventTriggerType type, BaseEventData data)
        {
            bool any = false;
            foreach (var et in obj.GetComponents<EventTrigger>())
            {
                if (!et.enabled) continue;
                foreach (var e in et.triggers.ToArray())
                    if (e.eventID == type)
                    {
                        any = true;
                        try { e.callback.Invoke(data); }
                        catch (Exception ex) { Debug.LogException(ex); }
                    }
            }
            return any;
        }

        static Vector2 ScreenPoint(GameObject obj)
        {
            var p = obj.m_transform.position;
            return new Vector2(p.x + Screen.width / 2f, p.y + Screen.height / 2f);
        }
    }
}
