/*
 * Each WriteProperty overload emits a property name and then its value on a JsonWriter, so callers
 * write one member of the current JSON object in a single call, for Int64, string, bool or double
 * values.
 */
using System;

namespace RaltaRa.LitJson.Extensions
{
    public static class Extensions
    {
        public static void WriteProperty(this JsonWriter w, string name, Int64 value) {
            w.WritePropertyName(name);
            w.Write(value);
        }

        public static void WriteProperty(this JsonWriter w, string name, string value) {
            w.WritePropertyName(name);
            w.Write(value);
        }

        public static void WriteProperty(this JsonWriter w, string name, bool value) {
            w.WritePropertyName(name);
            w.Write(value);
        }

        public static void WriteProperty(this JsonWriter w, string name, double value) {
            w.WritePropertyName(name);
            w.Write(value);
        }
    }
}
