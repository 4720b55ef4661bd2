// Stand-in for the maker's LitJson fork (RaltaRa.LitJson), not the real library: the kinds of value a
// JsonData holds. The fork splits numbers into Natural (whole, held as long) and Real (held as double).
namespace RaltaRa.LitJson
{
    public enum JsonType
    {
        None,
        Object,
        Array,
        String,
        Natural,
        Real,
        Boolean
    }
}
