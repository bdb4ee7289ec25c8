/*
 * Bends the vertices of a UI Text vertically along an AnimationCurve. Each vertex's y is raised by
 * the curve, evaluated at the vertex's distance from the rect's left edge, times multiplicador.
 * Whenever the rect's size changes, and on Awake and OnEnable, the curve's last key is moved to
 * the rect's width so the curve spans the whole text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Text), typeof(RectTransform))]
public class TextoCurvado : BaseMeshEffect
{
	/// <value>La curva para dar a leer.</value>
	public AnimationCurve curva = AnimationCurve.Linear(0f, 0f, 1f, 10f);
	
	/// <value>El multiplicador a tener en cuanta sobre la curva.</value>
	public float multiplicador = 1f;
	
	// Referencia al rectangulo
	private RectTransform rectTransform;
	
	protected override void Awake()
	{
		base.Awake();
		this.rectTransform = this.GetComponent<RectTransform>();
		
		// Establecemos la curva para cuando nos salimos de ella
		OnRectTransformDimensionsChange();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		this.rectTransform = this.GetComponent<RectTransform>();
		
		// Establecemos la curva para cuando nos salimos de ella
		OnRectTransformDimensionsChange();
	}
	
	public override void ModifyMesh(VertexHelper vertexHelper)
	{
		if (!this.IsActive())
		{
			return;
		}
		
		List<UIVertex> vertexLista = new List<UIVertex>();
		vertexHelper.GetUIVertexStream(vertexLista);
		
		// Leemos los vertices y los collocamos a partir de la curva
		for (int i = 0; i < vertexLista.Count; i++)
		{
			UIVertex vertex = vertexLista[i];
			// Vertex x is relative to the pivot, and adding width * pivot.x measures it from the
			// left edge instead. With width 200 and pivot 0.5, x = -100 is evaluated at 0 and x =
			// 100 at 200. With the default curve, the right end then rises by 10 * multiplicador.
			vertex.position.y += curva.Evaluate(this.rectTransform.rect.width * this.rectTransform.pivot.x + vertex.position.x) * multiplicador;
			vertexLista[i] = vertex;
		}
		
		// The mesh is rebuilt from the triangle stream read above, which lists three vertices per
		// triangle.
		vertexHelper.Clear();
		vertexHelper.AddUIVertexTriangleStream(vertexLista);
	}
	
	protected override void OnRectTransformDimensionsChange()
	{
		// Automatizar la longitud de la curva
		if (this.rectTransform != null)
		{
			// The curve needs at least one key here. Only the last key moves, so the earlier keys
			// keep their times.
			Keyframe keyframe = this.curva[this.curva.length - 1];
			keyframe.time = this.rectTransform.rect.width;
			this.curva.MoveKey(this.curva.length - 1, keyframe);
		}
	}
}
