/*
 * One quest row: SetData shows the name and reward text, a finished or unfinished badge and the
 * reward icon, and a click on a finished quest sends the finish command for its quest ID.
 */
using UnityEngine;

public class ItemQuestInfo : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel RewardLabel;
    public GameObject IconSlot;
    private bool m_bFinish = false;
    public UIAtlas m_Atlas;
    public delegate void OnNewGuideClick();
    public OnNewGuideClick m_OnNewGuideClick;

    /// <summary>
    /// Stays -1 until SetData, and it is never sent in that state because m_bFinish is false until
    /// then.
    /// </summary>
    private int m_QuestID = -1;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData( int questid,string name, string reward, bool bFinish, string icon, int rewardType, int id)
    {
        this.m_bFinish = bFinish;
        this.m_QuestID = questid;

        this.NameLabel.text = "[fff900]" + name;
        this.RewardLabel.text = reward;
        // Both badges sit at the same position; only the sprite index differs, 1 for finished and
        // 2 for not.
        if (bFinish)
        {
            UISprite sp = NGUITools.AddSprite(gameObject, m_Atlas, m_Atlas.spriteList[1].name);
            if (sp)
            {
                sp.MakePixelPerfect();
                sp.transform.localPosition = new Vector3(180, 20, -2);
            }
        }
        else
        {
            UISprite sp = NGUITools.AddSprite(gameObject, m_Atlas, m_Atlas.spriteList[2].name);
            if (sp)
            {
                sp.MakePixelPerfect();
                sp.transform.localPosition = new Vector3(180, 20, -2);
            }
        }

        GameObject go = Globals.Instance.IconManager.GetHeadIcon(icon);
        if (go != null)
        {
            go.transform.parent = this.IconSlot.transform;
            go.transform.localPosition = new Vector3(0, 0, -1);
            UISprite sp = go.GetComponent<UISprite>();
            if (sp != null)
            {
                sp.MakePixelPerfect();
            }

            // Reward type 0 treats id as a card ID. The icon gets a collider and a CardHeadInfo at
            // level 1, reusing an existing CardHeadInfo if present.
            if (rewardType == 0)
            {
                BoxCollider bc = go.AddComponent<BoxCollider>();
                if (bc)
                {
                    bc.size = new Vector3(1, 1, 1);
                }
                CardHeadInfo chi = go.GetComponent<CardHeadInfo>();
                if (chi == null)
                {
                    chi = go.AddComponent<CardHeadInfo>();
                }
                chi.m_CardID = id;
                chi.m_Level = 1;
            }
        }
    }

    public void OnClick()
    {
        // A guide callback takes the click instead; otherwise only a finished quest sends
        // anything.
        if (this.m_OnNewGuideClick != null)
        {
            this.m_OnNewGuideClick();
            return;
        }

        if (this.m_bFinish)
        {
            NetSender.Instance.SendQuestFinishCmd(this.m_QuestID);
        }
    }
}
