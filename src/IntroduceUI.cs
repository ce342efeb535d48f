using UnityEngine;

/// <summary>
/// Game introduction pages over the other screens (GUI/IntroduceUI/IntroduceUI), from
/// beginPage on (language table ids FirstPageLang..). Next past the last page, or close, removes
/// the panel and brings back the main page when no screen is left under it.
/// </summary>
public class IntroduceUI : MonoBehaviour
{
    public const int FirstPageLang = 410;
    public const int PageCount = 5;

    [HideInInspector]
    public int beginPage;

    public UILabel m_TextLabel;
    public UILabel m_PageLabel;

    private int m_Page;

    void Start()
    {
        Utility.DebugLog("IntroduceUI page:" + beginPage);
        ShowPage(beginPage);
    }

    private void ShowPage(int page)
    {
        m_Page = Mathf.Clamp(page, 0, PageCount - 1);
        m_TextLabel.text = Globals.Instance.LangManager.GetString(FirstPageLang + m_Page);
        m_PageLabel.text = (m_Page + 1) + "/" + PageCount;
    }

    public void OnPrevClick()
    {
        ShowPage(m_Page - 1);
    }

    public void OnNextClick()
    {
        if (m_Page + 1 >= PageCount)
        {
            OnCloseClick();
            return;
        }
        ShowPage(m_Page + 1);
    }

    public void OnCloseClick()
    {
        GUIListener listener = Globals.Instance.GUIListener;
        listener.onIntroduceUIShow(false, 0);
        if (listener.GlobalObj == null)
        {
            listener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
        }
    }
}
