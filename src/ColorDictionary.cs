/*
 * Returns a designer-set color by index, or an all-zero Color for any index outside the array.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Colors", menuName = "UI/ColorDictionary")]
public class ColorDictionary : ScriptableObject
{
	[SerializeField]
	private Color[] colors;

	public Color Get(int index)
	{
		return colors.Length > index && index >= 0 ? colors[index] : new Color();
	}
}
