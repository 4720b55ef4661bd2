/*
 * Recolours a UI graphic's vertices with a vertical gradient, each time the graphic rebuilds its
 * mesh. ModifyMesh finds the lowest and highest vertex y, then lerps every vertex colour from
 * bottomColor at the bottom to topColor at the top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GradientText : BaseMeshEffect
{
    [SerializeField]
    private Color32 topColor = Color.white;

    [SerializeField]
    private Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper helper)
    {
        if (!IsActive() || helper.currentVertCount == 0)
        {
            return;
        }

        List<UIVertex> vertexList = new List<UIVertex>();
        helper.GetUIVertexStream(vertexList);

        float bottomY = vertexList[0].position.y;
        float topY = vertexList[0].position.y;

        for (int i = 1; i < vertexList.Count; i++)
        {
            float y = vertexList[i].position.y;

            if (y > topY)
            {
                topY = y;
            }

            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        float yRange = topY - bottomY;

        UIVertex vertex = new UIVertex();

        for (int i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref vertex, i);

            // Example: with bottomY 0 and topY 20, a vertex at y 5 gets t 0.25, a quarter of the
            // way from bottomColor to topColor.
            vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / yRange);

            helper.SetUIVertex(vertex, i);
        }

        return;
    }
}
