// Stand-in for UnityEngine.UI, UnityEngine.EventSystems, Canvas and CanvasGroup (Unity's engine, not available
// here): the UI components as plain state. Nothing is drawn and there is no layout pass; a click is an
// IPointerClickHandler call (ExecuteEvents), and ScrollRect keeps its normalized position against its content.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        protected override void OnEnable() { current = this; }
    }

    public class AbstractEventData { }

    public class BaseEventData : AbstractEventData
    {
        /// <summary>
        /// The event system argument is dropped here, while Unity's BaseEventData keeps it for
        /// later use by the event data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, e) => h.OnEndDrag((PointerEventData)e);

        /// <summary>Calls the handler on every active and enabled component of the object that implements T.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            var handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
            foreach (var h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Length > 0;
        }
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        readonly List<Vector3> positions = new List<Vector3>();
        readonly List<Color32> colors = new List<Color32>();
        readonly List<Vector2> uvs = new List<Vector2>();
        readonly List<int> indices = new List<int>();
        public void Clear() { positions.Clear(); colors.Clear(); uvs.Clear(); indices.Clear(); }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) { positions.Add(position); colors.Add(color); uvs.Add(uv0); }
        public void AddTriangle(int idx0, int idx1, int idx2) { indices.Add(idx0); indices.Add(idx1); indices.Add(idx2); }
        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            mesh.vertices = positions.ToArray();
            mesh.uv = uvs.ToArray();
            mesh.colors = colors.Select(c => (Color)c).ToArray();
            mesh.triangles = indices.ToArray();
        }
        public void Dispose() { }
    }

    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyMesh(VertexHelper vh);
        protected override void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }
    }

    public class Shadow : BaseMeshEffect
    {
        /// <summary>
        /// Nothing is added to the mesh in this stub; Unity's Shadow adds an offset, tinted copy of
        /// the vertices, and Outline adds several.
        /// </summary>
        public override void ModifyMesh(VertexHelper vh) { }
    }

    public class Outline : Shadow { }

    /// <summary>A UI element: plain colour and material state; its quad is rebuilt through the mesh modifiers when dirtied.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material _default;
        Material _material;
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public static Material defaultGraphicMaterial { get { return _default ?? (_default = new Material(Shader.Find("UI/Default"))); } }
        public virtual Material material { get { return _material ?? defaultGraphicMaterial; } set { _material = value; } }
        public virtual Texture mainTexture { get { return null; } }

        public virtual void SetAllDirty() { SetVerticesDirty(); }
        /// <summary>
        /// The quad is built and run through the modifiers at once and then discarded, with no mesh
        /// kept; Unity only marks the graphic for a rebuild at the next canvas update.
        /// </summary>
        public virtual void SetVerticesDirty()
        {
            var vh = new VertexHelper();
            var r = rectTransform.rect;
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2); vh.AddTriangle(2, 3, 0);
            foreach (var m in GetComponents<IMeshModifier>()) if (!(m is Behaviour b) || b.enabled) m.ModifyMesh(vh);
        }
        protected override void OnEnable() { SetAllDirty(); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
        public override Texture mainTexture { get { return sprite == null ? null : sprite.texture; } }
        public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public override Texture mainTexture { get { return texture; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string _text = "";
        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1f;
        /// <summary>Measured as half the font size per character of the longest line: there is no font renderer.</summary>
        public float preferredWidth { get { return _text.Split('\n').Max(l => l.Length) * fontSize * 0.5f; } }
        public float preferredHeight { get { return _text.Split('\n').Length * fontSize * lineSpacing; } }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable { get; set; } = true;
        public virtual bool IsInteractable()
        {
            foreach (var g in GetComponentsInParent<CanvasGroup>())
            {
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return interactable;
        }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any click invokes onClick here, since this PointerEventData carries no button;
            // Unity's Button reacts only to the left button.
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool _isOn;
        [SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();
        public ToggleEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Graphic graphic { get; set; }
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                // Unity fades the graphic's alpha with CrossFadeAlpha instead of switching
                // enabled, and its Toggle also takes part in a ToggleGroup, which this stub lacks.
                if (graphic != null) graphic.enabled = value;
                m_OnValueChanged.Invoke(value);
            }
        }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        string _text = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public Text textComponent { get; set; }
        public int characterLimit { get; set; }
        public string text
        {
            get { return _text; }
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == _text) return;
                _text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        RectTransform _viewport;
        Vector2 _prevPosition;

        public RectTransform content { get; set; }
        public RectTransform viewport { get { return _viewport ?? (RectTransform)transform; } set { _viewport = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>The content's rect in the viewport's space.</summary>
        Rect ContentInView()
        {
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            var inv = viewport.worldToLocalMatrix;
            var a = inv.MultiplyPoint3x4(corners[0]); var b = inv.MultiplyPoint3x4(corners[2]);
            return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        float GetNormalized(int axis)
        {
            if (content == null) return 0;
            var c = ContentInView(); var v = viewport.rect;
            float hidden = c.size[axis] - v.size[axis];
            if (hidden <= 0) return v.min[axis] > c.min[axis] ? 1 : 0;
            return (v.min[axis] - c.min[axis]) / hidden;
        }

        void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            var c = ContentInView(); var v = viewport.rect;
            float hidden = c.size[axis] - v.size[axis];
            float newMin = v.min[axis] - value * hidden;
            var delta = newMin - c.min[axis];
            if (Mathf.Abs(delta) < 0.01f) return;
            var p = content.localPosition;
            p[axis] += delta;
            content.localPosition = p;
            UpdatePrevData();
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        void UpdatePrevData() { if (content != null) _prevPosition = content.anchoredPosition; }

        protected virtual void LateUpdate()
        {
            if (content == null) return;
            if (content.anchoredPosition != _prevPosition)
            {
                UpdatePrevData();
                m_OnValueChanged.Invoke(normalizedPosition);
            }
        }
        protected override void OnEnable() { UpdatePrevData(); }
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
        public float minWidth { get; set; } = -1;
        public float minHeight { get; set; } = -1;
        public float preferredWidth { get; set; } = -1;
        public float preferredHeight { get; set; } = -1;
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
    }

    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// These values are only stored; unlike Unity's CanvasScaler, nothing here scales the
        /// canvas.
        /// </summary>
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
    }
}
