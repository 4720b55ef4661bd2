/*
 * Gives the sibling Image a new soft-mask material each time it is enabled and maps the shine
 * texture as an alpha mask over just the sprite's rectangle within its texture. SetXOffset then
 * slides the shine by writing the _Min vector.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Image))]
[ExecuteInEditMode]
public class DynamicShineMaterial : MonoBehaviour
{

	[SerializeField] private Texture2D shineTexture;
	[SerializeField] private float initialXOffset = -1.0f;
	[SerializeField] private Vector2 uvScale;
	[SerializeField] private Vector2 uvOffset;
	
	const string SOFT_MASK_SHADER_NAME = "UI Extensions/SoftMaskShader";
	const string OFFSET_VAR = "_Min";
	const string UV_OFFSET_VAR = "_UvOffset";

	UnityEngine.UI.Image image;
	Material material;

	public void SetXOffset(float offset)
	{
		// Calls made before OnEnable has built the material are ignored.
		if (material == null) return;
		
		material.SetVector(OFFSET_VAR, new Vector4(offset, 0, 0, 0));
	}

	void OnEnable()
	{
		LoadMaterial();
		InitializeImage();
		SetShaderDefaultProperties();
	}

	void LoadMaterial()
	{
		material = new Material(Shader.Find(SOFT_MASK_SHADER_NAME));
	}
	
	void InitializeImage()
	{
		image = GetComponent<UnityEngine.UI.Image>();
		image.material = material;
	}
	
	void SetShaderDefaultProperties()
	{
		// Example: a 256-wide sprite at x 512 in a 1024-wide texture gives scale 4 and offset 0.5,
		// so the shader offset is 0.5 × 4 = 2, which equals textureRect.x divided by the sprite
		// width.
		uvScale = new Vector2(
			image.sprite.texture.width/image.sprite.textureRect.width, 
			image.sprite.texture.height/image.sprite.textureRect.height);
		uvOffset = new Vector2(
			image.sprite.textureRect.x/image.sprite.texture.width, 
			image.sprite.textureRect.y/image.sprite.texture.height);
		
		material.SetVector(UV_OFFSET_VAR, new Vector2(uvOffset.x * uvScale.x, uvOffset.y * uvScale.y));
		material.SetVector("_AlphaUV", uvScale);
		material.SetTexture("_AlphaMask", shineTexture);
		material.SetVector(OFFSET_VAR, new Vector4(initialXOffset, 0, 0, 0));
	}
}
