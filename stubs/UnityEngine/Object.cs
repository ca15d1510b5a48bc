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

        public Object() { }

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

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNullLike); }

        public override int GetHashCode() { return instanceId; }

        public override string ToString() { return m_name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            World.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { if (!ReferenceEquals(obj, null)) World.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!ReferenceEquals(go, null)) World.MoveToPersistent(go);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

        public static Object Instantiate(Object original) { return Instantiate(original, null); }

        public static Object Instantiate(Object original, Transform parent)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return World.Clone(go, parent);
            if (original is Component c)
            {
                var copy = World.Clone(c.gameObject, parent);
                int idx = c.gameObject.components.IndexOf(c);
                return copy.components[idx];
            }
            var o = (Object)original.MemberwiseClone();
            o.instanceId = ++nextId;
            o.m_name = original.m_name + "(Clone)";
            return o;
        }
    }

    /// <summary>Marks a private field for serialization (JsonUtility, Instantiate).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
