// Part of the stand-in for the Unity engine (see README.md): UnityEvent
// (UnityEngine.Events) and the event system's selection (UnityEngine.EventSystems). No pointer
// raycasts: nothing is drawn, so a touch is never over the UI.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		protected readonly List<UnityAction> oyentes = new List<UnityAction>();
		public void RemoveAllListeners() => oyentes.Clear();
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => oyentes.Add(call);
		public void RemoveListener(UnityAction call) => oyentes.Remove(call);
		// In the order they were added; a listener added or removed meanwhile counts from the next call.
		public void Invoke() { foreach (var o in oyentes.ToArray()) o(); }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }
		protected virtual void OnRectTransformDimensionsChange() { }
		public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
	}

	public interface ISelectHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler { void OnDeselect(BaseEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }

		protected override void OnEnable() { current = this; }
		protected override void OnDisable() { if (current == this) current = null; }

		// The old selection gets OnDeselect and the new one OnSelect, on their enabled scripts.
		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == currentSelectedGameObject) return;
			var datos = new BaseEventData(this);
			if (currentSelectedGameObject != null)
				foreach (var h in currentSelectedGameObject.GetComponents<IDeselectHandler>()) if (Habilitado(h)) h.OnDeselect(datos);
			currentSelectedGameObject = selected;
			if (selected != null)
				foreach (var h in selected.GetComponents<ISelectHandler>()) if (Habilitado(h)) h.OnSelect(datos);
		}
		static bool Habilitado(object h) => !(h is Behaviour b) || b.enabled && b.gameObject.activeInHierarchy;

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();
	}
}
