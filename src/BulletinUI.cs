using UnityEngine;

/// <summary>
/// Text panel over the other screens (GUI/BulletinUI), e.g. the equipment help. The texts come
/// with a later issue; close removes the panel.
/// </summary>
public class BulletinUI : MonoBehaviour
{
    public enum BulletinType
    {
        BT_EquipHelp,
    }

    private BulletinType m_Type = BulletinType.BT_EquipHelp;

    public void Init(BulletinType type)
    {
        Utility.DebugLog("BulletinUI.Init " + type);
        m_Type = type;
    }

    public void OnCloseClick()
    {
        Destroy(gameObject);
    }
}
