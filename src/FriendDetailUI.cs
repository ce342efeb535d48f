/*
 * Shows a detail card for another player, from the leader card in a BriefPlayersInfo. Init keeps
 * the info, shows the name and ID, and fills level, transfer count, summed attributes, attack and
 * life from the card table and the card's diamond bonuses. The buttons go back to the social page,
 * send a remove-concern request for the stored player, or open a private chat.
 */
using UnityEngine;

public class FriendDetailUI : CommonUI 
{
	//avata name level 
	public UILabel m_NameVal;
	public UILabel m_PlayerID;
	//label
	public UILabel m_MaxLevel;
	public UILabel m_MaxZhuan;
	public UILabel m_Wu;
	public UILabel m_Int;
	public UILabel m_Ti;
	public UILabel m_AttackFactor;
	public UILabel m_LifeFactor;
	public UILabel m_LeaderShip;
	public UILabel m_StrNickName;
	public UILabel m_StrAttack;
	public UILabel m_StrGradup;
    public UILabel m_StrInteligence;
	public UILabel m_StrLeaderShip;
	public UILabel m_StrLevel;
	public UILabel m_StrLife;
	public UILabel m_StrStrength;
	public UILabel m_StrTili;
	//icon
	public GameObject m_Icon;
	//data
	BriefPlayersInfo m_PlayerInfo;
	CardData m_CardData;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void Init(BriefPlayersInfo Info)
	{
		// Kept for OnRemoveFriendConcern, which sends this player's id.
		m_PlayerInfo = Info;
		m_NameVal.text = Info.name;
		m_PlayerID.text = Info.id.ToString();
		FillData(Info.leaderCardID, Info.leaderCardLevel, Info.leaderCardDiamond);
	}
	
	void FillData(int cardID, int level, int cardDiamond)
	{
        CardManager cMgr = Globals.Instance.CardManager;
		CardData cd = cMgr.GetCardData(cardID);
		// An unknown card ID leaves every stat label and the icon untouched.
		if(cd != null)
		{
			LangManager lMgr = Globals.Instance.LangManager;
			m_StrNickName.text = lMgr.GetString(149);
			m_StrAttack.text = lMgr.GetString(146);
			m_StrGradup.text = lMgr.GetString(142);
			m_StrLeaderShip.text = lMgr.GetString(148);
			m_StrLevel.text = lMgr.GetString(141);
			m_StrLife.text = lMgr.GetString(147);
			//转数和等级上限
			m_MaxLevel.text = (level).ToString() + "/" + cd.m_MaxLevel.ToString();
			// The second number is the card's max star level minus 2, e.g. 6 shows as "/4".
			m_MaxZhuan.text = (cd.m_ZhuanVal).ToString() + "/" + (cd.m_MaxStarLevel - 2).ToString();
			//武智体
			int attr = cd.m_Wu + cd.m_Int + cd.m_Ti;
			// The three base attributes are summed into this one label.
			m_Wu.text = attr.ToString();
			
			int[] accu = EquipHelper.GetCardDiamondAccuEffect(cardID, cardDiamond);
			//攻击生命领导力
			m_AttackFactor.text = (cd.m_BaseAttack + level*cd.m_AttackFactor + accu[0]).ToString();
			m_LifeFactor.text = (cd.m_BaseLife + level*cd.m_LifeFactor + accu[1]).ToString();
			m_LeaderShip.text = cd.m_LeaderShip.ToString();
			Globals.Instance.GUIListener.InstantiateRoleCard(cd.m_CardIcon, cd.m_StarLevel, cd.m_CardTypeName, cd.m_CardIcon, m_Icon.transform, Vector3.zero, Vector3.one, true, cardDiamond);
		}
	}
	
	void OnReturnBtnClicked()
	{
		Globals.Instance.GUIListener.OnSocialUIShow(true);
	}
	
	void OnRemoveFriendConcern()
	{
        NetSender.Instance.SendRemoveConcernCmd(m_PlayerInfo.id);
	}
	
	public void OnTalkBtnClicked()
	{
		// The ID is read back from the label that Init filled from Info.id.
		int playerID = int.Parse(m_PlayerID.text);
		Globals.Instance.GUIListener.OnTalkUIShow(TalkUI.UIType.PrivateTalk, playerID, m_NameVal.text); 
	}
}
