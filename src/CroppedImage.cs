using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays an Image with a sprite cropped to the aspect ratio of its transform.
/// </summary>
[ExecuteInEditMode]
public class CroppedImage : Image
{
	[SerializeField]
	private Vector2 anchor = new Vector2(0.5f, 0.5f);
	
	[SerializeField]
	private Sprite source;
	
	[SerializeField]
	private Vector2 offset;
	
	private Vector2 prevPosition;
	
	private Vector2 prevCroppedSize;
	
	
	/// <summary>
	/// Gets or sets the source sprite.
	/// </summary>
	/// <value>The source sprite.</value>
	public Sprite SourceSprite
	{
		get { return source; }
		set
		{
			source = value;
			RecalculateSprite();
		}
	}
	
	/// <summary>
	/// Gets or sets the offset.
	/// </summary>
	/// <value>The offset.</value>
	public Vector2 Offset
	{
		get { return offset; }
		set
		{
			offset = value;
			RecalculateSprite();
		}
	}
	
	/// <summary>
	/// Gets or sets the anchor.
	/// </summary>
	/// <value>The anchor.</value>
	public Vector2 Anchor
	{
		get { return anchor; }
		set
		{
			anchor = value;
			RecalculateSprite();
		}
	}
	
	protected override void Start()
	{
		base.Start();
		
		RecalculateSprite();
	}
	
	protected override void OnRectTransformDimensionsChange()
	{
		base.OnRectTransformDimensionsChange();
		
		RecalculateSprite();
	}
	
	private void RecalculateSprite()
	{
		if (source == null)
		{
			sprite = null;
			
			return;
		}
		
		// The texture rect start is used as the origin for cropping.
		var position = source.textureRect.position;
		
		var size = source.textureRect.size;
		
		var aspectRatio = size.x / size.y;
		
		var targetAspectRatio = rectTransform.rect.width / rectTransform.rect.height;
		
		Vector2 croppedPosition = position;
		
		Vector2 croppedSize = size;
		
		// A wider target keeps full width and trims height; otherwise it keeps full height and
		// trims width. Example: a 100x100 sprite in a 200x100 rect gives height 50, and with
		// anchor y 0.5 the crop starts 25 up.
		if (targetAspectRatio > aspectRatio)
		{
			croppedSize.y = size.x / targetAspectRatio;
			var emptySpaceY = size.y * anchor.y;
			var croppedExtraY = croppedSize.y * anchor.y;
			// Offset is scaled by the kept side's length, so 0.1 on a 100-wide sprite moves the
			// crop by 10 texels.
			croppedPosition.y += offset.y * size.x + (emptySpaceY - croppedExtraY);
			// Clamping keeps the crop inside the source rect whatever the offset or anchor.
			croppedPosition.y = Mathf.Clamp(croppedPosition.y, position.y, position.y + (size.y - croppedSize.y));
		}
		else
		{
			croppedSize.x = size.y * targetAspectRatio;
			var emptySpaceX = size.x * anchor.x;
			var croppedExtraX = croppedSize.x * anchor.x;
			croppedPosition.x += offset.x * size.y + (emptySpaceX - croppedExtraX);
			croppedPosition.x = Mathf.Clamp(croppedPosition.x, position.x, position.x + (size.x - croppedSize.x));
		}
		
		// Optimization: Only recalculate the new rect if it hasn't already been calculated before.
		if(this.sprite != null && this.sprite.texture == source.texture && croppedPosition == prevPosition && croppedSize == prevCroppedSize) return;
		prevPosition = croppedPosition;
		prevCroppedSize = croppedSize;
		
		// A new Sprite is created on every change in crop, so the cache check above avoids
		// allocating one per layout pass.
		sprite = Sprite.Create(source.texture, new Rect(croppedPosition, croppedSize), new Vector2(0.5f, 0.5f));
	}
}
