/*
 * Makes a new square RenderTexture with a 16-bit depth buffer on each Get; its name is the given
 * prefix followed by the texture's instance ID, so textures from one factory get distinct names.
 */
using UnityEngine;

public class RenderTextureFactory
{
	private readonly int textureSize;
	private readonly string name;
	private readonly bool isPowerOfTwo;

	public RenderTextureFactory(int textureSize, bool isPowerOfTwo = true, string name = "")
	{
		this.textureSize = textureSize;
		this.isPowerOfTwo = isPowerOfTwo;
		this.name = name;
	}

	public RenderTexture Get()
	{
		var radarTexture = new RenderTexture(textureSize, textureSize, 16);
		radarTexture.isPowerOfTwo = isPowerOfTwo;
		radarTexture.name = name + radarTexture.GetInstanceID();

		return radarTexture;
	}
}
