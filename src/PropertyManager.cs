using UnityEngine;

/// <summary>
/// The player's data components, all on the Actor's object (found or added in Awake, so a prefab
/// carrying this component gets no child objects for them).
/// </summary>
public class PropertyManager : MonoBehaviour
{
	[HideInInspector]
	public PlayerPropertyMain m_mainPro;
	[HideInInspector]
	public PlayerPropertyCard m_CardPro;
	[HideInInspector]
	public PlayerPropertyEquip m_EquipPro;
	[HideInInspector]
	public PlayerPropertyBeachHead m_BeachHeadPro;
	[HideInInspector]
	public PlayerPropertyQuest m_QuestPro;
	[HideInInspector]
	public PlayerPropertyPvp m_PvpPro;
	[HideInInspector]
	public PlayerPropertyFriend m_FriendPro;
	[HideInInspector]
	public PlayerPropertyMail m_MailPro;

	void Awake()
	{
		m_mainPro = FindOrAdd<PlayerPropertyMain>();
		m_CardPro = FindOrAdd<PlayerPropertyCard>();
		m_EquipPro = FindOrAdd<PlayerPropertyEquip>();
		m_BeachHeadPro = FindOrAdd<PlayerPropertyBeachHead>();
		m_QuestPro = FindOrAdd<PlayerPropertyQuest>();
		m_PvpPro = FindOrAdd<PlayerPropertyPvp>();
		m_FriendPro = FindOrAdd<PlayerPropertyFriend>();
		m_MailPro = FindOrAdd<PlayerPropertyMail>();
	}

	T FindOrAdd<T>() where T : Component
	{
		T comp = GetComponent<T>();
		if (comp == null)
		{
			comp = gameObject.AddComponent<T>();
		}
		return comp;
	}
}
