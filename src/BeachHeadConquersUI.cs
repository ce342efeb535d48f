/*
 * Asks the server for targets and shows the cached list at once; each later notice from the main
 * player rebuilds the rows from BeachPro().m_Targets. Rows are tracked in m_Rows so every rebuild
 * first removes the old ones.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Beach-head targets to conquer (GUI/BeachHead/BeachHeadConquersUI): one ItemConquer row a
/// target; a row's click opens the attack view of PVPUI.
/// </summary>
public class BeachHeadConquersUI : BeachHeadBaseUI
{
    public GameObject m_ListRoot;
    public UILabel m_EmptyLabel;

    private List<GameObject> m_Rows = new List<GameObject>();

    public void Init()
    {
        Utility.DebugLog("BeachHeadConquersUI.Init");
        NetSender.Instance.SendBeachHeadGetTargets();
        Show();
    }

    public override ObserverType GetType()
    {
        return ObserverType.OT_BeachHeadConquer;
    }

    protected override void Show()
    {
        foreach (GameObject row in m_Rows)
        {
            // Immediate destruction, so the old rows are gone before the new ones take their names
            // and places.
            DestroyImmediate(row);
        }
        m_Rows.Clear();
        List<BeachHeadTargetInfo> targets = BeachPro().m_Targets;
        // The empty text shows only when there are no targets.
        m_EmptyLabel.text = targets.Count == 0 ? Lang(735) : "";
        for (int i = 0; i < targets.Count; i++)
        {
            GameObject go = Instantiate(Resources.Load("GUI/BeachHead/ItemConquer")) as GameObject;
            go.name = "conquer" + i;
            go.transform.parent = m_ListRoot.transform;
            // Rows are 110 units apart; row i gets the index i, which ItemConquer receives with
            // its target.
            go.transform.localPosition = new Vector3(0, -i * 110, 0);
            go.GetComponent<ItemConquer>().SetData(i, targets[i]);
            m_Rows.Add(go);
        }
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnBeachHeadMainUIShow();
    }
}
