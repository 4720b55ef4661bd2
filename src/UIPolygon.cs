/*
 * Draws a filled regular polygon as a triangle fan from the first vertex. Its corners lie on the
 * ellipse inscribed in the pixel-adjusted rectangle. Rotation is in radians, and zero puts the
 * first corner at the top.
 */
using UnityEngine;

public class UIPolygon : UnityEngine.UI.MaskableGraphic
{

	[SerializeField]
	float rotation;
	[SerializeField]
	int numberOfSides = 3;

	protected override void OnPopulateMesh(UnityEngine.UI.VertexHelper vertHelper)
	{
		vertHelper.Clear();

		Rect r = GetPixelAdjustedRect();

		Vector2 centerPoint = r.center;
		Vector2 median = r.size * 0.5f;

		float sidesAngle = 360 * Mathf.Deg2Rad / numberOfSides;
		float anglePosition = rotation;

		//Create polygon points
		for (int i = 0;i < numberOfSides;i++)
		{
			float x = Mathf.Sin(anglePosition) * median.x + centerPoint.x;
			float y = Mathf.Cos(anglePosition) * median.y + centerPoint.y;

			Vector3 vertPosition = new Vector3(x, y);

			vertHelper.AddVert(vertPosition, color, Vector2.zero);

			anglePosition += sidesAngle;
		}

		//adding triangles
		for (int i = 1;i < numberOfSides - 1;i++)
		{
			// Four sides give triangles 0,1,2 and 0,2,3. Fewer than three sides add vertices but
			// no triangles.
			vertHelper.AddTriangle(0, i, i + 1);
		}
	}
}
