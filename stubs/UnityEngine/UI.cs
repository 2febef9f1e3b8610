// Stand-in for the Unity engine: RectTransform, Canvas and UnityEngine.UI (Graphic, Image, Text, Button, ScrollRect, CanvasScaler).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>Transform of a UI element; anchoredPosition is the local x/y (anchors taken at the parent's pivot).</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta, anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Mul(sizeDelta, pivot);
            set { var o = value - offsetMin; sizeDelta -= o; anchoredPosition += Mul(o, OneMinus(pivot)); }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Mul(sizeDelta, OneMinus(pivot));
            set { var o = value - offsetMax; sizeDelta += o; anchoredPosition += Mul(o, pivot); }
        }

        static Vector2 Mul(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
        static Vector2 OneMinus(Vector2 p) => new Vector2(1 - p.x, 1 - p.y);
    }

    /// <summary>UI root marker.</summary>
    public sealed class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    /// <summary>Base of drawn UI elements.</summary>
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    /// <summary>UI picture; the sprite is a named placeholder.</summary>
    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        /// <summary>Placeholder art has no pixel size, so the size set in the prefab stays.</summary>
        public void SetNativeSize() { }
    }

    /// <summary>UI label.</summary>
    public class Text : Graphic
    {
        public string text = "";
    }

    /// <summary>Base of interactive UI elements.</summary>
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;

        /// <summary>The target graphic as an Image; an unset target is the Graphic on this object (as the editor assigns it).</summary>
        public Image image
        {
            get { if (targetGraphic == null) targetGraphic = GetComponent<Graphic>(); return targetGraphic as Image; }
            set => targetGraphic = value;
        }
    }

    /// <summary>Clickable button; the host invokes onClick.</summary>
    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    /// <summary>Drag-scrolled content (screen pixels = local units); on release the content springs back (elastic, content smaller than the view).</summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        Vector2 m_PointerStart, m_ContentStart;
        bool m_Dragging;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (content == null) return;
            m_PointerStart = eventData.position; m_ContentStart = content.anchoredPosition; m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (m_Dragging) SetContentAnchoredPosition(m_ContentStart + eventData.position - m_PointerStart);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (m_Dragging) SetContentAnchoredPosition(m_ContentStart);
            m_Dragging = false;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!horizontal) position.x = content.anchoredPosition.x;
            if (!vertical) position.y = content.anchoredPosition.y;
            content.anchoredPosition = position;
        }
    }

    /// <summary>Canvas scaling settings (no effect on layout here).</summary>
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }
}
