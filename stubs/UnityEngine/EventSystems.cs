// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, EventSystem, BaseEventData, PointerEventData,
// the pointer handler interfaces): plain replacement so the game's code runs without Unity.
// Nothing here raycasts: whoever "clicks" an object (the engine handle, a test) creates a PointerEventData and
// calls the handler interfaces on that object's components (pointer down, up, click), as Unity's input module does.
using UnityEngine;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// <summary>True when the component is enabled and its object active in the hierarchy.</summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>The scene's event system: the one current instance and the selected object.</summary>
    public class EventSystem : UIBehaviour
    {
        /// <summary>The most recently enabled event system (null when there is none).</summary>
        public static EventSystem current { get; set; }

        GameObject m_CurrentSelected;

        /// <summary>The selected object; a destroyed one reads as null.</summary>
        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            m_CurrentSelected = selected;
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            m_CurrentSelected = selected;
        }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (ReferenceEquals(current, this))
                current = null;
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }

        public EventSystem eventSystem { get; private set; }
    }

    /// <summary>One pointer event (a mouse button or a touch).</summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

}
