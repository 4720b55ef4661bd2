/// <summary>
/// Fluent builder for CurrencyTextAnimProperties: the constructor creates one properties value,
/// each setter writes a single field and returns the builder for chaining, and Build returns the
/// stored value. Setters can be called in any order and more than once, and the last call for a
/// field wins. Any field never set keeps its default.
/// </summary>
public class CurrencyTextAnimPropertiesBuilder
{
    private CurrencyTextAnimProperties properties;

    public CurrencyTextAnimPropertiesBuilder()
    {
        properties = new CurrencyTextAnimProperties();
    }

    public CurrencyTextAnimPropertiesBuilder ShowChangeText(bool showChangeText)
    {
        properties.ShowChangeText = showChangeText;
        return this;
    }

    public CurrencyTextAnimPropertiesBuilder AnimationTime(float animationTime)
    {
        properties.AnimationTime = animationTime;
        return this;
    }

    public CurrencyTextAnimPropertiesBuilder BufferTimeAroundTween(float bufferTimeAroundTween)
    {
        properties.BufferTimeAroundTween = bufferTimeAroundTween;
        return this;
    }

    public CurrencyTextAnimPropertiesBuilder AmountChangedBy(long amountChangedBy)
    {
        properties.AmountChangedBy = amountChangedBy;
        return this;
    }

    public CurrencyTextAnimPropertiesBuilder CalculateFinalUsingAmountChange(bool useAmountChange)
    {
        properties.CalculateFinalUsingAmountChange = useAmountChange;
        return this;
    }

    public CurrencyTextAnimProperties Build()
    {
        return properties;
    }
}
