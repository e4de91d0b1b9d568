// Stand-in for NGUI: the widgets (labels, sprites, textures), panels, the UI root and atlases.
// Nothing is drawn; each widget keeps what the scripts set, and the start's "show" prints it.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = string.Empty;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }
}

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = string.Empty;
    [SerializeField] float mFillAmount = 1f;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? string.Empty; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}

public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);

    /// <summary>Called when the panel's clipping moves, as its scroll view is dragged.</summary>
    public OnClippingMoved onClipMove;

    [SerializeField] float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

/// <summary>An atlas: a named set of sprites, kept by name only.</summary>
public class UIAtlas : MonoBehaviour
{
}
