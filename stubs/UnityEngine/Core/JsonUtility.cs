// Stand-in for the Unity engine's JsonUtility: the engine's serialization rules for fields, written as JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            MemoryStream ms = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // A new instance is created for any type here, including MonoBehaviour and
            // ScriptableObject types, which Unity's FromJson refuses with an ArgumentException and
            // leaves to FromJsonOverwrite.
            object o = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
            // Malformed JSON surfaces as the System.Text.Json parse exception, where Unity throws
            // an ArgumentException.
            using (JsonDocument d = JsonDocument.Parse(json)) return Fill(o, d.RootElement);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { using (JsonDocument d = JsonDocument.Parse(json)) Fill(objectToOverwrite, d.RootElement); }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            List<Type> chain = new List<Type>();
            for (; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            foreach (Type ty in chain)
                foreach (FieldInfo f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType)) yield return f;
        }

        static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            Type e = Element(t);
            if (e != null) return Element(e) == null && Serializable(e);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !(t.Namespace ?? "").StartsWith("System");
        }

        static void WriteObject(Utf8JsonWriter w, object o)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(o.GetType())) { w.WritePropertyName(f.Name); WriteValue(w, f.GetValue(o), f.FieldType); }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float)) w.WriteRawValue(((float)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(double)) w.WriteRawValue(((double)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t.IsPrimitive) w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", v is Object u && u ? u.GetInstanceID() : 0); w.WriteEndObject(); }
            else if (Element(t) != null)
            {
                w.WriteStartArray();
                if (v != null) foreach (object x in (IEnumerable)v) WriteValue(w, x, Element(t));
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? Activator.CreateInstance(t, true));
        }

        static object Fill(object o, JsonElement el)
        {
            // A root that is not a JSON object leaves the target unchanged, where Unity throws an
            // ArgumentException saying the JSON must represent an object type.
            if (el.ValueKind != JsonValueKind.Object) return o;
            foreach (FieldInfo f in Fields(o.GetType()))
                if (el.TryGetProperty(f.Name, out JsonElement v) && Read(v, f.FieldType, f.GetValue(o), out object r)) f.SetValue(o, r);
            return o;
        }

        static bool Read(JsonElement v, Type t, object old, out object r)
        {
            r = null;
            if (t == typeof(string)) { if (v.ValueKind != JsonValueKind.String) return false; r = v.GetString(); return true; }
            if (t == typeof(bool)) { if (v.ValueKind != JsonValueKind.True && v.ValueKind != JsonValueKind.False) return false; r = v.GetBoolean(); return true; }
            if (t.IsEnum || t.IsPrimitive)
            {
                if (v.ValueKind != JsonValueKind.Number) return false;
                string raw = v.GetRawText();
                r = t.IsEnum ? Enum.ToObject(t, long.Parse(raw, CultureInfo.InvariantCulture)) : long.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l) ? Convert.ChangeType(l, t) : Convert.ChangeType(double.Parse(raw, CultureInfo.InvariantCulture), t);
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t)) return false;
            Type e = Element(t);
            if (e != null)
            {
                if (v.ValueKind != JsonValueKind.Array) return false;
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                foreach (JsonElement x in v.EnumerateArray()) list.Add(Read(x, e, null, out object xr) ? xr : e.IsValueType ? Activator.CreateInstance(e) : null);
                if (t.IsArray) { Array a = Array.CreateInstance(e, list.Count); list.CopyTo(a, 0); r = a; } else r = list;
                return true;
            }
            r = Fill(old ?? Activator.CreateInstance(t, true), v);
            return true;
        }
    }
}
