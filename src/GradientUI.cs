/*
 * UI mesh effect that tints each vertex of a Graphic by its height, blending from gradientColor at
 * the bottom to backgroundColor at the top.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/Gradient")]
public class GradientUI : BaseMeshEffect
{
	public Color gradientColor = Color.black;
	public Color backgroundColor = Color.black;
	
    public override void ModifyMesh(VertexHelper helper)
    {
        if (!IsActive() || helper.currentVertCount == 0)
        {
            return;
        }
        // Scans the vertex stream for the lowest and highest y to get the element's height.
        List<UIVertex> vertices = new List<UIVertex>();
        helper.GetUIVertexStream(vertices);
        float topY = vertices[0].position.y;
        float bottomY = vertices[0].position.y;

        for (int i = 1; i < vertices.Count; i++)
        {
            float y = vertices[i].position.y;
            // Starting from vertex 0, each y either raises the top or lowers the bottom. else-if
            // is enough because a value cannot be both above the max and below the min.
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        float uiElementHeight = topY - bottomY;

        UIVertex vertex = new UIVertex();
        for (int i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref vertex, i);
            // The blend fraction is 0 at bottomY and 1 at topY; e.g. with bottom -50 and top 50, a
            // vertex at y 0 gets an even mix.
            vertex.color = Color.Lerp(gradientColor, backgroundColor, (vertex.position.y - bottomY) / uiElementHeight);
            helper.SetUIVertex(vertex, i);
        }
    }
}
