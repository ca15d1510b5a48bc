// Stand-in for UnityEngine's GameObject (the engine is not on this machine): name, active flag,
// scene, a RectTransform as its transform, components, Find (with objects a scene would hold made
// on first lookup) and SendMessage.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal RectTransform m_transform;
        internal bool m_active = true;
        /// <summary>Made by a lookup (GameObject.Find); equals null until used.</summary>
        internal bool lookupMade;
        internal bool used;
        /// <summary>Stands for an object a scene would hold: lookups below it and GetComponent make what is asked.</summary>
        internal bool sceneAuthored;
        /// <summary>A prefab template loaded from a bundle or Resources (no scene, never updated).</summary>
        internal bool isTemplate;
        internal SceneData sceneData;
        internal List<AnimationEventData> animEvents;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            m_name = name;
            World.InitObject(this);
            World.AddRoot(this, World.SceneForNewObject());
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool raw)
        {
            m_name = name;
            World.InitObject(this);
        }

        /// <summary>
        /// An object made by a lookup compares equal to null until some member touches it through
        /// Use, which Unity's live objects never do.
        /// </summary>
        internal override bool IsNullLike { get { return destroyed || (lookupMade && !used); } }

        internal void Use()
        {
            for (var g = this; !ReferenceEquals(g, null); g = g.m_transform.m_parent?.go)
            {
                if (g.used) break;
                g.used = true;
            }
        }

        public override string name { get { Use(); return m_name; } set { Use(); m_name = value; } }

        public Transform transform { get { Use(); return m_transform; } }

        public bool activeSelf { get { Use(); return m_active; } }

        public bool activeInHierarchy { get { Use(); return ActiveInHierarchy; } }

        internal bool ActiveInHierarchy
        {
            get
            {
                for (var g = this; !ReferenceEquals(g, null); g = g.m_transform.m_parent?.go)
                {
                    if (!g.m_active || g.destroyed) return false;
                    if (ReferenceEquals(g.m_transform.m_parent, null) && g.isTemplate) return false;
                }
                return true;
            }
        }

        public Scene scene { get { Use(); return new Scene(Root.sceneData); } }

        internal GameObject Root
        {
            get
            {
                var g = this;
                while (!ReferenceEquals(g.m_transform.m_parent, null)) g = g.m_transform.m_parent.go;
                return g;
            }
        }

        public void SetActive(bool value)
        {
            Use();
            if (m_active == value) return;
            bool was = ActiveInHierarchy;
            m_active = value;
            bool now = ActiveInHierarchy;
            if (!was && now) World.OnActivated(this);
            else if (was && !now) World.OnDeactivated(this);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            Use();
            var c = FindOwn(type);
            // When nothing of the type is attached and the object is sceneAuthored, this stub adds
            // a fresh component and returns it, while Unity returns null.
            if (ReferenceEquals(c, null) && sceneAuthored && CanAdd(type)) c = AddComponent(type);
            return c;
        }

        internal Component FindOwn(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return type.IsInstanceOfType(m_transform) ? m_transform : null;
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        static bool CanAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters;
        }

        public T[] GetComponents<T>()
        {
            Use();
            var list = new List<T>();
            foreach (var c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            Use();
            var c = FindInChildren(this, typeof(T));
            // For an object made by a lookup, a component found nowhere below is added to this
            // object itself, instead of the null Unity returns.
            if (ReferenceEquals(c, null) && lookupMade && CanAdd(typeof(T))) c = AddComponent(typeof(T));
            return (T)(object)c;
        }

        static Component FindInChildren(GameObject g, Type type)
        {
            if (!g.ActiveInHierarchy && !g.isTemplate) return null;
            var c = g.FindOwn(type);
            if (!ReferenceEquals(c, null)) return c;
            foreach (var child in g.m_transform.children.ToArray())
            {
                c = FindInChildren(child.go, type);
                if (!ReferenceEquals(c, null)) return c;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Use();
            if (typeof(Transform).IsAssignableFrom(componentType)) return m_transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            World.Attach(this, c, true);
            return c;
        }

        /// <summary>Calls the method on each behaviour of this object that has one (the engine's own
        /// messages: animation events, OnRectTransformDimensionsChange).</summary>
        internal void SendMessage(string methodName)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) World.InvokeMessage(mb, methodName);
        }

        public static GameObject Find(string name) { return World.Find(name); }
    }
}
