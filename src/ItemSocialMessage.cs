/*
 * Fills one row of a social player list with a name, a description and a leader-card head icon.
 * The two concern buttons tell the list through m_SocialMessageUpdate, passing the row index so
 * the list can update that row.
 */
using UnityEngine;

public class ItemSocialMessage : MonoBehaviour {
    public UILabel NameLabel;
    public UILabel DescLabel;
    public UILabel TipLabel;
    public UILabel LevelLabel;
    public GameObject IconSlot;

    /// <summary>
    /// A value of -1 means SetData has not run yet, and the buttons check for it.
    /// </summary>
    private int m_InstID = -1;
    private string  m_Name;
    private int m_Index = -1;

 
    public delegate void SocialMessageUpdate (int instid) ;

    public SocialMessageUpdate m_SocialMessageUpdate;
    
    // Use this for initialization
    void Start ()
    {		
    }
	
    // Update is called once per frame
    void Update ()
    {		
    }

    public void SetData(string name, string desc, int instID, int index, int leaderCardID, int leaderCardLevel)
    {
        NameLabel.text = name;
        DescLabel.text = desc;
        m_InstID = instID;
        m_Name = name;
        m_Index = index;
        Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyFriend propertyFriend = mainPlayer.m_property.m_FriendPro;
        LangManager langMgr = Globals.Instance.LangManager;
        // For a player already on the friend list, the description is replaced by a language
        // string wrapped in an NGUI colour tag.
        if(propertyFriend.IsFriend(instID))
        {
            DescLabel.text = "[fff9b3]"+langMgr.GetString(13);
        }
        // icon         

        CardData cardData = Globals.Instance.CardManager.GetCardData(leaderCardID);
        if (cardData != null)
        {
            GameObject pic = Globals.Instance.IconManager.GetHeadIcon(cardData.m_CardIcon, leaderCardLevel, 0);
            
            if (pic)
            {
                pic.transform.parent = IconSlot.transform;
                pic.transform.localPosition = new Vector3(0,0,0);

                // The 100 by 100 collider lets the head icon take clicks. CardHeadInfo is reused
                // when it exists, otherwise added, so it always carries this card id and level.
                BoxCollider boxCollider = pic.AddComponent<BoxCollider>();
                if (boxCollider)
                    boxCollider.size = new Vector3(100.0f, 100.0f, 0);

                CardHeadInfo cardHeadInfo = pic.GetComponent<CardHeadInfo>();
                
                if (cardHeadInfo == null)
                    cardHeadInfo = pic.AddComponent<CardHeadInfo>();
                cardHeadInfo.m_CardID = leaderCardID;
                cardHeadInfo.m_Level = leaderCardLevel;
                // The level label is set only when the icon was created, so an unknown card leaves
                // it unchanged.
                LevelLabel.text = leaderCardLevel.ToString();
            }
        }
    }

    public void OnConcernBtnClick()
    {
        // Sends the add-concern command only for a filled row, then reports the row index, not the
        // player id, to the callback.
        if(m_InstID != -1)
        {
            NetSender.Instance.SendAddConcernCmd(m_InstID);
            if(m_SocialMessageUpdate != null && m_Index != -1)
            {
                m_SocialMessageUpdate(m_Index);
            }
        }
    }

    /// <summary>
    /// Sends nothing to the server and only notifies the list so it can update this row.
    /// </summary>
    public void OnConcernCancelClick()
    {
        if (m_SocialMessageUpdate != null && m_Index != -1)
        {
            m_SocialMessageUpdate(m_Index);
        }
    }
    
}
