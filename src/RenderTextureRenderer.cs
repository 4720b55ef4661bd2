/*
 * Points renderCam at a RenderTexture created by Initialize and releases that texture in
 * OnDestroy, so Initialize must run before the object is destroyed.
 */
using UnityEngine;

public class RenderTextureRenderer : MonoBehaviour
{
	[SerializeField] private Camera renderCam;

	private RenderTexture renderTex;
	private RenderTextureFactory renderTexFactory;
	
	public Camera RenderCamera {
		get { return renderCam; }
	}

	public RenderTexture GeneratedRenderTexture {
		get { return renderTex; }
	}

	/// <summary>
	/// Defaults to a non-power-of-two texture, unlike RenderTextureFactory, which defaults to power
	/// of two.
	/// </summary>
	public void Initialize(int renderTextureSize, bool isPowerOfTwo = false, string name = "")
	{
		renderTexFactory = new RenderTextureFactory(renderTextureSize, isPowerOfTwo, name);
		renderTex = renderTexFactory.Get();
		renderCam.targetTexture = renderTex;
	}

	public void ToggleRenderCam(bool toggle)
	{
		renderCam.enabled = toggle;
	}

	private void OnDestroy()
	{
		renderTex.Release();
	}
}
