// Stands in for NGUI 2.x layout classes (UIPanel, UIGrid, UIDraggablePanel, UIDragPanelContents): clip
// rectangle, grid layout, drag offsets; nothing is drawn or clipped.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] Vector4 mClipRange = Vector4.zero;

	/// <summary>x, y: centre offset; z, w: width and height.</summary>
	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;
	public bool sorted = false;
	public bool hideInactive = true;
	bool mStarted;

	void Start () { mStarted = true; Reposition(); }

	void Update ()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	/// <summary>Lays the children out in cells, row by row (Horizontal) or column by column, sorted by name when sorted.</summary>
	public void Reposition ()
	{
		if (!mStarted) { repositionNow = true; return; }
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (t != null && (!hideInactive || t.gameObject.activeSelf)) list.Add(t);
		}
		if (sorted) list.Sort(delegate (Transform a, Transform b) { return string.Compare(a.name, b.name); });

		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal)
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished ();

	public bool restrictWithinPanel = true;
	public Vector3 scale = Vector3.one;
	public float momentumAmount = 35f;
	public OnDragFinished onDragFinished;
	Vector3 mMomentum = Vector3.zero;

	/// <summary>The drag speed left after release (this project's name for NGUI's momentum).</summary>
	public Vector3 Momentum { get { return mMomentum; } set { mMomentum = value; } }

	UIPanel panel { get { return GetComponent<UIPanel>(); } }

	/// <summary>Moves the contents by offset: the panel object moves, its clip window the other way.</summary>
	public void MoveRelative (Vector3 offset)
	{
		transform.localPosition = transform.localPosition + offset;
		UIPanel p = panel;
		if (p != null)
		{
			Vector4 cr = p.clipRange;
			cr.x -= offset.x;
			cr.y -= offset.y;
			p.clipRange = cr;
		}
	}

	public void ResetPosition ()
	{
		UIPanel p = panel;
		if (p == null) return;
		Vector4 cr = p.clipRange;
		MoveRelative(new Vector3(cr.x, cr.y, 0f));
		mMomentum = Vector3.zero;
	}

	Vector3 mPressPosition;

	/// <summary>On release the finished-drag notice sees where the drag left the contents; then, unless it moved
	/// them itself, restrictWithinPanel brings them back to where the press found them (nothing here has a size).</summary>
	public void Press (bool pressed)
	{
		if (!enabled || !gameObject.activeSelf) return;
		if (pressed) { mMomentum = Vector3.zero; mPressPosition = transform.localPosition; return; }
		Vector3 left = transform.localPosition;
		if (onDragFinished != null) onDragFinished();
		if (restrictWithinPanel && transform.localPosition == left) MoveRelative(mPressPosition - left);
	}

	public void Drag (Vector2 delta)
	{
		if (!enabled || !gameObject.activeSelf) return;
		Vector3 offset = new Vector3(delta.x * scale.x, delta.y * scale.y, 0f);
		mMomentum = mMomentum + offset * (0.01f * momentumAmount);
		MoveRelative(offset);
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	UIDraggablePanel Find ()
	{
		if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		return draggablePanel;
	}

	void OnPress (bool pressed) { if (enabled && Find() != null) draggablePanel.Press(pressed); }
	void OnDrag (Vector2 delta) { if (enabled && Find() != null) draggablePanel.Drag(delta); }
}
