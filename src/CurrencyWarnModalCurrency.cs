/// <summary>
/// Two currency kinds a warning modal can refer to.
/// </summary>
public enum CurrencyWarnModalCurrency {
	Hard,
	Soft
}
