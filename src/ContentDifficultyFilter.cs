/// <summary>
/// Four content difficulty values; None is first, so it is the zero default.
/// </summary>
public enum ContentDifficultyFilter {
	None, Easy, Medium, Hard
}
