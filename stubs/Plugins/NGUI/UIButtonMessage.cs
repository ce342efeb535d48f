// Stands in for NGUI 2.x UIButtonMessage: on its trigger it sends functionName to target (this object when
// target is null) with the clicked gameObject as argument (methods without a parameter are called without).
// The engine's prefab loader adds it for `child -> Handler` lines and sets target/functionName.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnClick () { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnDoubleClick () { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }
	void OnHover (bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
	}
	void OnPress (bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void Send ()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		// A disabled button or collider gets no events in NGUI.
		UIButton btn = GetComponent<UIButton>();
		Collider col = GetComponent<Collider>();
		if ((btn != null && !btn.isEnabled) || (col != null && !col.enabled)) return;
		if (target == null) target = gameObject;
		if (includeChildren) target.BroadcastMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
