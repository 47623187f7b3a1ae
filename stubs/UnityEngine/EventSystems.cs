// Stands in for the Unity engine (UnityEngine.EventSystems): the drag events a slider's handlers get.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class PointerEventData
    {
        /// <summary>The object being dragged.</summary>
        public GameObject pointerDrag { get; set; }
    }
}
