// Stand-in for the maker's LitJson fork (RaltaRa.LitJson), not the real library: JsonData is a tree
// of JSON values (object, array, string, Natural number held as long, Real number held as double,
// bool). A new JsonData holds nothing (JsonType.None, written as {}) and becomes an object at its first
// key set. Reading a missing key throws KeyNotFoundException; a JSON null is a null entry.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace RaltaRa.LitJson
{
    /// <summary>
    /// One type tag decides which of the value fields counts, and every getter, cast and indexer
    /// checks that tag first, throwing InvalidOperationException or InvalidCastException on a
    /// mismatch; the one exception is that a Natural is widened when a Real is read. An object
    /// keeps a dictionary together with a key list, so writing and reading by position both follow
    /// the order in which keys were added. WriteTo walks the tree through JsonWriter and writes
    /// null entries as JSON null. Copying from another JsonData duplicates the lists but shares the
    /// child JsonData instances.
    /// </summary>
    public class JsonData
    {
        JsonType type;
        string stringValue;
        long naturalValue;
        double realValue;
        bool booleanValue;
        List<JsonData> arrayValue;
        Dictionary<string, JsonData> objectValue;
        List<string> objectKeys;

        public JsonData()
        {
        }

        public JsonData(int number)
        {
            SetNatural(number);
        }

        public JsonData(long number)
        {
            SetNatural(number);
        }

        public JsonData(double number)
        {
            SetReal(number);
        }

        public JsonData(string str)
        {
            type = JsonType.String;
            stringValue = str;
        }

        /// <summary>
        /// Wraps a boxed bool, whole number (Natural), float, double or decimal (Real) or string, or
        /// copies another JsonData's value.
        /// </summary>
        public JsonData(object obj)
        {
            switch (obj)
            {
                case bool b: SetBoolean(b); break;
                case string s: type = JsonType.String; stringValue = s; break;
                case int i: SetNatural(i); break;
                case long l: SetNatural(l); break;
                case short s16: SetNatural(s16); break;
                case sbyte s8: SetNatural(s8); break;
                case byte u8: SetNatural(u8); break;
                case ushort u16: SetNatural(u16); break;
                case uint u32: SetNatural(u32); break;
                case ulong u64: SetNatural(checked((long)u64)); break;
                case float f: SetReal(double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); break;
                case double d: SetReal(d); break;
                case decimal m: SetReal((double)m); break;
                case JsonData other: CopyFrom(other); break;
                default:
                    throw new ArgumentException("JsonData cannot wrap " + (obj == null ? "null" : "a " + obj.GetType().FullName) + ".");
            }
        }

        public static implicit operator JsonData(string data)
        {
            return data == null ? null : new JsonData(data);
        }

        public static implicit operator JsonData(long data)
        {
            return new JsonData(data);
        }

        public static implicit operator JsonData(int data)
        {
            return new JsonData(data);
        }

        public static explicit operator string(JsonData data)
        {
            if (data == null)
            {
                return null;
            }
            if (data.type != JsonType.String)
            {
                throw new InvalidCastException("JsonData holds " + data.type + ", not a String.");
            }
            return data.stringValue;
        }

        /// <summary>
        /// Natural values only; the long is narrowed unchecked.
        /// </summary>
        public static explicit operator int(JsonData data)
        {
            if (data == null || data.type != JsonType.Natural)
            {
                throw new InvalidCastException("JsonData holds " + (data == null ? "null" : data.type.ToString()) + ", not a Natural.");
            }
            return unchecked((int)data.naturalValue);
        }

        /// <summary>
        /// Real values, and Natural ones widened.
        /// </summary>
        public static explicit operator double(JsonData data)
        {
            if (data == null)
            {
                throw new InvalidCastException("JsonData is null, not a Real.");
            }
            return data.GetReal();
        }

        /// <summary>
        /// Object members by key. A missing key throws KeyNotFoundException; setting a key on an empty
        /// JsonData makes it an object.
        /// </summary>
        public JsonData this[string prop_name]
        {
            get
            {
                if (type == JsonType.None)
                {
                    throw new KeyNotFoundException("The key '" + prop_name + "' was not present in the JsonData.");
                }
                EnsureType(JsonType.Object);
                JsonData value;
                if (!objectValue.TryGetValue(prop_name, out value))
                {
                    throw new KeyNotFoundException("The key '" + prop_name + "' was not present in the JsonData.");
                }
                return value;
            }
            set
            {
                if (type == JsonType.None)
                {
                    type = JsonType.Object;
                    objectValue = new Dictionary<string, JsonData>();
                    objectKeys = new List<string>();
                }
                EnsureType(JsonType.Object);
                if (!objectValue.ContainsKey(prop_name))
                {
                    objectKeys.Add(prop_name);
                }
                objectValue[prop_name] = value;
            }
        }

        /// <summary>
        /// Array elements, or object values in key order, by position.
        /// </summary>
        public JsonData this[int index]
        {
            get
            {
                if (type == JsonType.Object)
                {
                    return objectValue[objectKeys[index]];
                }
                EnsureType(JsonType.Array);
                return arrayValue[index];
            }
        }

        /// <summary>
        /// An object's keys in the order they were added; empty for an empty JsonData.
        /// </summary>
        public ICollection<string> Keys
        {
            get
            {
                if (type == JsonType.None)
                {
                    return new ReadOnlyCollection<string>(new List<string>());
                }
                EnsureType(JsonType.Object);
                return objectKeys.AsReadOnly();
            }
        }

        /// <summary>
        /// Elements of an array or members of an object; 0 for an empty JsonData.
        /// </summary>
        public int Count
        {
            get
            {
                switch (type)
                {
                    case JsonType.None: return 0;
                    case JsonType.Array: return arrayValue.Count;
                    case JsonType.Object: return objectValue.Count;
                    default: throw new InvalidOperationException("JsonData holds " + type + ", which has no Count.");
                }
            }
        }

        public bool IsString
        {
            get { return type == JsonType.String; }
        }

        public bool IsArray
        {
            get { return type == JsonType.Array; }
        }

        public bool IsNatural
        {
            get { return type == JsonType.Natural; }
        }

        public bool IsReal
        {
            get { return type == JsonType.Real; }
        }

        public JsonType GetJsonType()
        {
            return type;
        }

        public string GetString()
        {
            EnsureType(JsonType.String);
            return stringValue;
        }

        public long GetNatural()
        {
            EnsureType(JsonType.Natural);
            return naturalValue;
        }

        /// <summary>
        /// A Real, or a Natural widened to double.
        /// </summary>
        public double GetReal()
        {
            if (type == JsonType.Natural)
            {
                return naturalValue;
            }
            EnsureType(JsonType.Real);
            return realValue;
        }

        public string ToJson()
        {
            var writer = new JsonWriter();
            WriteTo(writer);
            return writer.ToString();
        }

        public override string ToString()
        {
            return type == JsonType.String ? stringValue : ToJson();
        }

        internal bool GetBoolean()
        {
            EnsureType(JsonType.Boolean);
            return booleanValue;
        }

        internal static JsonData NewObject()
        {
            var data = new JsonData();
            data.type = JsonType.Object;
            data.objectValue = new Dictionary<string, JsonData>();
            data.objectKeys = new List<string>();
            return data;
        }

        internal static JsonData NewArray(List<JsonData> items)
        {
            var data = new JsonData();
            data.type = JsonType.Array;
            data.arrayValue = items;
            return data;
        }

        internal static JsonData NewBoolean(bool value)
        {
            var data = new JsonData();
            data.SetBoolean(value);
            return data;
        }

        internal void WriteTo(JsonWriter writer)
        {
            switch (type)
            {
                case JsonType.None:
                    writer.WriteObjectStart();
                    writer.WriteObjectEnd();
                    break;
                case JsonType.Object:
                    writer.WriteObjectStart();
                    foreach (string key in objectKeys)
                    {
                        writer.WritePropertyName(key);
                        WriteItem(writer, objectValue[key]);
                    }
                    writer.WriteObjectEnd();
                    break;
                case JsonType.Array:
                    writer.WriteArrayStart();
                    foreach (JsonData item in arrayValue)
                    {
                        WriteItem(writer, item);
                    }
                    writer.WriteArrayEnd();
                    break;
                case JsonType.String: writer.Write(stringValue); break;
                case JsonType.Natural: writer.Write(naturalValue); break;
                case JsonType.Real: writer.Write(realValue); break;
                case JsonType.Boolean: writer.Write(booleanValue); break;
            }
        }

        static void WriteItem(JsonWriter writer, JsonData item)
        {
            if (item == null)
            {
                writer.WriteNull();
            }
            else
            {
                item.WriteTo(writer);
            }
        }

        void SetNatural(long number)
        {
            type = JsonType.Natural;
            naturalValue = number;
        }

        void SetReal(double number)
        {
            type = JsonType.Real;
            realValue = number;
        }

        void SetBoolean(bool value)
        {
            type = JsonType.Boolean;
            booleanValue = value;
        }

        void CopyFrom(JsonData other)
        {
            type = other.type;
            stringValue = other.stringValue;
            naturalValue = other.naturalValue;
            realValue = other.realValue;
            booleanValue = other.booleanValue;
            if (other.arrayValue != null)
            {
                arrayValue = new List<JsonData>(other.arrayValue);
            }
            if (other.objectValue != null)
            {
                objectValue = new Dictionary<string, JsonData>(other.objectValue);
                objectKeys = new List<string>(other.objectKeys);
            }
        }

        void EnsureType(JsonType expected)
        {
            if (type != expected)
            {
                throw new InvalidOperationException("JsonData holds " + type + ", not " + expected + ".");
            }
        }
    }
}
