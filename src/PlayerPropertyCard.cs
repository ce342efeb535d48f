/*
 * Keeps the player's cards in a dictionary keyed by instance id; a full server list fills it and
 * single-card messages then patch it, skipping ids it does not hold. GetCardNum counts copies of a
 * card id and picks one to give up, reading the main player's beach head and main properties to
 * prefer copies not in use. Equipment is linked by instance ids stored in each card's equipment
 * list, and those ids are resolved through the main player's equipment property.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerPropertyCard : MonoBehaviour
{
    public int m_CardBagID = -1;
    public int m_CardBagSize = 0;
    public int m_CardType = -1;

    //<<<<<<<卡牌集合
    public Dictionary<int,CardInfo> m_CardList = new Dictionary<int, CardInfo>();

    void Start()
    {
    }
    void Update()
    {
    }

    #region 消息返回
    /// <summary>
    /// The dictionary is cleared first so that it mirrors exactly the list received; a repeated
    /// instId inside one proto makes Dictionary.Add throw ArgumentException.
    /// </summary>
    public void InitData(myth.CardsProto info)
    {
        m_CardList.Clear();
        for (int i = 0, imax = info.cards.Count; i < imax; i++)
        {
            CardInfo card = new CardInfo();
            card.SetInfo(info.cards[i]);
            m_CardList.Add(info.cards[i].instId, card);
        }
    }
    /// <summary>
    /// A card whose instId is already held is ignored, so a repeated add message neither throws nor
    /// overwrites the stored card.
    /// </summary>
    public void AddCard(myth.CardProto proto)
    {
        if (!m_CardList.ContainsKey(proto.instId))
        {
            CardInfo card = new CardInfo();
            card.SetInfo(proto);
            m_CardList.Add(card.instId, card);
        }
    }
    public void RemoveCard(int id)
    {
        if (m_CardList.ContainsKey(id))
            m_CardList.Remove(id);
    }

    //等级经验变化
    public void CardLevelExpChange(myth.CardLevelExperienceProto info)
    {
        if (m_CardList.ContainsKey(info.cardInstId))
        {
            m_CardList[info.cardInstId].level = info.level;
            m_CardList[info.cardInstId].exp = info.experience;
        }
    }
    //钻石等级经验变化
    public void CardDiamondLevelExpChange(myth.CardDiamondLevelProto info)
    {
        if (m_CardList.ContainsKey(info.cardInstId))
        {
            m_CardList[info.cardInstId].diamondLevel = info.diamondLevel;
        }
    }
    //卡牌变形
    public void CardTransform(int instID, int id)
    {
        if (m_CardList.ContainsKey(instID))
        {
            m_CardList[instID].id = id;
        }
    } 
    #endregion

    #region 接口调用
    /// <summary>
    /// Returns null for an unknown id; IsDressedEquip, CardDressEquip and CardUndressEquip use the
    /// result without a null check, so their card must exist.
    /// </summary>
    public CardInfo GetCard(int instId)
    {
        if (m_CardList.ContainsKey(instId))
            return m_CardList[instId];
        return null;
    }
    //得到等级低，钻石等级低其次的相同ID的卡牌
    public int GetCardNum(int cardID, int curTransformCardInstID, out int cardInstID)
    {
        Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyBeachHead beachHeadpro = player.m_property.m_BeachHeadPro;
        PlayerPropertyMain mainPro = player.m_property.m_mainPro;

        int cardNum = 0;
        int[] minLevel = new int[2], minDiamondLevel = new int[2]; // per bucket: [0] free copies, [1] copies in use
        cardInstID = 0;

        int usedCopyInstID = 0; //处于滩头阵中
        int freeCopyInstID = 0; //没有被艺能或舞台使用的备份卡

        foreach(KeyValuePair<int,CardInfo> pair in m_CardList)
        {
            if (pair.Value.instId == curTransformCardInstID)
                continue;
            if (pair.Value.id == cardID)
            {
                cardNum += 1;
                // Each copy is weighed only against its own bucket: in the beach head or main
                // lineup (1), or free (0), so a lower copy in use never hides a free one.
                int used = beachHeadpro.HasCardInBuild(pair.Value.instId) || mainPro.HasCard(pair.Value.instId) ? 1 : 0;
                // A minLevel of 0 marks an empty bucket, so the first copy in each bucket always
                // takes this branch and records both its levels and its instId.
                if (minLevel[used] == 0 || minLevel[used] > pair.Value.level)
                {
                    minLevel[used] = pair.Value.level;
                    minDiamondLevel[used] = pair.Value.diamondLevel;
                    if (used == 1)
                    {
                        usedCopyInstID = pair.Value.instId;
                    }
                    else
                    {
                        freeCopyInstID = pair.Value.instId;
                    }
                }
                else if (minLevel[used] == pair.Value.level)
                {
                    // minDiamondLevel holds the lowest diamond level seen at the bucket's minimum
                    // level; it is set anew whenever a lower level is found.
                    if (minDiamondLevel[used] > pair.Value.diamondLevel)
                    {
                        minDiamondLevel[used] = pair.Value.diamondLevel;
                        if (used == 1)
                        {
                            usedCopyInstID = pair.Value.instId;
                        }
                        else
                        {
                            freeCopyInstID = pair.Value.instId;
                        }
                    }
                }
            }
        }
        // An instId of 0 means none was found, so cardInstID stays 0 when the only copy is the
        // excluded one or there is no copy at all.
        if (freeCopyInstID != 0)
        {
            cardInstID = freeCopyInstID;
        }
        else if (usedCopyInstID != 0)
        {
            cardInstID = usedCopyInstID;
        }
        return cardNum;
    }

    //返回装备的instId
    public int IsDressedEquip(int cardInstID, int equipID)
    {
        Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyEquip equippro = player.m_property.m_EquipPro;

        CardInfo card = GetCard(cardInstID);

        if (card.equipsInstId.Count == 0)
            return -1;

        foreach (int instId in card.equipsInstId)
        {
            EquipInfo equip = equippro.GetEquip(instId);
            if (equip != null)
            {
                if (equip.m_Id == equipID)
                    return instId;
            }
            else
            {
                Utility.DebugLogError("can not has equip's instid: " + instId);
            }
        }
        return -1;
    }

    //卡牌装备
    public void CardDressEquip(int cardInstID, int equipInstID)
    {
        // An id is added only when it is absent, so the list holds no duplicates and
        // CardUndressEquip removes the single entry.
        CardInfo card = GetCard(cardInstID);
        if (!card.equipsInstId.Contains(equipInstID))
            card.equipsInstId.Add(equipInstID);
    }
    public void CardUndressEquip(int cardInstID, int equipInstID)
    {
        CardInfo card = GetCard(cardInstID);
        if (card.equipsInstId.Contains(equipInstID))
            card.equipsInstId.Remove(equipInstID);
    }

    #endregion

}
