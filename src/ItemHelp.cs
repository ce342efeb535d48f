/*
 * One help-list entry: SetData shows the title and icon and keeps the help ID, and a click reports
 * that ID to m_OnItemClick.
 */
using UnityEngine;

public class ItemHelp : MonoBehaviour
{
    public UILabel NameLabel;
    public GameObject IconSlot;
    /// <summary>
    /// Stays -1 until SetData runs; OnClick ignores clicks while it is -1.
    /// </summary>
    private int m_Index = -1;
    public delegate void OnItemClick(int index);
    public OnItemClick m_OnItemClick;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData(HelpData data)
    {
        this.NameLabel.text = data.m_title;

        GameObject go = Globals.Instance.IconManager.GetHeadIcon(data.m_icon);
        if(go != null)
        {
            go.transform.parent = this.IconSlot.transform;
            go.transform.localPosition = new Vector3(0, 0, -1f);
        }

        m_Index = data.m_id;
    }

    public void OnClick()
    {
        if(m_OnItemClick != null
            && m_Index != -1)
        {
            //Analytic
            Globals.Instance.DataAnalysisManager.CollectReadHelpTimes();

            // The read is counted for analytics before the listener runs.
            m_OnItemClick(m_Index);
        }
    }
}
