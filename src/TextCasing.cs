/// <summary>
/// Casing options, where Default is 0 and therefore the enum's default value.
/// </summary>
public enum TextCasing
{
	Default,
	Lowercase,
	Uppercase,
}
