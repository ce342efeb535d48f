// Stands in for NGUI 2.x controls (UIButton, UIImageButton, UICheckbox, UISlider, UIScrollBar, UIInput):
// they keep their value and send NGUI's notifications; nothing is drawn.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color disabledColor = Color.gray;
	[SerializeField] bool mEnabled = true;
	bool mColorKnown;
	Color mDefaultColor = Color.white;

	/// <summary>The colour of the target widget when the button was first asked.</summary>
	public Color defaultColor
	{
		get
		{
			if (!mColorKnown)
			{
				mColorKnown = true;
				UIWidget w = (tweenTarget != null ? tweenTarget : gameObject).GetComponentInChildren<UIWidget>();
				if (w != null) mDefaultColor = w.color;
			}
			return mDefaultColor;
		}
	}

	/// <summary>NGUI keeps this in the collider: a disabled button gets no events.</summary>
	public bool isEnabled
	{
		get { Collider c = GetComponent<Collider>(); return (c != null) ? c.enabled : mEnabled; }
		set { mEnabled = value; Collider c = GetComponent<Collider>(); if (c != null) c.enabled = value; }
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
}

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange (bool state);

	public UISprite checkSprite;
	public bool startsChecked = true;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;
	[SerializeField] bool mChecked = true;
	bool mStarted;

	void Start () { if (!mStarted) { mStarted = true; Set(startsChecked); } }

	public bool isChecked { get { return mChecked; } set { mStarted = true; Set(value); } }

	void OnClick () { if (enabled) isChecked = !isChecked; }

	void Set (bool state)
	{
		bool changed = mChecked != state;
		mChecked = state;
		if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		if (!changed) return;
		if (onStateChange != null) onStateChange(state);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
	}
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float rawValue = 1f;

	public float sliderValue { get { return rawValue; } set { rawValue = Mathf.Clamp01(value); } }
}

public class UIScrollBar : MonoBehaviour
{
	[SerializeField] float mScroll = 0f;

	public float scrollValue { get { return mScroll; } set { mScroll = Mathf.Clamp01(value); } }
}

public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit (string inputString);

	public UILabel label;
	public int maxChars = 0;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	public OnSubmit onSubmit;
	public static UIInput current;
	[SerializeField] string mText = "";
	string mDefaultText;

	/// <summary>What was typed; the label shows it, or the label's own text (the placeholder) while empty.</summary>
	public string text
	{
		get { return mText; }
		set
		{
			if (label != null && mDefaultText == null) mDefaultText = label.text;
			mText = value ?? "";
			if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
			if (label != null) label.text = (mText.Length == 0) ? mDefaultText : mText;
		}
	}

	/// <summary>What NGUI does on Enter: onSubmit, then functionName sent to eventReceiver (or this object).</summary>
	public void Submit ()
	{
		current = this;
		if (onSubmit != null) onSubmit(mText);
		(eventReceiver != null ? eventReceiver : gameObject).SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		current = null;
	}
}
