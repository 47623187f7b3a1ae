// Stands in for the Unity engine (UnityEngine.EventSystems): the drag events a slider's handlers get.
namespace UnityEngine.EventSystems
{
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        /// <summary>The object being dragged.</summary>
        public GameObject pointerDrag { get; set; }
    }
}
