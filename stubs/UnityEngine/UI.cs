// Stand-in for the engine's UI, event-system and UnityEvent types (Text, Image, Button, pointer handlers).
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var l in listeners.ToArray())
            {
                l();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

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

    public class PointerEventData
    {
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public struct ColorBlock
    {
        public Color pressedColor { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Button : Behaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public Button()
        {
            onClick = new ButtonClickedEvent();
            // Pressed colour starts white here, while Unity's default colour block uses a grey.
            colors = new ColorBlock { pressedColor = Color.white };
        }

        public ButtonClickedEvent onClick { get; set; }
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (enabled && interactable && gameObject.activeInHierarchy)
            {
                onClick.Invoke();
            }
        }
    }
}
