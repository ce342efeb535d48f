using UnityEngine;

/// <summary>
/// Holder for a single label whose text is set by the caller.
/// </summary>
public class ItemGoldInfo : MonoBehaviour
{
    public UILabel m_label;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setLabel(string str)
    {
        m_label.text = str;
    }

}
