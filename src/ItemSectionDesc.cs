using UnityEngine;

/// <summary>
/// Holder for a title and description label whose text is set by the caller.
/// </summary>
public class ItemSectionDesc : MonoBehaviour
{
    public UILabel title;
    public UILabel desc;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
