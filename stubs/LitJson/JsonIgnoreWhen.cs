// Stand-in for the maker's LitJson fork (RaltaRa.LitJson), not the real library: the directions in
// which a [JsonIgnore] member is skipped; the attribute in src/ combines both with '|'.
using System;

namespace RaltaRa.LitJson
{
    [Flags]
    public enum JsonIgnoreWhen
    {
        Serializing = 1,
        Deserializing = 2
    }
}
