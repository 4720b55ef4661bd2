// Stand-in for the maker's LitJson fork (RaltaRa.LitJson), not the real library: JsonMapper reads JSON
// text into a JsonData tree (System.Text.Json parses it) and maps objects to and from JSON by reflection.
// Mapped members are public instance fields (readonly ones too) and public properties: all readable
// ones are written, and those with a setter of any access are read. [JsonAlias] names the key both ways
// (the member's own name is accepted on reading only with acceptOriginalName), [JsonIgnore] skips the
// member in the directions its Usage names, and unknown keys are skipped. An integer literal is Natural,
// a literal with a fraction or exponent is Real; a number fills any numeric member (a Real only a whole
// one when it is integral). DateTime is read from ISO-8601 (or other invariant) text as UTC and written
// as ISO-8601 UTC.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace RaltaRa.LitJson
{
    public static class JsonMapper
    {
        internal const int MaxDepth = 256;

        sealed class Member
        {
            public string Name;
            public Type Type;
            public FieldInfo Field;
            public PropertyInfo Property;

            public object GetValue(object obj)
            {
                return Field != null
                    ? Field.GetValue(obj)
                    : Property.GetValue(obj, BindingFlags.DoNotWrapExceptions, null, null, null);
            }

            public void SetValue(object obj, object value)
            {
                if (Field != null)
                {
                    Field.SetValue(obj, value);
                }
                else
                {
                    Property.SetValue(obj, value, BindingFlags.DoNotWrapExceptions, null, null, null);
                }
            }
        }

        sealed class TypeMembers
        {
            public readonly List<Member> Written = new List<Member>();
            public readonly Dictionary<string, Member> Read = new Dictionary<string, Member>();
        }

        static readonly ConcurrentDictionary<Type, TypeMembers> membersByType = new ConcurrentDictionary<Type, TypeMembers>();

        /// <summary>
        /// Parses JSON text into a JsonData tree; the text "null" gives null.
        /// </summary>
        public static JsonData ToObject(string json)
        {
            if (json == null)
            {
                throw new ArgumentNullException("json");
            }
            var options = new JsonDocumentOptions
            {
                AllowTrailingCommas = true,
                CommentHandling = JsonCommentHandling.Skip,
                MaxDepth = MaxDepth
            };
            using (JsonDocument document = JsonDocument.Parse(json, options))
            {
                return FromElement(document.RootElement);
            }
        }

        public static T ToObject<T>(string json)
        {
            JsonData data = ToObject(json);
            object value = ConvertTo(data, typeof(T), "$");
            return value == null ? default(T) : (T)value;
        }

        public static string ToJson(object obj)
        {
            var writer = new JsonWriter();
            WriteValue(writer, obj, 0);
            return writer.ToString();
        }

        static JsonData FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonData obj = JsonData.NewObject();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        obj[property.Name] = FromElement(property.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    var items = new List<JsonData>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        items.Add(FromElement(item));
                    }
                    return JsonData.NewArray(items);
                case JsonValueKind.String:
                    return new JsonData(element.GetString());
                case JsonValueKind.Number:
                    string raw = element.GetRawText();
                    long natural;
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && element.TryGetInt64(out natural))
                    {
                        return new JsonData(natural);
                    }
                    return new JsonData(element.GetDouble());
                case JsonValueKind.True:
                    return JsonData.NewBoolean(true);
                case JsonValueKind.False:
                    return JsonData.NewBoolean(false);
                default:
                    return null;
            }
        }

        // ---- JsonData to .NET values ----

        static object ConvertTo(JsonData data, Type type, string path)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            if (data == null)
            {
                if (type.IsValueType && underlying == null)
                {
                    return Activator.CreateInstance(type);
                }
                return null;
            }
            if (underlying != null)
            {
                type = underlying;
            }
            if (type == typeof(JsonData))
            {
                return data;
            }
            if (type == typeof(object))
            {
                return ToPlainValue(data);
            }

            JsonType kind = data.GetJsonType();
            if (type == typeof(string))
            {
                if (kind != JsonType.String)
                {
                    throw Mismatch(kind, type, path);
                }
                return data.GetString();
            }
            if (type == typeof(bool))
            {
                if (kind != JsonType.Boolean)
                {
                    throw Mismatch(kind, type, path);
                }
                return data.GetBoolean();
            }
            if (type.IsEnum)
            {
                if (kind == JsonType.String)
                {
                    return Enum.Parse(type, data.GetString(), true);
                }
                if (kind == JsonType.Natural)
                {
                    return Enum.ToObject(type, data.GetNatural());
                }
                throw Mismatch(kind, type, path);
            }
            if (IsNumber(type))
            {
                return ConvertNumber(data, type, path);
            }
            if (type == typeof(DateTime))
            {
                if (kind != JsonType.String)
                {
                    throw Mismatch(kind, type, path);
                }
                return DateTime.Parse(data.GetString(), CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            }
            if (type.IsArray)
            {
                List<object> items = ConvertItems(data, type.GetElementType(), path);
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }

            Type[] dictionaryArgs = GenericArguments(type, typeof(IDictionary<,>), typeof(Dictionary<,>));
            if (dictionaryArgs != null)
            {
                if (kind != JsonType.Object && kind != JsonType.None)
                {
                    throw Mismatch(kind, type, path);
                }
                var dictionary = (IDictionary)CreateInstance(type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(dictionaryArgs) : type, path);
                foreach (string key in data.Keys)
                {
                    dictionary[ConvertKey(key, dictionaryArgs[0], path)] = ConvertTo(data[key], dictionaryArgs[1], path + "." + key);
                }
                return dictionary;
            }

            Type[] listArgs = GenericArguments(type, typeof(IList<>), typeof(List<>));
            if (listArgs != null)
            {
                var list = (IList)CreateInstance(type.IsInterface ? typeof(List<>).MakeGenericType(listArgs) : type, path);
                foreach (object item in ConvertItems(data, listArgs[0], path))
                {
                    list.Add(item);
                }
                return list;
            }

            if (kind != JsonType.Object && kind != JsonType.None)
            {
                throw Mismatch(kind, type, path);
            }
            object instance = CreateInstance(type, path);
            TypeMembers members = MembersOf(type);
            foreach (string key in data.Keys)
            {
                Member member;
                if (!members.Read.TryGetValue(key, out member))
                {
                    continue;
                }
                JsonData value = data[key];
                // A null can not fill a plain value type: the member keeps what the constructor gave it.
                if (value == null && member.Type.IsValueType && Nullable.GetUnderlyingType(member.Type) == null)
                {
                    continue;
                }
                member.SetValue(instance, ConvertTo(value, member.Type, path + "." + key));
            }
            return instance;
        }

        static List<object> ConvertItems(JsonData data, Type itemType, string path)
        {
            JsonType kind = data.GetJsonType();
            if (kind != JsonType.Array)
            {
                throw Mismatch(kind, itemType.MakeArrayType(), path);
            }
            var items = new List<object>();
            for (int i = 0; i < data.Count; i++)
            {
                items.Add(ConvertTo(data[i], itemType, path + "[" + i + "]"));
            }
            return items;
        }

        static object ConvertNumber(JsonData data, Type type, string path)
        {
            JsonType kind = data.GetJsonType();
            if (kind == JsonType.Natural)
            {
                return Convert.ChangeType(data.GetNatural(), type, CultureInfo.InvariantCulture);
            }
            if (kind == JsonType.Real)
            {
                double real = data.GetReal();
                bool whole = type != typeof(float) && type != typeof(double) && type != typeof(decimal);
                if (whole && Math.Truncate(real) != real)
                {
                    throw new InvalidCastException("JSON value " + real.ToString("R", CultureInfo.InvariantCulture) + " at " + path + " is not a whole number for " + type.Name + ".");
                }
                return Convert.ChangeType(real, type, CultureInfo.InvariantCulture);
            }
            throw Mismatch(kind, type, path);
        }

        static object ConvertKey(string key, Type keyType, string path)
        {
            if (keyType == typeof(string) || keyType == typeof(object))
            {
                return key;
            }
            if (keyType.IsEnum)
            {
                return Enum.Parse(keyType, key, true);
            }
            try
            {
                return Convert.ChangeType(key, keyType, CultureInfo.InvariantCulture);
            }
            catch (FormatException e)
            {
                throw new InvalidCastException("JSON key '" + key + "' at " + path + " can not be read as " + keyType.Name + ".", e);
            }
        }

        /// <summary>
        /// A value for a member typed object: string, int or long, double, bool, null,
        /// Dictionary&lt;string, object&gt; or List&lt;object&gt;.
        /// </summary>
        static object ToPlainValue(JsonData data)
        {
            if (data == null)
            {
                return null;
            }
            switch (data.GetJsonType())
            {
                case JsonType.String: return data.GetString();
                case JsonType.Natural:
                    long natural = data.GetNatural();
                    return natural >= int.MinValue && natural <= int.MaxValue ? (object)(int)natural : natural;
                case JsonType.Real: return data.GetReal();
                case JsonType.Boolean: return data.GetBoolean();
                case JsonType.Array:
                    var list = new List<object>();
                    for (int i = 0; i < data.Count; i++)
                    {
                        list.Add(ToPlainValue(data[i]));
                    }
                    return list;
                default:
                    var dictionary = new Dictionary<string, object>();
                    foreach (string key in data.Keys)
                    {
                        dictionary[key] = ToPlainValue(data[key]);
                    }
                    return dictionary;
            }
        }

        static object CreateInstance(Type type, string path)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                throw new InvalidCastException("Can not create the abstract type " + type.FullName + " at " + path + ".");
            }
            if (!type.IsValueType && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                throw new InvalidCastException(type.FullName + " at " + path + " has no parameterless constructor.");
            }
            return Activator.CreateInstance(type, true);
        }

        static Exception Mismatch(JsonType kind, Type type, string path)
        {
            return new InvalidCastException("JSON " + (kind == JsonType.None ? "empty value" : kind.ToString()) + " at " + path + " can not be read as " + type.Name + ".");
        }

        // ---- .NET values to JSON ----

        static void WriteValue(JsonWriter writer, object obj, int depth)
        {
            if (depth > MaxDepth)
            {
                throw new InvalidOperationException("JsonMapper.ToJson went deeper than " + MaxDepth + " levels; the object graph may hold a cycle.");
            }
            switch (obj)
            {
                case null: writer.WriteNull(); return;
                case JsonData data: data.WriteTo(writer); return;
                case string s: writer.Write(s); return;
                case bool b: writer.Write(b); return;
                case char c: writer.Write(c.ToString()); return;
                case Enum e: writer.Write(Convert.ToInt64(e, CultureInfo.InvariantCulture)); return;
                case ulong u64: writer.Write(u64); return;
                case float f: writer.Write(double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); return;
                case double d: writer.Write(d); return;
                case decimal m: writer.Write((double)m); return;
                case DateTime dt:
                    DateTime utc = dt.Kind == DateTimeKind.Local ? dt.ToUniversalTime() : DateTime.SpecifyKind(dt, DateTimeKind.Utc);
                    writer.Write(utc.ToString("o", CultureInfo.InvariantCulture));
                    return;
            }
            if (obj is IConvertible && IsNumber(obj.GetType()))
            {
                writer.Write(Convert.ToInt64(obj, CultureInfo.InvariantCulture));
                return;
            }
            if (obj is IDictionary dictionary)
            {
                writer.WriteObjectStart();
                foreach (DictionaryEntry entry in dictionary)
                {
                    writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    WriteValue(writer, entry.Value, depth + 1);
                }
                writer.WriteObjectEnd();
                return;
            }
            if (obj is IEnumerable enumerable)
            {
                writer.WriteArrayStart();
                foreach (object item in enumerable)
                {
                    WriteValue(writer, item, depth + 1);
                }
                writer.WriteArrayEnd();
                return;
            }
            writer.WriteObjectStart();
            foreach (Member member in MembersOf(obj.GetType()).Written)
            {
                writer.WritePropertyName(member.Name);
                WriteValue(writer, member.GetValue(obj), depth + 1);
            }
            writer.WriteObjectEnd();
        }

        // ---- Members ----

        static TypeMembers MembersOf(Type type)
        {
            return membersByType.GetOrAdd(type, FindMembers);
        }

        /// <summary>
        /// Walks from the type to its bases, so a member redeclared with 'new' or overridden in a
        /// subclass is taken from the subclass. Base class members are written first.
        /// </summary>
        static TypeMembers FindMembers(Type type)
        {
            var members = new TypeMembers();
            var seen = new HashSet<string>();
            const BindingFlags declared = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            for (Type level = type; level != null && level != typeof(object); level = level.BaseType)
            {
                int firstOfLevel = members.Written.Count;
                foreach (FieldInfo field in level.GetFields(declared))
                {
                    if (seen.Add(field.Name))
                    {
                        AddMember(members, field, field.FieldType, true, true, new Member { Field = field, Type = field.FieldType });
                    }
                }
                foreach (PropertyInfo property in level.GetProperties(declared))
                {
                    if (property.GetIndexParameters().Length > 0 || !seen.Add(property.Name))
                    {
                        continue;
                    }
                    bool readable = property.GetGetMethod(false) != null;
                    bool writable = property.GetSetMethod(true) != null;
                    AddMember(members, property, property.PropertyType, readable, writable, new Member { Property = property, Type = property.PropertyType });
                }
                // Moves this level's members in front of the subclass members found before them.
                List<Member> levelMembers = members.Written.GetRange(firstOfLevel, members.Written.Count - firstOfLevel);
                members.Written.RemoveRange(firstOfLevel, levelMembers.Count);
                members.Written.InsertRange(0, levelMembers);
            }
            return members;
        }

        static void AddMember(TypeMembers members, MemberInfo info, Type type, bool readable, bool writable, Member member)
        {
            var ignore = (JsonIgnore)Attribute.GetCustomAttribute(info, typeof(JsonIgnore), true);
            JsonIgnoreWhen skipped = ignore == null ? 0 : ignore.Usage;
            var alias = (JsonAlias)Attribute.GetCustomAttribute(info, typeof(JsonAlias), true);
            member.Name = alias == null ? info.Name : alias.Alias;

            if (readable && (skipped & JsonIgnoreWhen.Serializing) == 0)
            {
                members.Written.Add(member);
            }
            if (writable && (skipped & JsonIgnoreWhen.Deserializing) == 0)
            {
                members.Read[member.Name] = member;
                if (alias != null && alias.AcceptOriginal && !members.Read.ContainsKey(info.Name))
                {
                    members.Read[info.Name] = member;
                }
            }
        }

        static bool IsNumber(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return !type.IsEnum;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The type arguments when the type is the generic class, a subclass of it, or an interface
        /// the generic class implements with the same arguments (for example IDictionary&lt;K, V&gt;
        /// for Dictionary&lt;K, V&gt;, or IEnumerable&lt;T&gt; for List&lt;T&gt;); otherwise null.
        /// </summary>
        static Type[] GenericArguments(Type type, Type genericInterface, Type genericClass)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && (t.GetGenericTypeDefinition() == genericClass || t.GetGenericTypeDefinition() == genericInterface))
                {
                    return t.GetGenericArguments();
                }
            }
            if (type.IsInterface && type.IsGenericType)
            {
                Type[] args = type.GetGenericArguments();
                if (args.Length == genericClass.GetGenericArguments().Length && type.IsAssignableFrom(genericClass.MakeGenericType(args)))
                {
                    return args;
                }
            }
            return null;
        }
    }
}
