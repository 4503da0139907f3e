// Stand-in for DeJson (Serializer and Deserializer, the JSON mapper the game's server messages go through):
// objects are written and read by their public fields, by name, with nested objects, arrays (jagged too), lists
// and string-keyed dictionaries. Writing hands on to System.Text.Json's Utf8JsonWriter; reading parses with the
// MiniJSON stand-in and converts its plain values to the field types as DeJson does (through Convert, so "5"
// fills an int field and 5 a string field). Fields missing from the text keep their defaults; text that isn't
// JSON reads as null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace DeJson
{
    public static class Serializer
    {
        // Only the plain form is here: no caller asks for type names written beside derived objects.
        public static string Serialize(object obj, bool includeTypeInfoForDerivedTypes = false)
        {
            if (includeTypeInfoForDerivedTypes)
                throw new NotSupportedException("DeJson type info is not supported by this stand-in");
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
                {
                    Write(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void Write(Utf8JsonWriter writer, object value)
        {
            if (value == null) { writer.WriteNullValue(); return; }
            if (value is string) { writer.WriteStringValue((string)value); return; }
            if (value is bool) { writer.WriteBooleanValue((bool)value); return; }
            if (value is char) { writer.WriteStringValue(value.ToString()); return; }
            if (value is Enum) { writer.WriteNumberValue(Convert.ToInt64(value)); return; }
            if (value is float) { writer.WriteNumberValue((float)value); return; }
            if (value is double) { writer.WriteNumberValue((double)value); return; }
            if (value is decimal) { writer.WriteNumberValue((decimal)value); return; }
            if (value is ulong) { writer.WriteNumberValue((ulong)value); return; }
            if (value.GetType().IsPrimitive) { writer.WriteNumberValue(Convert.ToInt64(value)); return; }
            IDictionary table = value as IDictionary;
            if (table != null)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in table)
                {
                    writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    Write(writer, entry.Value);
                }
                writer.WriteEndObject();
                return;
            }
            IEnumerable items = value as IEnumerable;
            if (items != null)
            {
                writer.WriteStartArray();
                foreach (object item in items)
                    Write(writer, item);
                writer.WriteEndArray();
                return;
            }
            writer.WriteStartObject();
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                writer.WritePropertyName(field.Name);
                Write(writer, field.GetValue(value));
            }
            writer.WriteEndObject();
        }
    }

    public class Deserializer
    {
        public T Deserialize<T>(string json)
        {
            return (T)ConvertTo(Facebook.MiniJSON.Json.Deserialize(json), typeof(T));
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(object))
                return value;
            if (type.IsArray)
            {
                IList source = (IList)value;
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, source.Count);
                for (int i = 0; i < source.Count; i++)
                    array.SetValue(ConvertTo(source[i], elementType), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type elementType = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    list.Add(ConvertTo(item, elementType));
                return list;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                Type[] arguments = type.GetGenericArguments();
                IDictionary table = (IDictionary)Activator.CreateInstance(type);
                foreach (KeyValuePair<string, object> entry in (Dictionary<string, object>)value)
                    table[ConvertTo(entry.Key, arguments[0])] = ConvertTo(entry.Value, arguments[1]);
                return table;
            }
            if (type.IsEnum)
            {
                string name = value as string;
                return name != null ? Enum.Parse(type, name) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            Dictionary<string, object> fields = value as Dictionary<string, object>;
            if (fields == null)
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            object obj = Activator.CreateInstance(type, true);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object fieldValue;
                if (fields.TryGetValue(field.Name, out fieldValue))
                    field.SetValue(obj, ConvertTo(fieldValue, field.FieldType));
            }
            return obj;
        }
    }
}
