// Part of the stand-in for the Unity engine (see README.md): the UI components
// (UnityEngine.UI). They keep the values set on them and draw nothing.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMaxSize { get; set; } = 40;
		public TextGenerator cachedTextGenerator { get; } = new TextGenerator();
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : MaskableGraphic { }

	public class Selectable : UIBehaviour
	{
		Image imagen;
		// The button's target graphic: by default the Image beside it.
		public Image image { get => imagen ?? GetComponent<Image>(); set => imagen = value; }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
		public Graphic placeholder { get; set; }
	}

	// The mesh a graphic would draw: a plain list of vertices.
	public class VertexHelper
	{
		readonly List<UIVertex> vertices = new List<UIVertex>();
		public void Clear() => vertices.Clear();
		public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(vertices); }
		public void AddUIVertexTriangleStream(List<UIVertex> verts) => vertices.AddRange(verts);
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
		public Vector2 effectDistance { get; set; } = new Vector2(1, -1);

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive()) return;
			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			ApplyShadow(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}

		// Copies verts[start..end) to the end of the list and turns the originals into the
		// shadow: moved by (x, y), in the shadow's colour.
		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			for (int i = start; i < end; i++)
			{
				var v = verts[i];
				verts.Add(v);
				v.position = v.position + new Vector3(x, y, 0);
				v.color = color;
				verts[i] = v;
			}
		}
	}
}
