// Stand-in for UnityEngine's Object (the engine is not on this machine): identity, names, Unity's
// "destroyed equals null" comparison, Destroy (deferred), DontDestroyOnLoad and Instantiate.
using System;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int instanceId = ++nextId;
        internal bool destroyed;
        internal string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }

        internal virtual bool IsNullLike { get { return destroyed; } }

        public int GetInstanceID() { return instanceId; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.IsNullLike;
            bool bn = ReferenceEquals(b, null) || b.IsNullLike;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNullLike); }

        public override int GetHashCode() { return instanceId; }

        public override string ToString() { return m_name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            World.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!ReferenceEquals(go, null)) World.MoveToPersistent(go);
        }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        /// <summary>Copies a GameObject's tree (the game instantiates prefabs only).</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject can be copied: any other Object, such as a Component, fails this
            // cast with an InvalidCastException. Unity instead copies a component's whole
            // GameObject and returns the copy's matching component.
            return (T)(Object)World.Clone((GameObject)(Object)original, parent);
        }
    }

    /// <summary>Marks a private field for serialization (JsonUtility, Instantiate).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
