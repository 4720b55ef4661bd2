/// <summary>
/// Immutable price of a game: an amount plus the item reference that pays it, with checks for the
/// hard and soft currency references.
/// </summary>
public struct GameCost
{
	public readonly int Amount;
	public readonly string ItemReference;

	public GameCost(int amt, string reference)
	{
		Amount = amt;
		ItemReference = reference;
	}

	public bool IsHardCurrency
	{
		get
		{
			return ItemReference == "hard_currency";
		}
	}
	
	public bool IsSoftCurrency
	{
		get
		{
			return ItemReference == "soft_currency";
		}
	}
}
