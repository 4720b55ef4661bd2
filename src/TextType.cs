/// <summary>
/// The serialized numbers are explicit and do not follow name order. For example, H6 is 10 and H10
/// is 8.
/// </summary>
[System.Serializable]
public enum TextType {
	H0 = 0,
	H1 = 1,
	H2 = 2,
	H3 = 3,
	H4 = 4,
	H5 = 5,
	H6 = 10,
	H7 = 6,
	H8 = 7,
	H9 = 9,
	H10 = 8,
	H11 = 11
}
