using UnityEngine;

public class ItemVip : MonoBehaviour
{
    public delegate void OnDeltaChange(float delta);

    public OnDeltaChange m_OnDeltaChange;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Drag deltas are only logged; m_OnDeltaChange is never invoked here.
    /// </summary>
    public void OnDrag(Vector2 delta)
    {
        Utility.DebugLog("delta:" + delta, this);
    }
}
