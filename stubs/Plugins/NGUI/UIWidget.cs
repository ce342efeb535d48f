// Stands in for NGUI 2.x widgets (UIWidget, UISprite, UISlicedSprite, UIFilledSprite, UILabel, UIFont):
// they hold their state (text, colour, sprite, depth ...) and draw nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public virtual Material material { get { return null; } set { } }

	/// <summary>
	/// Empty in this stub, whereas NGUI resizes the widget here to match its sprite or font in
	/// pixels.
	/// </summary>
	public virtual void MakePixelPerfect () { }
	public virtual void MarkAsChanged () { }
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public override Material material { get { return (mAtlas != null) ? mAtlas.spriteMaterial : null; } set { } }
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite { }

public class UILabel : UIWidget
{
	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";

	public UIFont font { get { return mFont; } set { mFont = value; } }
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UIFont : MonoBehaviour { }
