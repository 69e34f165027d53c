// Stand-in for NGUI 3.x, written for this build: widgets (state only, no drawing).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Widgets keep their settings as plain fields, and changing one marks nothing for redraw as NGUI
/// would.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public virtual int width { get { return mWidth; } set { mWidth = value; } }
    public virtual int height { get { return mHeight; } set { mHeight = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public virtual Material material { get; set; }
    public virtual Texture mainTexture { get; set; }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected float mFillAmount = 1f;

    public virtual Type type { get { return mType; } set { mType = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
    public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMat;

    public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
    public override Material material { get { return mMat; } set { mMat = value; } }
}

public class UIAtlas : MonoBehaviour
{
    [SerializeField] Material material;
    public Material spriteMaterial { get { return material; } set { material = value; } }
}

/// <summary>NGUI's list type.</summary>
public class BetterList<T> : List<T>
{
    public void Release() { Clear(); }
}
