// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (the engine is not on this
// machine): the link to the GameObject, the enabled flag and coroutines.
using System;
using System.Collections;
using StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { go?.Use(); return go; } }

        public Transform transform { get { return gameObject?.transform; } }

        public override string name { get { return !ReferenceEquals(go, null) ? go.name : m_name; } set { if (!ReferenceEquals(go, null)) go.name = value; else m_name = value; } }

        internal override bool IsNullLike { get { return destroyed || (!ReferenceEquals(go, null) && go.IsNullLike); } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                OnEnabledChanged();
            }
        }

        internal virtual void OnEnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (ReferenceEquals(go, null) || !go.ActiveInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (!ReferenceEquals(go, null) ? go.m_name : "") + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }
    }
}
