/*
 * Builds one card row: name, level, attack and life including equipment and diamond bonuses, a
 * group flag, the head icon with drag support and card info attached, a star row and a
 * transform-level badge. InitData does all of this in one call. When the card's transform value is
 * above zero, it also starts a coroutine that blinks that badge without end.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemJiangxinCard : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel LevelLabel;
    public UILabel AttackLabel;
    public UILabel LifeLabel;
    public GameObject FlagSlot;
    public GameObject IconSlot;

    public GameObject TransformSlot;
    public GameObject[] starSlots;

    public UIAtlas m_Atlas;
    public UIAtlas m_Atlas1;
    public UIAtlas m_MainPageAtlas;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitData(CardData cd, int level,int cardInstID, int cardDiamondLevel)
    {
        this.NameLabel.text = cd.m_CardName;
        this.LevelLabel.text = level.ToString();

        int[] allEquipDiamondProperty = EquipHelper.GetCardDiamondAndEquipAllEffect(cardInstID);
        // Example: base attack 100, factor 5, level 10 and a bonus of 20 show 100 + 10 * 5 + 20 =
        // 170. Life is built the same way from index 1 of the bonus array.
        this.AttackLabel.text = (cd.m_BaseAttack + level * cd.m_AttackFactor+allEquipDiamondProperty[0]).ToString();
        this.LifeLabel.text = (cd.m_BaseLife + level * cd.m_LifeFactor+allEquipDiamondProperty[1]).ToString();

        int groupid = cd.m_GroupID;
        // Groups 0 to 4 each pick a sprite index in m_Atlas1; any other group leaves flagid at -1
        // and no flag is drawn.
        int flagid = -1;
        if(groupid == 0)
        {
            flagid = 3;
        }
        else if(groupid == 1)
        {
            flagid = 2;
        }
        else if(groupid == 2)
        {
            flagid = 4;
        }
        else if(groupid == 3)
        {
            flagid = 7;
        }
        else if(groupid == 4)
        {
            flagid = 6;
        }

        //icon
        GameObject go = Globals.Instance.IconManager.GetHeadIcon(cd.m_CardIcon, cd.m_StarLevel, cardDiamondLevel);
        if (go)
        {
            go.transform.parent = this.IconSlot.transform;
            go.transform.localPosition = new Vector3(0, 0, -0.5f);

            //drag
            BoxCollider bc = go.AddComponent<BoxCollider>();
            if(bc)
            {
                bc.size = new Vector3(560, 100, 2);
                bc.center = new Vector3(200, 0, 0);
            }
            go.AddComponent<UIDragPanelContents>();
            // CardHeadInfo records card ID, level, instance ID and diamond star, with its head
            // icon name left empty.
            CardHeadInfo chi = go.AddComponent<CardHeadInfo>();
            if(chi != null)
            {
                chi.m_HeadIcon = string.Empty;
                chi.m_CardID = cd.m_CardID;
                chi.m_Level = level;
                chi.m_CardInstID = cardInstID;

                chi.m_DiamondStar = cardDiamondLevel;
            }
        }

        if (flagid != -1)
        {
            UISprite sp = NGUITools.AddSprite(this.FlagSlot, m_Atlas1, m_Atlas1.spriteList[flagid].name);
            if (sp)
            {
                sp.MakePixelPerfect();
            }
        }

        //star
        int curStar = cd.m_StarLevel;
        int maxStar = cd.m_MaxStarLevel;
        // Exactly seven star slots are walked, so starSlots needs seven entries. Example: current
        // 3 and max 5 shows slots 0 to 4, draws stars in 0 to 2 and hides 5 and 6.
        for (int i = 0; i < 7; i++)
        {
            if (i < maxStar)
            {
                starSlots[i].SetActiveRecursively(true);

                if (i < curStar)
                {
                    UISprite sp = NGUITools.AddSprite(starSlots[i], m_Atlas, m_Atlas.spriteList[3].name);
                    if (sp)
                    {
                        sp.MakePixelPerfect();
                    }
                }
            }
            else
            {
                starSlots[i].SetActiveRecursively(false);
            }
        }

        //transform level
        ShowTransformLevel(cd.m_ZhuanVal);

        if (cd.m_ZhuanVal > 0)
        {
            StartCoroutine(DoTransformLevelTwinkle());
        }
    }

    /// <summary>
    /// A value of 5 shows one sprite named max. Values 1 to 4 show an add sprite plus a number
    /// sprite 20 units to its right. Any other non-zero value leaves index at 0, so sprite 0 of the
    /// atlas is used.
    /// </summary>
    private void ShowTransformLevel(int zhuanVal)
    {
        if (zhuanVal == 0)
        {
            return;
        }

        int index = 0;
        switch (zhuanVal)
        {
            case 1:
                index = 7;
                break;

            case 2:
                index = 12;
                break;

            case 3:
                index = 11;
                break;

            case 4:
                index = 9;
                break;

            case 5:
                index = 8;
                break;

            default:
                break;
        }

        if (zhuanVal == 5)
        {
            UISprite sp = NGUITools.AddSprite(TransformSlot, m_MainPageAtlas, m_MainPageAtlas.spriteList[index].name);
            if (sp)
            {
                sp.name = "max";
                sp.MakePixelPerfect();
                sp.transform.localPosition = new Vector3(0, 0, 0);
            }
        }
        else
        {
            UISprite sp = NGUITools.AddSprite(TransformSlot, m_MainPageAtlas, m_MainPageAtlas.spriteList[10].name);
            if (sp)
            {
                sp.name = "add";
                sp.MakePixelPerfect();
                sp.transform.localPosition = new Vector3(0, 0, 0);
            }

            sp = NGUITools.AddSprite(TransformSlot, m_MainPageAtlas, m_MainPageAtlas.spriteList[index].name);
            if (sp)
            {
                sp.name = "number";
                sp.MakePixelPerfect();
                sp.transform.localPosition = new Vector3(20, 0, 0);
            }
        }
    }

    /// <summary>
    /// After two seconds, the alpha of TransformSlot's children falls from 1 to 0 in about a
    /// second, rises back in about a second, pauses half a second at full, and repeats with no
    /// exit.
    /// </summary>
    private System.Collections.IEnumerator DoTransformLevelTwinkle()
    {
        yield return new WaitForSeconds(2.0f);
        float alpha = 1f;
        bool bFlag = true;
        while (true)
        {
            if (bFlag)
            {
                alpha -= Time.deltaTime;
            }
            else
            {
                alpha += Time.deltaTime;
            }

            int count = TransformSlot.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                // GetComponent rather than GetComponentInChildren, so only sprites on direct
                // children are faded.
                UISprite sp = TransformSlot.transform.GetChild(i).GetComponent<UISprite>();
                if (sp)
                {
                    sp.alpha = alpha;
                }
            }

            if (!bFlag)
            {
                if (alpha >= 1)
                {
                    bFlag = true;
                    yield return new WaitForSeconds(0.5f);
                }
            }
            else
            {
                if (alpha <= 0)
                {
                    bFlag = false;
                    
                }
            }

            yield return 0;
        }
    }
}
