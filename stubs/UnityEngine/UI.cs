// Stand-in for Unity: the UI components of UnityEngine.UI (state only, nothing is drawn).
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;

        /// <summary>
        /// A rough width: half the font size per character.
        /// </summary>
        public float preferredWidth
        {
            get { return text.Length * fontSize * 0.5f; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] private float m_FillAmount = 1;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp(value, 0, 1); }
        }
    }

    public class RawImage : Graphic
    {
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    /// <summary>
    /// The base of the controls. Its pointer down/up handlers do nothing; HoldableButton overrides them.
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable = true;

        public Image image
        {
            get { return GetComponent<Image>(); }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// A left click invokes onClick while the button is active and interactable.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    /// <summary>
    /// value stays within minValue..maxValue; onValueChanged fires whenever it changes.
    /// </summary>
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float minValue;
        [SerializeField] private float m_MaxValue = 1;
        [SerializeField] private float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                this.value = m_Value;
            }
        }

        public float value
        {
            get { return m_Value; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, m_MaxValue);
                if (clamped == m_Value) return;
                m_Value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] private float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, 0, 1); }
        }
    }

    /// <summary>
    /// Holds its scrollbars; the drag handlers are virtual and do nothing here.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    /// <summary>
    /// Lays its active children out in rows of constraintCount cells from the upper left corner, sized to the cell.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public int constraintCount = 2;

        internal void SetLayout()
        {
            Rect area = ((RectTransform)transform).rect;
            int i = 0;
            foreach (RectTransform child in transform.children.Where(child => child.gameObject.activeSelf).OfType<RectTransform>())
            {
                child.sizeDelta = cellSize;
                child.localPosition = new Vector2(area.xMin + cellSize.x * (i % constraintCount + 0.5f), area.yMax - cellSize.y * (i / constraintCount + 0.5f));
                i++;
            }
        }
    }
}
