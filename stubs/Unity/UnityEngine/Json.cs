// Stands in for Unity's JsonUtility: public and [SerializeField] fields of [Serializable] types, no properties (via Newtonsoft.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
        });

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            if (obj is Object && !(obj is MonoBehaviour) && !(obj is ScriptableObject)) throw new ArgumentException("JsonUtility.ToJson does not support engine types.");
            var sw = new StringWriter();
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                serializer.Serialize(w, obj);
            return sw.ToString();
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            if (type.IsAbstract || typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var obj = Activator.CreateInstance(type, true);
            Populate(json, obj);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            Populate(json, objectToOverwrite);
        }
        static void Populate(string json, object target)
        {
            try
            {
                using (var r = new JsonTextReader(new StringReader(json)))
                {
                    if (!r.Read() || r.TokenType != JsonToken.StartObject) throw new ArgumentException("JSON must represent an object type.");
                    serializer.Populate(r, target);
                }
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
            Fill(target, 0);
        }

        // Unity leaves no null nested serializable object, array or list after reading.
        static void Fill(object o, int depth)
        {
            if (o == null || depth > 7) return;
            foreach (var f in SerializedFields(o.GetType()))
            {
                var t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t) || t == typeof(string) || t.IsPrimitive || t.IsEnum) continue;
                var v = f.GetValue(o);
                if (v == null)
                {
                    if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (!t.IsAbstract) v = Activator.CreateInstance(t, true);
                    if (v != null && !t.IsValueType) f.SetValue(o, v);
                }
                if (t.IsValueType) continue;
                if (v is IList list) { foreach (var e in list) if (e != null && !(e is string) && !e.GetType().IsPrimitive && !(e is Object)) Fill(e, depth + 1); }
                else Fill(v, depth + 1);
            }
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var fs)) return fs;
                var list = new List<FieldInfo>();
                var chain = new List<Type>();
                for (var k = type; k != null && k != typeof(object) && k != typeof(Object); k = k.BaseType) chain.Insert(0, k);
                foreach (var k in chain)
                    list.AddRange(k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(IsSerialized));
                return fieldCache[type] = list.ToArray();
            }
        }
        internal static bool IsSerialized(FieldInfo f)
            => !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
               && !f.IsDefined(typeof(NonSerializedAttribute), false) && CanSerialize(f.FieldType, 0);
        static bool CanSerialize(Type t, int nest)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && nest == 0 && CanSerialize(t.GetElementType(), 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return nest == 0 && CanSerialize(t.GetGenericArguments()[0], 1);
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return Marked(t);
        }

        internal static bool Marked(Type t) => (t.Attributes & TypeAttributes.Serializable) != 0;

        // Unity writes a null string as "" and a null array, list or nested object as an empty one.
        sealed class NoNulls : IValueProvider
        {
            readonly IValueProvider inner; readonly Type type;
            public NoNulls(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
            public void SetValue(object target, object value) => inner.SetValue(target, value);
            public object GetValue(object target)
            {
                var v = inner.GetValue(target);
                if (v != null || type.IsAbstract) return v;
                if (type == typeof(string)) return "";
                return type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type, true);
            }
        }

        sealed class UnityFieldResolver : DefaultContractResolver
        {
            /// <summary>
            /// Fields that hold engine object references, alone or in arrays and lists, are left
            /// out of the JSON entirely in this stub, unlike Unity's JsonUtility, which writes such
            /// references as instance IDs.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
                => SerializedFields(objectType).Where(f => !IsObjectRef(f.FieldType)).Cast<MemberInfo>().ToList();
            static bool IsObjectRef(Type t)
            {
                if (t.IsArray) t = t.GetElementType();
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
                return typeof(Object).IsAssignableFrom(t);
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.PropertyName = member.Name;
                p.Readable = p.Writable = true;
                p.Ignored = false;
                p.Converter = null;
                p.ShouldSerialize = null;
                p.DefaultValueHandling = DefaultValueHandling.Include;
                p.NullValueHandling = NullValueHandling.Include;
                p.ValueProvider = new NoNulls(p.ValueProvider, ((FieldInfo)member).FieldType);
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                c.ItemRequired = Required.Default;
                return c;
            }
        }
    }
}
