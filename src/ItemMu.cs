/*
 * One stage entry in a section list: SetData shows its labels and icon and records the state and
 * size flag, and a click opens either the big or the normal battle list for m_SectionID.
 */
using UnityEngine;

public class ItemMu : MonoBehaviour
{
    public UILabel StageNameLabel;
    public UILabel NameLabel;
    public UILabel StateLabel;
    public GameObject IconSlot;

    /// <summary>
    /// Public and not set by SetData, so it must be assigned separately before a click is useful.
    /// </summary>
    public int m_SectionID;
    public int m_State;
    public delegate void OnNewGuideClick();
    public OnNewGuideClick m_OnNewGuideClick;

    private bool m_bBig;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData(string stageName,string name, string sIcon, string statestr, int state,bool bBig)
    {
        this.NameLabel.text = name;
        this.StateLabel.text = statestr;
        this.StageNameLabel.text = stageName;
        this.m_State = state;
        GameObject go = Globals.Instance.IconManager.GetHeadIcon(sIcon);
        if (go)
        {
            go.transform.parent = this.IconSlot.transform;
            go.transform.localPosition = new Vector3(0, 0, -1f);

            UISprite sp = go.GetComponent<UISprite>();
            if (sp != null)
            {
                sp.MakePixelPerfect();
            }
        }

        m_bBig = bBig;
    }

    public void OnClick()
    {
        // A guide callback, when present, replaces the normal click entirely.
        if (this.m_OnNewGuideClick != null)
        {
            this.m_OnNewGuideClick();
            return;
        }

        // State 1 blocks opening the list.
        if (this.m_State == 1)
        {
            return;
        }

        if (this.m_bBig)
        {
            Globals.Instance.GUIListener.battleUI.InitBigBattleList(m_SectionID);
        }
        else
        {
            Globals.Instance.GUIListener.battleUI.InitBattleList(m_SectionID);
            // Only the normal list records the section for auto battle.
            Globals.Instance.AutoBattleManager.sectionID = m_SectionID;

            Utility.DebugLog(">>>>auto battle save sectionid:" + m_SectionID, this);
        }

        
    }

}
