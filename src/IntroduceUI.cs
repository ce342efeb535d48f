using UnityEngine;

/// <summary>
/// Story pages shown over the other screens (GUI/IntroduceUI/IntroduceUI), starting at beginPage.
/// The pages come with a later issue; close removes the panel.
/// </summary>
public class IntroduceUI : MonoBehaviour
{
    [HideInInspector]
    public int beginPage;

    void Start()
    {
        Utility.DebugLog("IntroduceUI page:" + beginPage);
    }

    public void OnCloseClick()
    {
        Destroy(gameObject);
    }
}
