/// <summary>
/// Options for an animated currency counter; null times mean the counter's own defaults apply.
/// </summary>
public class CurrencyTextAnimProperties
{

    public CurrencyTextAnimProperties()
    {
        ShowChangeText = false;
        AnimationTime = null;
        BufferTimeAroundTween = null;
    }

    public bool ShowChangeText { get; set; }

    public float? AnimationTime { get; set; }

    public float? BufferTimeAroundTween { get; set; }

    /// <summary>
    /// Allow the tween to both tally on top of its current amount, but also count to the new/updated value
    /// </summary>
    public long AmountChangedBy { get; set; }
    /// <summary>
    /// When true, the final value is the current amount plus AmountChangedBy rather than a supplied
    /// target.
    /// </summary>
    public bool CalculateFinalUsingAmountChange { get; set; }
}
