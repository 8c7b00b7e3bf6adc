// Stand-in for the Unity engine (UnityEngine.UI: Graphic, Text, Image, RawImage; CanvasRenderer): hold their values; nothing is drawn.
using System;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    // The renderer of a UI element: holds the alpha that fades set.
    public class CanvasRenderer : Component
    {
        float m_Alpha = 1f;
        public void SetAlpha(float alpha) { m_Alpha = alpha; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;
        static Material defaultGraphicMaterial => s_DefaultMaterial ??= new Material((Shader)null) { name = "Default UI Material" };

        Color m_Color = Color.white;
        Material m_Material;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material ?? defaultGraphicMaterial; set => m_Material = value; }
        public RectTransform rectTransform => GetComponent<RectTransform>();
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
        public virtual void SetNativeSize() { }
        // Nothing is drawn, so the fade ends at once: the renderer takes the target alpha.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
    }

    public class Text : Graphic
    {
        string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1f;

        // Size estimates for the layout code: rich-text tags take no room, a glyph is about half the font size wide,
        // a line 1.15 of it high, and lines wrap at the rect's width.
        string Plain => Regex.Replace(m_Text, "</?(b|i|size|color|material|quad)(=[^>]*)?>", "");
        float CharWidth => fontSize * 0.5f;
        public virtual float preferredWidth
        {
            get { int n = 0; foreach (string l in Plain.Split('\n')) n = Math.Max(n, l.Length); return n * CharWidth; }
        }
        public virtual float preferredHeight
        {
            get
            {
                RectTransform rt = rectTransform;
                float w = rt != null ? rt.rect.width : 0;
                int lines = 0;
                foreach (string l in Plain.Split('\n'))
                    lines += w > 0 ? Math.Max(1, (int)Math.Ceiling(l.Length * CharWidth / w)) : 1;
                return lines * fontSize * 1.15f * lineSpacing;
            }
        }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public float preferredWidth => sprite != null ? sprite.rect.width : 0;
        public override void SetNativeSize()
        {
            Sprite s = sprite;
            RectTransform rt = rectTransform;
            if (s != null && rt != null) rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
        public override void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (texture != null && rt != null) rt.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }
}
