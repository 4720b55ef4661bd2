// Stand-in for the Unity engine's uGUI, UnityEngine.UI (not the real engine), plus UnityEngine.RectOffset:
// the UI components hold the values the game sets (text, sprite, colour, slider value, scroll position,
// layout sizes...). Nothing is drawn or laid out. Button.onClick, Slider/Dropdown/InputField/ScrollRect
// onValueChanged are UnityEvents that fire as in the engine (a slider's value is clamped and fires only
// when it changes).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Holds the values that UI code sets on uGUI components and fires their change and click
    /// events, without drawing or laying anything out. Graphic builds a quad mesh over its rect and
    /// passes it through its enabled mesh effects.
    /// </summary>
    public class RectOffset
    {
        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }

        public int right { get; set; }

        public int top { get; set; }

        public int bottom { get; set; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material defaultMaterial;

        private Material materialValue;

        public Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>The material set on it, else the shared default UI material.</summary>
        public virtual Material material
        {
            get
            {
                if (materialValue != null)
                {
                    return materialValue;
                }
                if (defaultMaterial == null)
                {
                    defaultMaterial = new Material(Shader.Find("UI/Default"));
                }
                return defaultMaterial;
            }
            set { materialValue = value; }
        }

        /// <summary>The rect of the RectTransform (pixel snapping is a no-op headless).</summary>
        public Rect GetPixelAdjustedRect()
        {
            RectTransform rt = rectTransform;
            return rt == null ? new Rect(0f, 0f, 0f, 0f) : rt.rect;
        }

        /// <summary>Fills the mesh of the graphic: a quad over its rect.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            vh.Clear();
            vh.AddVert(new Vector3(r.x, r.y), color, Vector2.zero);
            vh.AddVert(new Vector3(r.x, r.y + r.height), color, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.x + r.width, r.y + r.height), color, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.x + r.width, r.y), color, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>Builds the mesh as the engine would before drawing: OnPopulateMesh, then the mesh effects.</summary>
        internal VertexHelper BuildMesh()
        {
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (BaseMeshEffect effect in GetComponents<BaseMeshEffect>())
            {
                if (effect.enabled)
                {
                    effect.ModifyMesh(vh);
                }
            }
            return vh;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MaskableGraphic
    {
        private string textValue = string.Empty;

        public virtual string text
        {
            get { return textValue; }
            set { textValue = value ?? string.Empty; }
        }

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public bool resizeTextForBestFit { get; set; }

        public int resizeTextMaxSize { get; set; } = 40;
    }

    /// <summary>The mesh of a graphic: vertices (position, colour, uv) and triangles.</summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();

        private readonly List<int> indices = new List<int>();

        public int currentVertCount
        {
            get { return vertices.Count; }
        }

        internal int currentIndexCount
        {
            get { return indices.Count; }
        }

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        /// <summary>
        /// The uv0 argument is dropped here, unlike the engine, whose AddVert stores it in the
        /// vertex, so vertices read back carry only position and colour.
        /// </summary>
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            UIVertex vertex = new UIVertex();
            vertex.position = position;
            vertex.color = color;
            vertices.Add(vertex);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0);
            indices.Add(idx1);
            indices.Add(idx2);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = vertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            vertices[i] = vertex;
        }

        /// <summary>The vertices of every triangle in order (three a triangle).</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int index in indices)
            {
                stream.Add(vertices[index]);
            }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);

        /// <summary>Nothing is drawn, so the shadow adds no vertices.</summary>
        public override void ModifyMesh(VertexHelper vh)
        {
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        internal bool pressed { get; private set; }

        internal bool selected { get; private set; }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsActive() && interactable)
            {
                pressed = true;
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            pressed = false;
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            selected = true;
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            selected = false;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent clickedEvent = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clickedEvent; }
            set { clickedEvent = value; }
        }

        /// <summary>A click on an active, interactable button calls onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The pointer button that was pressed is ignored here, whereas the engine's Button
            // reacts only to the left button.
            if (!IsActive() || !interactable)
            {
                return;
            }
            clickedEvent.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float minimum;

        private float maximum = 1f;

        private float current;

        private SliderEvent changedEvent = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return changedEvent; }
            set { changedEvent = value; }
        }

        /// <summary>
        /// fillRect is only held: the engine moves its anchors to follow the slider value, but this
        /// stub never changes it.
        /// </summary>
        public RectTransform fillRect { get; set; }

        public float minValue
        {
            get { return minimum; }
            set
            {
                minimum = value;
                Set(current);
            }
        }

        public float maxValue
        {
            get { return maximum; }
            set
            {
                maximum = value;
                Set(current);
            }
        }

        public float value
        {
            get { return current; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float clamped = Mathf.Clamp(input, minimum, maximum);
            if (current == clamped)
            {
                return;
            }
            current = clamped;
            changedEvent.Invoke(clamped);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private ScrollRectEvent changedEvent = new ScrollRectEvent();

        private Vector2 normalizedPosition = new Vector2(0f, 1f);

        public RectTransform content { get; set; }

        public RectTransform viewport { get; set; }

        public bool vertical { get; set; } = true;

        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get { return changedEvent; }
            set { changedEvent = value; }
        }

        /// <summary>0 at the bottom, 1 at the top; a change fires onValueChanged.</summary>
        public float verticalNormalizedPosition
        {
            get { return normalizedPosition.y; }
            set
            {
                // The position is only stored; the engine moves content inside the viewport to
                // match, which this stub never does.
                float clamped = Mathf.Clamp01(value);
                if (normalizedPosition.y == clamped)
                {
                    return;
                }
                normalizedPosition = new Vector2(normalizedPosition.x, clamped);
                changedEvent.Invoke(normalizedPosition);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private readonly List<string> optionTexts = new List<string>();

        private DropdownEvent changedEvent = new DropdownEvent();

        private int current;

        public DropdownEvent onValueChanged
        {
            get { return changedEvent; }
            set { changedEvent = value; }
        }

        /// <summary>The index of the chosen option, kept within the options; a change fires onValueChanged.</summary>
        public int value
        {
            get { return current; }
            set
            {
                int clamped = optionTexts.Count == 0 ? 0 : Mathf.Clamp(value, 0, optionTexts.Count - 1);
                if (clamped == current)
                {
                    return;
                }
                current = clamped;
                changedEvent.Invoke(current);
            }
        }

        internal string captionText
        {
            get { return optionTexts.Count == 0 ? string.Empty : optionTexts[current]; }
        }

        public void ClearOptions()
        {
            optionTexts.Clear();
            current = 0;
        }

        public void AddOptions(List<string> options)
        {
            optionTexts.AddRange(options);
        }

        /// <summary>
        /// Empty here, whereas the engine copies the chosen option into its caption components;
        /// captionText reads the option directly instead.
        /// </summary>
        public void RefreshShownValue()
        {
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string textValue = string.Empty;

        private OnChangeEvent changedEvent = new OnChangeEvent();

        public OnChangeEvent onValueChanged
        {
            get { return changedEvent; }
            set { changedEvent = value; }
        }

        /// <summary>A change fires onValueChanged.</summary>
        public string text
        {
            get { return textValue; }
            set
            {
                string newText = value ?? string.Empty;
                if (newText == textValue)
                {
                    return;
                }
                textValue = newText;
                changedEvent.Invoke(textValue);
            }
        }
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }

        public float minWidth { get; set; } = -1f;

        public float minHeight { get; set; } = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }

    public class RectMask2D : UIBehaviour
    {
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public static class LayoutRebuilder
    {
        /// <summary>Nothing is laid out headless.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
