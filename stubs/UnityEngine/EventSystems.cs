// Stand-in for the Unity engine's UnityEngine.EventSystems (not the real engine): UIBehaviour (the base
// of the UI components), the EventSystem and its input module, EventTrigger, the pointer event data
// and the drag handler interfaces. No raycasting: the host drives buttons directly.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start()
        {
        }

        protected virtual void OnRectTransformDimensionsChange()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
    }

    public class StandaloneInputModule : UIBehaviour
    {
    }

    public class EventTrigger : MonoBehaviour
    {
    }

    public class BaseEventData
    {
        internal BaseEventData()
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        internal PointerEventData()
        {
        }

        /// <summary>The pointer's position on screen.</summary>
        public Vector2 position { get; internal set; }
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
