using UnityEngine;
using System.Collections;

/// <summary>
/// Recent logins panel of the login screen (GUI/Login/PanelReacentLogin). It shows one
/// ItemReacentLogin row (prefab ItemPrefabPath) per saved account of LoginUI.getReacentLoginArray(),
/// marking the last one used. A row logs in with its saved name and password through
/// LoginUI.DoCalrilioLogin; its delete button removes the account from the list.
/// </summary>
public class PanelReacentLogin : MonoBehaviour
{
    public const string ItemPrefabPath = "GUI/Login/ItemReacentLogin";

    public GameObject m_Grid;
    public float m_RowHeight = 60f;

    void Start()
    {
        FillList();
    }

    public void FillList()
    {
        for (int i = m_Grid.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(m_Grid.transform.GetChild(i).gameObject);
        }
        ArrayList logins = Globals.Instance.GUIListener.loginUI.getReacentLoginArray();
        if (logins == null)
        {
            return;
        }
        string lastID = PlayerPrefs.GetString("LastLoginID");
        for (int i = 0; i < logins.Count; i++)
        {
            Hashtable login = (Hashtable)logins[i];
            string id = login["ID"].ToString();
            GameObject go = Instantiate(Resources.Load(ItemPrefabPath)) as GameObject;
            go.name = "Login" + i;
            go.transform.parent = m_Grid.transform;
            go.transform.localPosition = new Vector3(0, -i * m_RowHeight, 0);
            go.transform.localScale = Vector3.one;
            ItemReacentLogin item = go.GetComponent<ItemReacentLogin>();
            item.panelReacent = this;
            item.setData(id, login["Password"].ToString(), id == lastID);
        }
    }

    public void DoItemClick(string id, string password)
    {
        LoginUI loginUI = Globals.Instance.GUIListener.loginUI;
        Utility.DebugLog("PanelReacentLogin login:" + id);
        loginUI.showPanelLoading();
        loginUI.StartCoroutine(loginUI.DoCalrilioLogin(loginUI.calrilioBaseUrl + loginUI.calrilio_Loginurl, id, password, true));
    }

    public void DoItemDeleteClick(string id)
    {
        Globals.Instance.GUIListener.loginUI.deleteReacentLogin(id);
        FillList();
    }

    public void OnCloseClick()
    {
        Destroy(gameObject);
    }
}
