/*
 * Copies the colour of a chosen parent SpriteRenderer onto this object's SpriteRenderer, once at
 * start and again in any frame where it differs from the cached value, optionally swapping red,
 * green and blue for a fixed tint while keeping the parent's alpha.
 */
using UnityEngine;

public class SpriteColorFromParent : MonoBehaviour
{

    private Color m_cachedColor;
    private SpriteRenderer m_spriteRenderer;

    public SpriteRenderer ParentSpriteRenderer;
    public bool UseTintColor;
    public Color TintColor;

    // Use this for initialization
    void Start()
    {
        SetSpriteRenderer();
    }

    /// <summary>
    /// Without a parent or a SpriteRenderer on this object, m_spriteRenderer stays null and Update
    /// does nothing.
    /// </summary>
    public void SetSpriteRenderer()
    {
        if (ParentSpriteRenderer != null)
        {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
            if (m_spriteRenderer)
            {
                m_cachedColor = ParentSpriteRenderer.color;
                m_spriteRenderer.color = m_cachedColor;
                ApplyTintColor();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_spriteRenderer != null && ParentSpriteRenderer != null && m_cachedColor != ParentSpriteRenderer.color)
        {
            m_cachedColor = ParentSpriteRenderer.color;
            m_spriteRenderer.color = m_cachedColor;
            ApplyTintColor();
        }
    }

    /// <summary>
    /// Keeps the parent's alpha but takes red, green and blue from TintColor, e.g. parent
    /// (1,0,0,0.5) with tint (0,1,0,1) gives (0,1,0,0.5).
    /// </summary>
    void ApplyTintColor()
    {
        if (UseTintColor)
        {
            var tintedColor = new Color();
            tintedColor.r = TintColor.r;
            tintedColor.g = TintColor.g;
            tintedColor.b = TintColor.b;
            tintedColor.a = m_cachedColor.a;
            m_cachedColor = tintedColor;
            m_spriteRenderer.color = tintedColor;
        }
    }
}
