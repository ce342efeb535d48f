using UnityEngine;
using System.Collections;

/// <summary>
/// Server list (GUI/ServiceSelectUI), opened by LoginUI.onShowServicesListBtnClick. It shows one
/// ItemServiceInfo row (prefab ItemPrefabPath) per server of LoginUI.getServices(), under m_Grid,
/// in the list's order. Picking a row sets the server on the login screen and closes the list.
/// </summary>
public class ServiceSelectUI : MonoBehaviour
{
    public const string ItemPrefabPath = "GUI/Login/ItemServiceInfo";

    public GameObject m_Grid;
    public float m_RowHeight = 70f;

    void Start()
    {
        FillList();
    }

    private void FillList()
    {
        LoginUI loginUI = Globals.Instance.GUIListener.loginUI;
        Hashtable servicesTable = loginUI != null ? loginUI.getServices() : null;
        if (servicesTable == null)
        {
            Utility.DebugLogWarning("ServiceSelectUI: no service list yet");
            return;
        }
        ArrayList services = (ArrayList)servicesTable["services"];
        for (int i = 0; i < services.Count; i++)
        {
            Hashtable service = (Hashtable)services[i];
            int id = int.Parse(service["id"].ToString());
            GameObject go = Instantiate(Resources.Load(ItemPrefabPath)) as GameObject;
            go.name = "Service" + id;
            go.transform.parent = m_Grid.transform;
            go.transform.localPosition = new Vector3(0, -i * m_RowHeight, 0);
            go.transform.localScale = Vector3.one;
            ItemServiceInfo item = go.GetComponent<ItemServiceInfo>();
            item.serviceSelectUI = this;
            item.indexOfServiceArray = i;
            item.setData(id, service["name"].ToString(), service["status"].ToString(), int.Parse(service["stateflag"].ToString()));
        }
    }

    public void onServiceSelected(ItemServiceInfo item, string name, int id)
    {
        Utility.DebugLog("Service selected:" + id + " " + name);
        Globals.Instance.GUIListener.loginUI.setService(id, name);
        Destroy(gameObject);
    }

    public void OnCloseClick()
    {
        Destroy(gameObject);
    }
}
