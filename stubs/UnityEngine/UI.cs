// A plain stand-in for the Unity engine, written for this game; not Unity's code.
// UI: canvases, rect transforms, the canvas renderer's alpha with its cross fade, the UI graphics, and
// the toggle's and dropdown's value events.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100f, 100f);
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect };
    }

    /// <summary>Keeps a graphic's alpha; a cross fade moves it to the target over the duration, a
    /// step each frame.</summary>
    public sealed class CanvasRenderer : Component
    {
        static readonly List<CanvasRenderer> fading = new List<CanvasRenderer>();
        float alpha = 1f, from, to, duration, elapsed;
        bool unscaled;

        public void SetAlpha(float value)
        {
            alpha = value;
            fading.Remove(this);
        }

        internal void Fade(float target, float seconds, bool ignoreTimeScale)
        {
            if (seconds <= 0f || !gameObject.activeInHierarchy)
            {
                SetAlpha(target);
                return;
            }
            from = alpha;
            to = target;
            duration = seconds;
            elapsed = 0f;
            unscaled = ignoreTimeScale;
            if (!fading.Contains(this)) fading.Add(this);
        }

        internal static void RunFades()
        {
            foreach (CanvasRenderer r in fading.ToArray())
            {
                if (r == null)
                {
                    fading.Remove(r);
                    continue;
                }
                r.elapsed += r.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                r.alpha = Mathf.Lerp(r.from, r.to, r.elapsed / r.duration);
                if (r.elapsed >= r.duration) fading.Remove(r);
            }
        }

        internal static void ClearFades() => fading.Clear();
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        CanvasRenderer cr;
        public Color color = Color.white;

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (cr == null) cr = GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
                return cr;
            }
        }

        public RectTransform rectTransform => transform as RectTransform;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) =>
            canvasRenderer.Fade(alpha, duration, ignoreTimeScale);
    }

    public class Image : Graphic
    {
        [SerializeField] float fill = 1f;
        public Sprite sprite;

        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }

        /// <summary>Sizes the rect to the sprite's pixels.</summary>
        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    /// <summary>A new value fires onValueChanged, as the player flipping the toggle would.</summary>
    public class Toggle : MonoBehaviour
    {
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return on; }
            set { onValueChanged.Change(ref on, value); }
        }
    }

    /// <summary>A new value (an option index) fires onValueChanged, as the player picking it would.</summary>
    public class Dropdown : MonoBehaviour
    {
        int index;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get { return index; }
            set { onValueChanged.Change(ref index, value); }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Calls its listeners in the order they were added.</summary>
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        /// <summary>A control's value set: stored, and the listeners called when it differs.</summary>
        internal void Change(ref T0 field, T0 value)
        {
            if (EqualityComparer<T0>.Default.Equals(field, value)) return;
            field = value;
            foreach (UnityAction<T0> call in listeners) call(value);
        }
    }
}
