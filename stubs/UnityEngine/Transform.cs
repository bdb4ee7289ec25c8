// Part of the stand-in for the Unity engine (see README.md): Transform and RectTransform.
// The tree itself lives in GameObject; values are plain stored local values, and the
// world ones are worked out through the parent chain.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Keeps plain local position, rotation and scale, and works out world values by walking the
	/// parent chain held in GameObject; SetParent rewrites the local values so that the world ones
	/// stay. World scale multiplies the parents' scales axis by axis and ignores their rotation,
	/// unlike Unity, whose lossyScale takes rotation into account.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = new Quaternion(0, 0, 0, 1);
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		internal virtual void Copia(Transform t) { localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale; }

		// ---- tree ----
		public Transform parent { get => go.padre?.transform; set => SetParent(value); }
		public int childCount => go.hijos.Count;
		public Transform GetChild(int index) => go.hijos[index].transform;
		/// <summary>
		/// A root object keeps its place in this stub, unlike Unity, where root objects are also
		/// reordered among the scene's roots.
		/// </summary>
		public void SetAsLastSibling() { var h = go.padre?.hijos; if (h != null) { h.Remove(go); h.Add(go); } }

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p?.go == go.padre) return;
			Vector3 pos = position, esc = lossyScale; Quaternion rot = rotation;
			bool antes = go.activeInHierarchy;
			Motor.CambiaPadre(go, p?.go);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				var pe = p == null ? new Vector3(1, 1, 1) : p.lossyScale;
				localScale = new Vector3(Div(esc.x, pe.x), Div(esc.y, pe.y), Div(esc.z, pe.z));
			}
			Motor.CambiaActivo(go, antes);
		}

		// Path of child names separated by '/', inactive children included.
		public Transform Find(string n)
		{
			var g = go;
			foreach (var parte in n.Split('/'))
			{
				if (parte.Length == 0) continue;
				g = g.hijos.Find(h => h.name == parte);
				if (g == null) return null;
			}
			return g.transform;
		}
		public Transform FindChild(string n) => Find(n);

		// ---- world values ----
		public Vector3 position
		{
			get => go.padre == null ? localPosition : parent.TransformPoint(localPosition);
			set => localPosition = go.padre == null ? value : parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => go.padre == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = go.padre == null ? value : Inversa(parent.rotation) * value;
		}
		internal Vector3 lossyScale
		{
			get
			{
				if (go.padre == null) return localScale;
				Vector3 p = parent.lossyScale, l = localScale;
				return new Vector3(p.x * l.x, p.y * l.y, p.z * l.z);
			}
		}
		public Vector3 localEulerAngles { get => Euler(localRotation); set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		public Vector3 forward => rotation * new Vector3(0, 0, 1);
		public Vector3 up => rotation * new Vector3(0, 1, 0);

		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Inversa(rotation) * d;
		public Vector3 TransformPoint(Vector3 p)
		{
			var e = lossyScale;
			return position + rotation * new Vector3(p.x * e.x, p.y * e.y, p.z * e.z);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 e = lossyScale, l = Inversa(rotation) * (p - position);
			return new Vector3(Div(l.x, e.x), Div(l.y, e.y), Div(l.z, e.z));
		}

		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		static Quaternion Inversa(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		// Unity's order (z, then x, then y), in degrees within [0, 360).
		static Vector3 Euler(Quaternion q)
		{
			float r12 = 2 * (q.y * q.z - q.w * q.x), r02 = 2 * (q.x * q.z + q.w * q.y), r22 = 1 - 2 * (q.x * q.x + q.y * q.y);
			float r10 = 2 * (q.x * q.y + q.w * q.z), r11 = 1 - 2 * (q.x * q.x + q.z * q.z);
			double x = Math.Asin(Math.Clamp(-r12, -1, 1)), y = Math.Atan2(r02, r22), z = Math.Atan2(r10, r11);
			static float G(double rad) { var g = (float)(rad * 180 / Math.PI) % 360; return g < 0 ? g + 360 : g; }
			return new Vector3(G(x), G(y), G(z));
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		// Anchors are taken as one point at the parent's pivot: anchoredPosition is the local x, y.
		public Vector2 anchoredPosition
		{
			get => new Vector2(localPosition.x, localPosition.y);
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

		internal override void Copia(Transform t)
		{
			base.Copia(t);
			if (t is RectTransform r) { sizeDelta = r.sizeDelta; pivot = r.pivot; anchorMin = r.anchorMin; anchorMax = r.anchorMax; }
		}
	}
}
