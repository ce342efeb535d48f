using UnityEngine;

/// <summary>
/// Text panel over the other screens (GUI/BulletinUI): the pages of its type (language table
/// ids in s_Pages), turned with the prev/next buttons; close removes the panel.
/// </summary>
public class BulletinUI : MonoBehaviour
{
    public enum BulletinType
    {
        BT_EquipHelp,
        BT_Notice,
    }

    // Language ids of the pages, per BulletinType.
    private static readonly int[][] s_Pages = { new int[] { 404, 405, 406 }, new int[] { 400, 401, 402 } };

    public UILabel m_TextLabel;
    public UILabel m_PageLabel;

    private BulletinType m_Type = BulletinType.BT_EquipHelp;
    private int m_Page;

    public void Init(BulletinType type)
    {
        Utility.DebugLog("BulletinUI.Init " + type);
        m_Type = type;
        ShowPage(0);
    }

    private void ShowPage(int page)
    {
        int[] pages = s_Pages[(int)m_Type];
        m_Page = Mathf.Clamp(page, 0, pages.Length - 1);
        m_TextLabel.text = Globals.Instance.LangManager.GetString(pages[m_Page]);
        m_PageLabel.text = (m_Page + 1) + "/" + pages.Length;
    }

    public void OnPrevClick()
    {
        ShowPage(m_Page - 1);
    }

    public void OnNextClick()
    {
        ShowPage(m_Page + 1);
    }

    public void OnCloseClick()
    {
        Destroy(gameObject);
    }
}
