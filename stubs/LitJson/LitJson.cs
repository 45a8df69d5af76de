// Stand-in for the game's patched LitJson: the four members the served LitJson 0.19.0 lacks, on top
// of the package, which does all parsing and converting.
extern alias LitJsonPkg;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Pkg = LitJsonPkg::LitJson;

namespace LitJson
{
    public class JsonReader : Pkg.JsonReader
    {
        public JsonReader(string json) : base(json) { }
    }

    public class JsonData : Pkg.JsonData
    {
    }

    public static class JsonDataExtend
    {
        // A string value as it is; any other value as its JSON text.
        public static string ValueAsString(this Pkg.JsonData data)
        {
            if (data == null)
                return null;
            return data.IsString ? (string)data : data.ToJson();
        }
    }

    public class JsonMapper : Pkg.JsonMapper
    {
        private class Box<T> { public T v = default(T); }

        private static List<string> m_Errors = new List<string>();

        public static void ClearErrorStack() { m_Errors.Clear(); }

        public static bool HasInterpretError() { return m_Errors.Count > 0; }

        public static string GetInterpretError() { return string.Join(Environment.NewLine, m_Errors); }

        // Maps field by field, so a value that does not fit its field is recorded as an interpret
        // error and the rest of the object is still filled.
        private static object ReadValue(Type inst_type, JsonReader reader)
        {
            return Map(inst_type, Pkg.JsonMapper.ToObject(reader), inst_type.Name);
        }

        private static object Map(Type type, Pkg.JsonData data, string path)
        {
            if (data == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            Type[] args = type.IsGenericType ? type.GetGenericArguments() : Type.EmptyTypes;
            if (data.IsObject && args.Length == 2 && typeof(IDictionary).IsAssignableFrom(type) && args[0] == typeof(string))
            {
                IDictionary dict = (IDictionary)Activator.CreateInstance(type);
                foreach (string key in ((IDictionary)data).Keys)
                    dict[key] = Map(args[1], data[key], path + "." + key);
                return dict;
            }
            if (data.IsObject && !type.IsPrimitive && type != typeof(string) && !typeof(IEnumerable).IsAssignableFrom(type))
            {
                object obj = Activator.CreateInstance(type);
                foreach (string key in ((IDictionary)data).Keys)
                {
                    FieldInfo field = type.GetField(key);
                    PropertyInfo prop = field == null ? type.GetProperty(key) : null;
                    if (field != null)
                        field.SetValue(obj, Map(field.FieldType, data[key], path + "." + key));
                    else if (prop != null && prop.CanWrite)
                        prop.SetValue(obj, Map(prop.PropertyType, data[key], path + "." + key));
                }
                return obj;
            }
            Type elem = type.IsArray ? type.GetElementType() : (args.Length == 1 && typeof(IList).IsAssignableFrom(type) ? args[0] : null);
            if (data.IsArray && elem != null)
            {
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
                for (int i = 0; i < data.Count; i++)
                    list.Add(Map(elem, data[i], path + "[" + i + "]"));
                if (!type.IsArray)
                    return list;
                Array array = Array.CreateInstance(elem, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            Type box = typeof(Box<>).MakeGenericType(type);
            try
            {
                // Unlike the package's own ToObject, which stops with a JsonException at the first
                // value that does not fit its type, a failing leaf is caught here. Its path (for
                // example Item.list[2].id) and its message go into m_Errors, the leaf gets its
                // type's default, and its sibling values are still mapped.
                return box.GetField("v").GetValue(Pkg.JsonMapper.ToObject("{\"v\":" + data.ToJson() + "}", box));
            }
            catch (Exception e)
            {
                m_Errors.Add(path + ": " + e.Message);
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
        }
    }
}
