/*
 * Looks up a designer-set sprite by asset name with a linear scan, returning null when none
 * matches; the first match wins.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Sprites", menuName = "UI/SpriteDictionary")]
public class SpriteDictionary : ScriptableObject
{
	[SerializeField]
	private Sprite[] sprites;

	public Sprite Get(string name)
	{
		for (int i = 0; i < sprites.Length; i++)
		{
			if (sprites[i].name == name) return sprites[i];
		}

		return null;
	}
}
