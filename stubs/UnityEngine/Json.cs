// Stand-in for UnityEngine's JsonUtility (the engine is not on this machine), handed on to
// Newtonsoft.Json with Unity's rules: public and [SerializeField] instance fields of
// [Serializable] types in declaration order; no properties, Dictionaries or statics; enums as
// numbers; no nulls (a null class, list or string is written and read as an empty one);
// ISerializationCallbackReceiver on every object reached; types without a parameterless
// constructor are made without running one.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Offers only ToJson(object) and FromJson&lt;T&gt; of Unity's JsonUtility; Unity also has
    /// pretty printing, FromJson with a Type and FromJsonOverwrite.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            NullValueHandling = NullValueHandling.Include,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Double,
        };

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, Formatting.None, settings);
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            try { return JsonConvert.DeserializeObject<T>(json, settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        internal static object Create(Type type)
        {
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : FormatterServices.GetUninitializedObject(type);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType)
                return t.GetGenericTypeDefinition() == typeof(List<>) && IsElement(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsElement(Type t)
        {
            return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    yield return f;
                }
        }

        /// <summary>The value Unity has where a field is null: an empty string, list or array, or a fresh object.</summary>
        internal static object EmptyOf(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t.IsClass) return Create(t);
            return null;
        }

        internal static void FillNulls(object o)
        {
            foreach (var f in SerializedFields(o.GetType()))
                if (!f.FieldType.IsValueType && f.GetValue(o) == null) f.SetValue(o, EmptyOf(f.FieldType));
        }

        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                c.DefaultCreator = () => Create(objectType);
                c.DefaultCreatorNonPublic = false;
                c.OverrideCreator = null;
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                    c.OnSerializingCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                c.OnDeserializedCallbacks.Add((o, ctx) =>
                {
                    FillNulls(o);
                    (o as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                });
                return c;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var list = new List<JsonProperty>();
                foreach (var f in SerializedFields(type))
                {
                    var p = base.CreateProperty(f, MemberSerialization.Fields);
                    p.PropertyName = f.Name;
                    p.Readable = true;
                    p.Writable = true;
                    p.Ignored = false;
                    p.ValueProvider = new NoNullProvider(p.ValueProvider, f.FieldType);
                    list.Add(p);
                }
                return list;
            }
        }

        sealed class NoNullProvider : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;
            public NoNullProvider(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
            public object GetValue(object target) { return inner.GetValue(target) ?? EmptyOf(type); }
            public void SetValue(object target, object value) { inner.SetValue(target, value ?? EmptyOf(type)); }
        }
    }
}
