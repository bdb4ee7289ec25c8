using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An outline effect for Text. It stamps four copies of the glyph mesh, in effectColor, at (+x,
/// +y), (+x, -y), (-x, +y) and (-x, -y) of effectDistance. With best-fit sizing the offsets shrink
/// in proportion to the font size actually used.
/// </summary>
[RequireComponent(typeof(Text))]
public class TextoOutline : Shadow 
{
	public override void ModifyMesh(VertexHelper vertexHelper)
	{
		if (!this.IsActive())
		{
			return;
		}
		
		Text text = this.GetComponent<Text>();
		
		float scale = 1.0f;
		if (text && text.resizeTextForBestFit)
		{
			// The scale is the chosen size over the maximum minus one. With 19 used and a maximum
			// of 40 the scale is 19 / 39, about 0.49, and with 39 used it is exactly 1.
			scale = (float)(text.cachedTextGenerator.fontSizeUsedForBestFit) / (text.resizeTextMaxSize - 1);
		}
		
		List<UIVertex> verts = new List<UIVertex>();
		vertexHelper.GetUIVertexStream(verts);

		int start = 0;
		int end = verts.Count;
		// Each pass receives the vertex count at call time as its end. For N vertices, the first
		// pass covers [0, N) and each later pass covers the N vertices added by the pass before
		// it, so the list ends at 5N.
		base.ApplyShadow(verts, effectColor, start, verts.Count, effectDistance.x * scale, effectDistance.y * scale);
		
		start = end;
		end = verts.Count;
		base.ApplyShadow(verts, effectColor, start, verts.Count, effectDistance.x * scale, -effectDistance.y * scale);
		
		start = end;
		end = verts.Count;
		base.ApplyShadow(verts, effectColor, start, verts.Count, -effectDistance.x * scale, effectDistance.y * scale);
		
		start = end;
		end = verts.Count;
		base.ApplyShadow(verts, effectColor, start, verts.Count, -effectDistance.x * scale, -effectDistance.y * scale);
		
		vertexHelper.Clear();
		vertexHelper.AddUIVertexTriangleStream(verts);
	}
}
