/*
 * A Unity NGUI panel that shows one card's stats, skills, stars and transform level in one of
 * several modes, chosen through ShowCardType. There are three entry paths. Init with a draw result
 * shows swipeable pages of drawn cards. Init with an id and level, or with an icon name, shows a
 * single card. InitEquipInfo, called after an Init, binds a player-owned card instance and fills
 * its four equipment slots. Every Init path passes through UpdateLayout and then FillData or
 * OnShow, which rebuild the star, transform and role-card icons from the CardData kept in
 * m_CardData. The button handlers read that state, together with m_cardInstID and
 * curEquipSlotIndex, to open other windows through GUIListener or send requests through NetSender.
 */
using System.Collections;
using System.Collections.Generic;
using myth;
using UnityEngine;

public class SingleCardUI : MonoBehaviour
{
    /// <summary>
    /// Display modes. OnShow, FillData, SetShowCardType and OnCloseClick compare m_ShowCardType
    /// against these values to decide which buttons and arrows stay visible and what closing does.
    /// </summary>
    public enum ShowCardType
    {
        SCT_PvP = 0,
        SCT_NewGuide = 1,
        SCT_Equip = 2,
        SCT_DrawCard = 3,
        SCT_EquipReadOnly = 4,
        SCT_CardInfoOnly = 5,
        SCT_None = 6,
    }

    public GameObject DraggablePanel;
    public GameObject ParentWnd;
    public GameObject ScrollListWnd;
    public UILabel m_NameVal;
    public UILabel m_MaxLevel;
    public UILabel m_MaxZhuan;
    public UILabel m_Wu;
    public UILabel m_Int;
    public UILabel m_Ti;
    public UILabel m_AttackFactor;
    public UILabel m_LifeFactor;
    public UILabel m_LeaderShip;
    public UILabel m_Title1;
    public UILabel m_Desc1;
    public UILabel m_Title2;
    public UILabel m_Desc2;
    public UILabel m_Title3;
    public UILabel m_Desc3;
    public UILabel m_Title4;
    public UILabel m_Desc4;
    public UILabel m_Title5;
    public UILabel m_Desc5;
    /// <summary>
    /// Only element 3 is touched here: it is shown or hidden together with the main-skill title, so
    /// the array needs at least four entries.
    /// </summary>
    public UISprite[] m_point;
    public UIButton GetCardBtn;
    public UIButton m_GachaAgainBtn;
    public UILabel m_StrAttack;
    public UILabel m_StrGradup;
    public UILabel m_StrInteligence;
    public UILabel m_StrLeaderShip;
    public UILabel m_StrLevel;
    public UILabel m_StrLife;
    public UILabel m_StrStrength;
    public UILabel m_StrTili;
    public GameObject m_Icon;
    /// <summary>
    /// ClearStarIcon always visits seven slots, and OnStarLevelShow indexes one slot per possible
    /// star, so the array must hold at least seven entries and at least the card's maximum star
    /// level.
    /// </summary>
    public GameObject[] StarSlots;
    public GameObject FlagSlot;
    public GameObject TransformSlot;
    public GameObject DrawCardWnd;
    public GameObject SingleCardWnd;
    public GameObject ArrowWnd;
    public GameObject EquipBtnWnd;
    public GameObject SwitchArrowWnd;
    public GameObject LeftArrow;
    public GameObject RightArrow;
    public GameObject PanelDetailSkill;
    public GameObject PanelDetailEquip;
    public GameObject BtnStrength;
    public GameObject BtnRefine;
    public GameObject BtnHelp;
    public GameObject BtnCardLvUp;
    public GameObject BtnCardZhuan;

    public UIButton BtnAbsorb;

    private UIPanel m_Panel;
    
	// SkillPanel EquipPanel
	public int curPanel;

    public UIAtlas m_Atlas;
    public UIAtlas AllCardAtlas;
    public UIAtlas m_MainPageAtlas;

    /// <summary>
    /// Four slot objects, each carrying an ItemEqupIcon. InitEquipInfo, changeEquipDesc and
    /// OnAbsorbBtnClick all index 0 to 3.
    /// </summary>
    public GameObject[] EquipItemSlot;
    /// <summary>
    /// The equipment slot whose description is shown. The refine, strength and get-equip buttons
    /// act on this slot.
    /// </summary>
    public int curEquipSlotIndex;

    public UILabel labelTitle1;
    public UILabel labelTitle2;
    public UILabel labelDesc1;
    public UILabel labelDesc2;

    /// <summary>
    /// The draw result passed to Init. Each entry of cards is one swipe page, holding a card id and
    /// a level read from value.
    /// </summary>
    private myth.CardDrawedProto m_CardDrawInfo;
    /// <summary>
    /// Index into m_CardDrawInfo.cards of the page on screen. It is set by OnDrawCardShow and used
    /// by OnDragFinish to step to the next or previous page.
    /// </summary>
    private int m_Page;
    private bool m_bLeftArrowTwinkle;
    private bool m_bRightArrowTwinkle;
    private CardData m_CardData;
    /// <summary>
    /// Stays 1 until Init with a draw result sets it to the number of drawn cards. OnDragFinish
    /// uses it for wrap-around.
    /// </summary>
    private int m_TotalPage = 1;
    /// <summary>
    /// Read by FillData and OnShow when buttons are built, so a mode set with SetShowCardType
    /// before an Init call shapes that card's buttons.
    /// </summary>
    public ShowCardType m_ShowCardType = ShowCardType.SCT_None;
    public EquipStrengthUI strengthUI;
    public EquipRefineUI refineUI;
    /// <summary>
    /// The role-card icon object instantiated under m_Icon. ClearTransformSlot removes it along
    /// with m_Icon's other children, and InitEquipInfo updates its diamond count.
    /// </summary>
    private GameObject roleCard;
    /// <summary>
    /// Instance id of the player's own card. It stays -1 until InitEquipInfo stores one, and
    /// RefreshEquipInfo skips the equipment rebuild while it is -1.
    /// </summary>
    public int m_cardInstID = -1;

    /// <summary>
    /// Swiping starts disabled and the page arrows start hidden. Init turns both on only when a
    /// draw result holds more than one card.
    /// </summary>
    void Awake()
    {
        // disable DragPanel
        UIDraggablePanel DraggablePanelScript = DraggablePanel.GetComponent<UIDraggablePanel>();
        if (DraggablePanelScript != null)
        {
            DraggablePanelScript.enabled = false;
        }

        ArrowWnd.SetActiveRecursively(false);
    }

    // Use this for initialization
    void Start()
    {
        // Stretches the windows horizontally by the global width scale, leaving height and depth
        // at 1.
        ParentWnd.transform.localScale = new Vector3(Globals.Instance.WidthScale, 1.0f, 1.0f);
        ScrollListWnd.transform.localScale = new Vector3(Globals.Instance.WidthScale, 1.0f, 1.0f);

        m_Panel = DraggablePanel.GetComponent<UIPanel>();
        Vector4 vec = m_Panel.clipRange;
        // The clip range's z is the visible width, so it is widened by the same factor to keep the
        // clipped area matching the stretched window.
        vec.z *= Globals.Instance.WidthScale;
        m_Panel.clipRange = vec;
        UIDraggablePanel DraggablePanelScript = DraggablePanel.GetComponent<UIDraggablePanel>();
        // Hooks the end of each drag to OnDragFinish, which decides whether the swipe went far
        // enough to change page.
        DraggablePanelScript.onDragFinished =
            delegate()
            {
                OnDragFinish();
            };
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Turns a finished drag into a page change. A clip offset beyond +150 moves forward with wrap:
    /// page 2 of 3 goes to (2+1)%3 = 0. An offset beyond -150 moves back. In both cases the panel
    /// position and clip offset are reset to zero so the next page starts centred. Smaller drags
    /// change nothing.
    /// </summary>
    void OnDragFinish()
    {
        if (m_Panel.clipRange.x > 150.0f)
        {
            OnDrawCardShow((m_Page + 1) % m_TotalPage);
            DraggablePanel.transform.localPosition = new Vector3(0, 0, 0);
            m_Panel.clipRange = new Vector4(0, 0, m_Panel.clipRange.z, m_Panel.clipRange.w);
        }
        else if (m_Panel.clipRange.x < -150.0f)
        {
            // Stepping back from page 0 first sets m_Page to m_TotalPage, so with 3 cards the call
            // below shows page 2, the last one.
            if (m_Page <= 0)
            {
                m_Page = m_TotalPage;
            }
            if (m_Page > 0)
            {
                OnDrawCardShow(m_Page - 1);
                DraggablePanel.transform.localPosition = new Vector3(0, 0, 0);
                m_Panel.clipRange = new Vector4(0, 0, m_Panel.clipRange.z, m_Panel.clipRange.w);
            }
        }
    }

    /// <summary>
    /// Switches between the draw-result window and the single-card window. Only the draw window has
    /// the gacha-again button, so funds are checked only when it is shown.
    /// </summary>
    void UpdateLayout(bool bDrawShow, bool bSingleShow)
    {
        DrawCardWnd.SetActiveRecursively(bDrawShow);
        SingleCardWnd.SetActiveRecursively(bSingleShow);
        if(bDrawShow)
        {
            GachaAgainBtnMoneyCheck();
        }
    }

    /// <summary>
    /// Greys out the draw-again button when the player cannot pay for repeating the last draw. Type
    /// 0 needs 20000 silver and type 2 needs 100000 silver. Type 1 needs 298 gold for bag ids 1 to
    /// 4 and 248 for other bags. Type 3 needs 1488 gold for those bags and 1288 for the rest. The
    /// checks pass false as the second argument, where OnAgainBtnClick passes true for the same
    /// amounts.
    /// </summary>
    void GachaAgainBtnMoneyCheck()
    {
        Actor MainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mpro = MainPlayer.m_property.m_mainPro;
        PlayerPropertyCard cardPro = MainPlayer.m_property.m_CardPro;
        // Bag id and type are -1 until a draw has been recorded. In that case the button is left
        // as it is.
        if (cardPro.m_CardBagID != -1 && cardPro.m_CardType != -1)
        {
            bool ret = true;
            if(cardPro.m_CardType == 0 && !mpro.CheckSilver(20000, false))
            {
                ret = false;
            }
            if(cardPro.m_CardType == 2 && !mpro.CheckSilver(100000, false))
            {
                ret = false;
            }
            if(cardPro.m_CardType == 1)
            {
                if(cardPro.m_CardBagID >= 1 &&
                   cardPro.m_CardBagID <= 4)
                {
                    if(!mpro.CheckGold(298, false))
                    {
                        ret = false;
                    }
                }
                else if(!mpro.CheckGold(248, false))
                {
                    ret = false;
                }
            }
            if(cardPro.m_CardType == 3)
            {
                if(cardPro.m_CardBagID >= 1 &&
                   cardPro.m_CardBagID <= 4)
                {
                    if(!mpro.CheckGold(1488, false))
                    {
                        ret = false;
                    }
                }
                else if(!mpro.CheckGold(1288, false))
                {
                    ret = false;
                }
            }
            // The result from all four checks is applied together. The button is only touched when
            // a required amount is lacking.
            if(!ret)
            {
                SetBtnEnable(m_GachaAgainBtn, false);
            }
        }
    }
    
    /// <summary>
    /// Sets the button's enabled state and tints every child sprite, except the one named
    /// Background, with the button's default or disabled colour. The background therefore keeps its
    /// own look either way.
    /// </summary>
    void SetBtnEnable(UIButton btn, bool flag)
    {
        Color defaultColor = btn.defaultColor;
        Color disabledColor = btn.disabledColor;
        UISprite[] spList = btn.GetComponentsInChildren<UISprite>();
        btn.isEnabled = flag;
        foreach(UISprite sp in spList)
        {
            if(sp.name == "Background")
            {
                continue;
            }
            if(flag)
            {
                sp.color = defaultColor;
            }
            else
            {
                sp.color = disabledColor;
            }
        }
    }
	
	/// <summary>
	/// Shows a draw result. A null result returns before anything changes. For a single card,
	/// swiping stays off. For several cards, swiping is enabled and both arrows start blinking. The
	/// page at index is then filled. In new-guide mode the draw-again button is hidden, and the
	/// return button's message is retargeted to OnCloseClick so closing advances the guide. The
	/// guide mode is assigned after the first page is filled, so that page's button setup sees the
	/// earlier mode.
	/// </summary>
	public void Init(myth.CardDrawedProto info, bool bNewGuide, int index = 0)
    {
        if (info == null)
        {
            return;
        }
        UpdateLayout(true, false);
        m_CardDrawInfo = info;
        m_TotalPage = info.cards.Count;
        // A single drawn card has no other page to swipe to, so the drag script is switched off
        // again.
        if (m_TotalPage == 1)
        {
            UIDraggablePanel DraggablePanelScript = DraggablePanel.GetComponent<UIDraggablePanel>();
            if (DraggablePanelScript != null)
            {
                DraggablePanelScript.enabled = false;
            }
        }
        else
        {
            UIDraggablePanel DraggablePanelScript = DraggablePanel.GetComponent<UIDraggablePanel>();
            if (DraggablePanelScript != null)
            {
                DraggablePanelScript.enabled = true;
            }
            ArrowWnd.SetActiveRecursively(true);
            m_bLeftArrowTwinkle = true;
            m_bRightArrowTwinkle = true;
            // The coroutines are started by name, the form Unity needs for them to be stopped by
            // name later.
            StartCoroutine("DoLeftArrowTwinkle");
            StartCoroutine("DoRightArrowTwinkle");
        }
        OnDrawCardShow(index);
        if(bNewGuide)
        {
            m_ShowCardType = ShowCardType.SCT_NewGuide;
            Transform btnTran = DrawCardWnd.transform.Find("DrawCardAgainBtn");
            if(btnTran)
            {
                btnTran.gameObject.SetActiveRecursively(false);
            }
            btnTran = DrawCardWnd.transform.Find("ReturnBtn");
            if(btnTran)
            {
                UIButtonMessage btnMsg = btnTran.GetComponent<UIButtonMessage>();
                if(btnMsg != null)
                {
                    btnMsg.functionName = "OnCloseClick";
                }
            }
        }
    }

    /// <summary>
    /// Fills the card for page and records it as current. The draw-result card's value field is
    /// passed as the level, and diamond star is always 0 here. Nothing happens before a draw result
    /// is set.
    /// </summary>
    void OnDrawCardShow(int page)
    {
        if (m_CardDrawInfo != null)
        {
            FillData(m_CardDrawInfo.cards[page].id, (int)m_CardDrawInfo.cards[page].value, 0);
            m_Page = page;
        }
    }

    /// <summary>
    /// Shared fill step for the draw-page and id-based paths. It clears old transform and icon
    /// children, looks up the card, fills text through OnShow, and builds a fresh role card. It
    /// then shows the transform badge, blinking it when the transform value is above 0. An unknown
    /// id leaves the previous m_CardData and texts untouched, but the icons are already cleared.
    /// </summary>
    void FillData(int cardID, int level, int diamondStar = 0)
    {
        // Clearing first also stops any running transform blink, so a badge from the previous card
        // never keeps animating over the new one.
        ClearTransformSlot();
        
        CardManager CM = Globals.Instance.CardManager;
        CardData Data = CM.GetCardData(cardID);
        if (Data != null)
        {
            m_CardData = Data;
            OnShow(Data, level);
            // Outside draw mode, the help button is relabelled from string 261. Absorb stays
            // enabled only while diamondStar is below 3: 0, 1 or 2 enable it, and 3 or more grey
            // it out.
            if (m_ShowCardType != ShowCardType.SCT_DrawCard)
            {
                BtnHelp.GetComponentInChildren<UILabel>().text = Globals.Instance.LangManager.GetString(261);
                SetBtnEnable(BtnAbsorb, diamondStar < 3);
            }
            roleCard = Globals.Instance.GUIListener.InstantiateRoleCard(Data.m_CardIcon, Data.m_StarLevel, Data.m_CardTypeName, Data.m_CardIcon, m_Icon.transform, new Vector3(0, 0, 0), Vector3.one, true, diamondStar);
            ShowTransformLevel(Data.m_ZhuanVal);
            if (Data.m_ZhuanVal > 0)
            {
                // Started by name so ClearTransformSlot can stop it before the next card is
                // filled.
                StartCoroutine("DoTransformLevelTwinkle");
            }
        }
    }

    /// <summary>
    /// Blinks the left arrow after a 0.3 s delay. Alpha falls by the frame time until it reaches 0,
    /// then rises until it reaches 1, so each half cycle lasts about one second. It can overshoot 0
    /// or 1 by one frame's step before reversing. The loop runs while m_bLeftArrowTwinkle stays
    /// true, yielding once per frame.
    /// </summary>
    IEnumerator DoLeftArrowTwinkle()
    {
        yield return new WaitForSeconds(0.3f);
        float alpha = 1.0f;
        bool bFlag = true;
        UISprite sp = LeftArrow.GetComponent<UISprite>();
        while (m_bLeftArrowTwinkle)
        {
            if(bFlag)
            {
                alpha -= Time.deltaTime;
            }
            else
            {
                alpha += Time.deltaTime;
            }
            if(sp)
            {
                sp.alpha = alpha;
            }
            if (!bFlag)
            {
                if (alpha >= 1.0f)
                {
                    bFlag = true;
                }
            }
            else
            {
                if (alpha <= 0.0f)
                {
                    bFlag = false;
                }
            }
            yield return 0;
        }
        yield return 0;
    }

    /// <summary>
    /// Same blink as DoLeftArrowTwinkle, applied to the right arrow and controlled by
    /// m_bRightArrowTwinkle.
    /// </summary>
    IEnumerator DoRightArrowTwinkle()
    {
        yield return new WaitForSeconds(0.3f);
        float alpha = 1.0f;
        bool bFlag = true;
        UISprite sp = RightArrow.GetComponent<UISprite>();
        while (m_bRightArrowTwinkle)
        {
            if (bFlag)
            {
                alpha -= Time.deltaTime;
            }
            else
            {
                alpha += Time.deltaTime;
            }
            if (sp)
            {
                sp.alpha = alpha;
            }
            if (!bFlag)
            {
                if (alpha >= 1.0f)
                {
                    bFlag = true;
                }
            }
            else
            {
                if (alpha <= 0.0f)
                {
                    bFlag = false;
                }
            }
            yield return 0;
        }
        yield return 0;
    }

    /// <summary>
    /// Shows one card by table id in the single-card layout. diamondStar feeds the role-card icon
    /// and the absorb button state.
    /// </summary>
    public void Init(int cardID, int level, int diamondStar = 0)
    {
        UpdateLayout(false, true);
        FillData(cardID, level, diamondStar);
    }

    /// <summary>
    /// Shows one card looked up by icon name in the single-card layout, always at level 1 with no
    /// diamond stars. Unlike FillData it does not clear old icons or show a transform badge.
    /// </summary>
    public void Init(string icon)
    {
        UpdateLayout(false, true);

        CardManager CM = Globals.Instance.CardManager;
        CardData Data = CM.GetCardData(icon);
        if (Data != null)
        {
            m_CardData = Data;
            OnShow(Data, 1);
            roleCard = Globals.Instance.GUIListener.InstantiateRoleCard(icon, Data.m_StarLevel, Data.m_CardTypeName, icon, m_Icon.transform, new Vector3(0, 0, 0), Vector3.one, true, 0);
        }
    }

    /// <summary>
    /// Writes all text for a card at the given level, then redraws stars and hides the level-up and
    /// transform buttons where they do not apply. A null card leaves every label as it was. Titles
    /// are prefixed with an NGUI colour tag followed by a localized heading.
    /// </summary>
    private void OnShow(CardData cd, int level)
    {
        LangManager LM = Globals.Instance.LangManager;

        if (cd != null)
        {
            string titleColor = "[FFFF33]";
            m_NameVal.text = cd.m_CardName;
            m_MaxLevel.text = level + "/" + cd.m_MaxLevel.ToString();
            // The transform cap is the star level minus 2, floored at 0. A 5-star card shows e.g.
            // "1/3", and a 1-star card shows "0/0".
            int maxZhuan = cd.m_StarLevel - 2 < 0 ? 0 : cd.m_StarLevel - 2;
            m_MaxZhuan.text = cd.m_ZhuanVal + "/" + maxZhuan.ToString();
            // The sum of the three base stats goes into the first label, and the other two labels
            // are blanked.
            int totalWuInt = cd.m_Wu + cd.m_Int + cd.m_Ti;
            m_Wu.text = totalWuInt.ToString();
            m_Int.text = string.Empty;
            m_Ti.text = string.Empty;
            // Attack and life grow linearly with level. For example, base attack 100, factor 5 and
            // level 10 display 150.
            m_AttackFactor.text = (cd.m_BaseAttack + level * cd.m_AttackFactor).ToString();
            m_LifeFactor.text = (cd.m_BaseLife + level * cd.m_LifeFactor).ToString();
            m_LeaderShip.text = cd.m_LeaderShip.ToString();
            m_Title1.text = titleColor + LM.GetString(0);
            m_Desc1.text = cd.m_CardTypeDesc;
            m_Title2.text = titleColor + LM.GetString(1) + " " + cd.m_ZhanName;
            m_Desc2.text = cd.m_ZhanDesc;
            m_Title3.text = titleColor + LM.GetString(206) + " " + cd.m_Title;
            m_Desc3.text = cd.m_PersonSkillDesc;
            m_Title4.text = titleColor + LM.GetString(2) + " " + cd.m_MainSkillName;
            m_Desc4.text = cd.m_MainSkillDesc;
            m_Title5.text = titleColor + LM.GetString(194);
            m_Desc5.text = cd.m_CardExplain;
            // With no main skill, its title is cleared and its bullet point hidden. Otherwise the
            // point is shown again, since the object is reused across cards.
            if (cd.m_MainSkillDesc == string.Empty)
            {
                m_Title4.text = string.Empty;
                m_point[3].gameObject.SetActiveRecursively(false);
            }
            else
            {
                m_point[3].gameObject.SetActiveRecursively(true);
            }

            m_StrAttack.text = LM.GetString(146);
            m_StrGradup.text = LM.GetString(142);
            m_StrInteligence.text = LM.GetString(144);
            m_StrLeaderShip.text = LM.GetString(148);
            m_StrLevel.text = LM.GetString(141);
            m_StrLife.text = LM.GetString(147);
            m_StrStrength.text = LM.GetString(143);
            m_StrTili.text = LM.GetString(145);

            OnStarLevelShow(cd.m_StarLevel, cd.m_MaxStarLevel);
            OnFlagIconShow(cd.m_GroupID);
            // Cards with id 100000 or above, and the draw, PvP and info-only modes, get no
            // level-up or transform buttons. Nothing here turns those buttons back on.
            if (cd.m_CardID >= 100000 || m_ShowCardType == ShowCardType.SCT_DrawCard || m_ShowCardType == ShowCardType.SCT_PvP || m_ShowCardType == ShowCardType.SCT_CardInfoOnly)
            {
                BtnCardLvUp.active = false;
                BtnCardZhuan.active = false;
            }
        }
    }

    /// <summary>
    /// Removes the frame and star sprites from the first seven star slots by name. Destroy takes
    /// effect at the end of the frame, and the new sprites added right after in the same frame are
    /// distinct objects.
    /// </summary>
    void ClearStarIcon()
    {
        for (int i = 0; i < 7; i++)
        {
            Transform t = StarSlots[i].transform.Find("frame");
            if (t)
            {
                Destroy(t.gameObject);
            }
            t = StarSlots[i].transform.Find("star");
            if(t)
            {
                Destroy(t.gameObject);
            }
        }
    }

    /// <summary>
    /// Lays out maxLvl star frames in a centred row and fills the first level of them. Frame and
    /// star sprites come from atlas entries 2 and 3, and the star sits one unit in front of its
    /// frame.
    /// </summary>
    void OnStarLevelShow(int level, int maxLvl)
    {
        ClearStarIcon();
        // Integer maths centres the row. For maxLvl 5, 5*37/2 = 92, so start = 13 - 92 = -79, and
        // the 42-unit step places slots at x = -79, -37, 5, 47 and 89, all at y 285.
        int start = 13 - maxLvl * 37 / 2;
        for (int i = 0; i < maxLvl; i++)
        {
            UISprite sp = null;
            sp = NGUITools.AddSprite(StarSlots[i], m_Atlas, m_Atlas.spriteList[2].name);
            if (sp)
            {
                sp.name = "frame";
                sp.MakePixelPerfect();
            }
            if(i < level)
            {
                sp = NGUITools.AddSprite(StarSlots[i], m_Atlas, m_Atlas.spriteList[3].name);
                if(sp)
                {
                    sp.name = "star";
                    sp.MakePixelPerfect();
                    sp.transform.localPosition = new Vector3(0, 0, -1);
                }
            }
            StarSlots[i].transform.localPosition = new Vector3(start, 285, -1);
            start += 42;
        }
    }

    void OnFlagIconShow(int id)
    {
        int index = -1;
        if(id == 0)
        {
            index = 3;
        }
        else if(id == 1)
        {
            index = 2;
        }
        else if(id == 2)
        {
            index = 4;
        }
        else if(id == 3)
        {
            index = 7;
        }

        if (index != -1)
        {
        }
    }

    /// <summary>
    /// Stops the transform blink, then removes every child of the transform slot and the icon
    /// holder. That includes the role card from the previous fill.
    /// </summary>
    void ClearTransformSlot()
    {
        StopCoroutine("DoTransformLevelTwinkle");
        int count = TransformSlot.transform.GetChildCount();
        // Indexing by i stays valid while destroying, because Destroy only removes the children at
        // the end of the frame, so the child count does not shrink mid-loop.
        for (int i = 0; i < count; i++)
        {
            Transform t = TransformSlot.transform.GetChild(i);
            if (t)
            {
                Destroy(t.gameObject);
            }
        }

        count = m_Icon.transform.GetChildCount();
        for (int i = 0; i < count; i++)
        {
            Transform t = m_Icon.transform.GetChild(i);
            if (t)
            {
                Destroy(t.gameObject);
            }
        }
    }

    /// <summary>
    /// Draws the transform badge from main-page atlas sprites. Level 0 draws nothing. Levels 1 to 4
    /// draw sprite 10 at x 0, plus a level sprite at x 20 (7, 12, 11 or 9). Level 5 draws only
    /// sprite 8, one unit forward. Any other value falls through to sprite 0 next to sprite 10.
    /// </summary>
    void ShowTransformLevel(int zhuanVal)
    {
        if (zhuanVal == 0)
        {
            return;
        }
        int pos = 0;
        switch (zhuanVal)
        {
            case 1:
                pos = 7;
                break;
            case 2:
                pos = 12;
                break;
            case 3:
                pos = 11;
                break;
            case 4:
                pos = 9;
                break;
            case 5:
                pos = 8;
                break;
            default:
                break;
        }
        if (zhuanVal == 5)
        {
            UISprite sp = NGUITools.AddSprite(TransformSlot, m_MainPageAtlas, m_MainPageAtlas.spriteList[pos].name);
            if (sp)
            {
                sp.MakePixelPerfect();
                sp.transform.localPosition = new Vector3(0, 0, -1);
            }
        }
        else
        {
            UISprite sp = NGUITools.AddSprite(TransformSlot, m_MainPageAtlas, m_MainPageAtlas.spriteList[10].name);
            if (sp)
            {
                sp.MakePixelPerfect();
                sp.transform.localPosition = new Vector3(0, 0, 0);
            }
            sp = NGUITools.AddSprite(TransformSlot, m_MainPageAtlas, m_MainPageAtlas.spriteList[pos].name);
            if (sp)
            {
                sp.MakePixelPerfect();
                sp.transform.localPosition = new Vector3(20, 0, 0);
            }
        }
    }

    /// <summary>
    /// After a 2 s delay, fades every sprite under the transform slot down to 0 and back to 1,
    /// about one second per direction. It pauses 0.5 s each time the badge is fully visible.
    /// Children are re-read every frame, and the loop never ends on its own: only StopCoroutine in
    /// ClearTransformSlot, or destroying the object, ends it.
    /// </summary>
    IEnumerator DoTransformLevelTwinkle()
    {
        yield return new WaitForSeconds(2.0f);
        float alpha = 1.0f;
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
            int count = TransformSlot.transform.GetChildCount();
            for (int i = 0; i < count; i++)
            {
                UISprite sp = TransformSlot.transform.GetChild(i).GetComponent<UISprite>();
                if (sp)
                {
                    sp.alpha = alpha;
                }
            }
            if (!bFlag)
            {
                if (alpha >= 1.0f)
                {
                    bFlag = true;
                    yield return new WaitForSeconds(0.5f);
                }
            }
            else
            {
                if (alpha <= 0.0f)
                {
                    bFlag = false;
                }
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Hides the GetCardBtn child of the single-card window, if present.
    /// </summary>
    public void HideGetCardBtn()
    {
        Transform t = SingleCardWnd.transform.Find("GetCardBtn");
        if (t)
        {
            t.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Asks the GUI listener to hide this UI, then runs the mode's follow-up. In PvP it hides the
    /// pay window. In the new guide it re-shows the guide and advances it one step. Other modes do
    /// nothing more.
    /// </summary>
    public void OnCloseClick()
    {
        Globals.Instance.GUIListener.OnSingleCardUIShow(false, ShowCardType.SCT_None);
        
        if(m_ShowCardType == ShowCardType.SCT_PvP)
        {
        	Globals.Instance.GUIListener.pvpUI.HideGetPayWnd();
        }
        else if(m_ShowCardType == ShowCardType.SCT_NewGuide)
        {
            Globals.Instance.GUIListener.OnNewGuideUIShow(true);
            Globals.Instance.GUIListener.newGuideUI.OnStep();
        }
    }

    /// <summary>
    /// Opens the get-card tip first, then hands it the current card's id, star level and maximum
    /// star level. With no card loaded, the tip opens without that data.
    /// </summary>
    public void OnGetCardBtnClick()
    {
        Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.GetCard, null);
        if (m_CardData != null)
        {
            Globals.Instance.GUIListener.tipsUI.SetGetCardData(m_CardData.m_CardID, m_CardData.m_StarLevel, m_CardData.m_MaxStarLevel);
        }
    }

    /// <summary>
    /// Repeats the last draw at the same prices as GachaAgainBtnMoneyCheck. Here the checks pass
    /// true, and the first one that fails returns without sending anything. With no recorded bag or
    /// type, nothing is sent.
    /// </summary>
    public void OnAgainBtnClick()
    {
        Actor MainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mpro = MainPlayer.m_property.m_mainPro;
        PlayerPropertyCard cardPro = MainPlayer.m_property.m_CardPro;
        if (cardPro.m_CardBagID != -1 && cardPro.m_CardType != -1)
        {
            if (cardPro.m_CardType == 0 && !mpro.CheckSilver(20000, true))
            {
                return;
            }
            // Bags 1 to 4 cost more gold, as GachaAgainBtnMoneyCheck counts them.
            bool dearBag = cardPro.m_CardBagID >= 1 && cardPro.m_CardBagID <= 4;
            if (cardPro.m_CardType == 1 && !mpro.CheckGold(dearBag ? 298 : 248, true))
            {
                return;
            }
            if (cardPro.m_CardType == 2 && !mpro.CheckSilver(100000, true))
            {
                return;
            }
            if (cardPro.m_CardType == 3 && !mpro.CheckGold(dearBag ? 1488 : 1288, true))
            {
                return;
            }
            // Only reached when the recorded draw type's price check passed, or when the type
            // matched none of the four checks.
            NetSender.Instance.SendDrawCardCmd(cardPro.m_CardBagID, cardPro.m_CardType);
        }
    }

    /// <summary>
    /// Leaves the draw flow: destroys this UI and the draw scene, if one exists, then requests the
    /// draw activity list again. Destroy is deferred, so the later lines still run.
    /// </summary>
    public void OnReturnBtnClick()
    {
        Destroy(gameObject);
        DrawCardScene scene = Globals.Instance.GUIListener.drawCardScene;
        if (scene != null)
        {
            Destroy(scene.gameObject);
        }
        NetSender.Instance.SendCardDrawActivityListCmd();
    }

    /// <summary>
    /// Releases assets no longer referenced once this panel, with its atlases and loaded prefabs,
    /// goes away.
    /// </summary>
    public void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Steps to the previous detail page with wrap. From 0, curPanel becomes -1, and (-1 + 2) % 2 =
    /// 1.
    /// </summary>
    public void OnSwitchLeftBtnClick()
    {
        int panelCount = 2;
        curPanel --;
        // Adding the panel count before the modulo keeps the result non-negative, because C#'s %
        // keeps the sign of a negative left operand.
        curPanel = (curPanel + panelCount)%panelCount;
        SetPanelDetailPage(curPanel);
    }

    /// <summary>
    /// Steps to the next detail page with wrap: from 1, curPanel becomes 2, and 2 % 2 = 0.
    /// </summary>
    public void OnSwitchRightBtnClick()
    {
		int panelCount = 2;
		curPanel ++;
		curPanel = curPanel%panelCount;
		SetPanelDetailPage(curPanel);
    }
	
	/// <summary>
	/// Stores page and shows the skill panel for 0 or the equipment panel for 1. Other values are
	/// stored but leave both panels as they were.
	/// </summary>
	public void SetPanelDetailPage(int page)
	{
		curPanel = page;
		if(page == 0)
		{
			PanelDetailEquip.active = false;
			PanelDetailSkill.active = true;
		}
		else if(page == 1)
		{
			PanelDetailEquip.active = true;
			PanelDetailSkill.active = false;
		}
	}

    /// <summary>
    /// Records the mode and hides controls the mode does not use. Draw, info-only and PvP hide the
    /// detail switch arrows, and PvP also hides level-up and transform. Other modes leave the
    /// controls as they are.
    /// </summary>
    public void SetShowCardType(ShowCardType sct)
    {
        m_ShowCardType = sct;
        if (m_ShowCardType == ShowCardType.SCT_DrawCard)
        {
            SwitchArrowWnd.active = false;
        }
        else if (m_ShowCardType == ShowCardType.SCT_CardInfoOnly)
        {
            SwitchArrowWnd.active = false;
        }
        else if (m_ShowCardType == ShowCardType.SCT_PvP)
        {
            SwitchArrowWnd.active = false;
            BtnCardLvUp.active = false;
            BtnCardZhuan.active = false;
        }
    }

    /// <summary>
    /// Fills the equipment view for a player-owned card. It must run after an Init has set
    /// m_CardData. It picks the slot set by the card's diamond level, binds the four slot icons,
    /// shows the selected slot's description, and rewrites attack and life with diamond and
    /// equipment bonuses. Finally it updates the absorb button and the diamond count on the role
    /// card.
    /// </summary>
    public void InitEquipInfo(int cardInstID)
    {
        // Cards with id 100000 or above have no equipment page, so the switch arrows are hidden.
        // The method returns before m_cardInstID is stored.
        if (m_CardData.m_CardID >= 100000)
        {
            SwitchArrowWnd.active = false;
            return;
        }

        m_cardInstID = cardInstID;
        Actor MainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mpro = MainPlayer.m_property.m_mainPro;
        PlayerPropertyCard cardPro = MainPlayer.m_property.m_CardPro;
        PlayerPropertyEquip equipPro = MainPlayer.m_property.m_EquipPro;

        CardInfo playerCardInfo = cardPro.GetCard(cardInstID);
        int cardID = m_CardData.m_CardID;
        CardSlotData cardSlotData = Globals.Instance.CardManager.GetCardSlotData(cardID);
        EquipSlotData equipSlotData = null;
        // Diamond levels 0 to 5 map to the white, green, blue, purple, orange and red slot sets of
        // this card.
        switch (playerCardInfo.diamondLevel)
        {
            case 0:
                equipSlotData = cardSlotData.m_WhiteSlot;
                break;
            case 1:
                equipSlotData = cardSlotData.m_GreenSlot;
                break;
            case 2:
                equipSlotData = cardSlotData.m_BlueSlot;
                break;
            case 3:
                equipSlotData = cardSlotData.m_PurpleSlot;
                break;
            case 4:
                equipSlotData = cardSlotData.m_OrangeSlot;
                break;
            case 5:
                equipSlotData = cardSlotData.m_RedSlot;
                break;
        }
        // fill data to equipItem
        for (int i = 0; i < 4; i++)
        {
            // Each slot icon gets a back reference to this UI, its slot index, its configured slot
            // entry and the card instance.
            ItemEqupIcon ieIco = EquipItemSlot[i].GetComponent<ItemEqupIcon>();
            ieIco.scu = this;
            ieIco.SetData(i, equipSlotData.slot[i], cardInstID);
        }
        // Re-shows the previously selected slot, so a refresh keeps the same slot selected.
        changeEquipDesc(curEquipSlotIndex);


        // Element 0 of this result is the dressed-equipment attack bonus and element 1 the life
        // bonus, as used in the labels below.
        int[] accuEffect = CaculateEquipEffect();

        int[] diamondEffect = EquipHelper.GetCardDiamondAccuEffect(cardID, playerCardInfo.diamondLevel);

        m_AttackFactor.text = string.Empty;
        m_LifeFactor.text = string.Empty;
        // The level-based value includes the diamond bonus, and equipment bonuses are appended as
        // a coloured "+N" only when nonzero. For example, base 100, level 10, factor 5, diamond 20
        // and equipment 30 give "170" followed by "+30".
        string attackFactor = accuEffect[0] == 0 ? string.Empty : "[00ff00]+" + accuEffect[0];
        string lifeFactor = accuEffect[1] == 0 ? string.Empty : "[00ff00]+" + accuEffect[1];
        m_AttackFactor.text = (m_CardData.m_BaseAttack + playerCardInfo.level * m_CardData.m_AttackFactor + diamondEffect[0]).ToString() + attackFactor;
        m_LifeFactor.text = (m_CardData.m_BaseLife + playerCardInfo.level * m_CardData.m_LifeFactor + diamondEffect[1]).ToString() + lifeFactor;

        CardInfo cinfo = cardPro.GetCard(cardInstID);
        foreach (int id in cinfo.equipsInstId)
        {
            EquipInfo einfo = equipPro.GetEquip(id);
        }

        // Same absorb rule as FillData: enabled only while the diamond level is below 3.
        SetBtnEnable(BtnAbsorb, playerCardInfo.diamondLevel < 3);

        CreateCardHelper.UpdateCardIconDiamondCount(roleCard, playerCardInfo.diamondLevel);
    }

    /// <summary>
    /// Selects a slot. It shows the name and stat line of the slot's equipment and a localized
    /// heading with its description, then highlights only that slot. If the player holds no
    /// instance of the item, stats are shown for level 1 with no stars.
    /// </summary>
    public void changeEquipDesc(int slotindex)
    {
        curEquipSlotIndex = slotindex;
        ItemEqupIcon ieIco = EquipItemSlot[curEquipSlotIndex].GetComponent<ItemEqupIcon>();

        // fill info
        int equipID = ieIco.m_equipID;
        ItemData itemData = Globals.Instance.ItemManager.GetItemData(equipID);
        EquipInfo epro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_EquipPro.GetEquip(ieIco.m_equipInstID);
        labelTitle1.text = itemData.m_itemName;
        if (epro == null)
        {
            labelDesc1.text = GetEquipParaInfo(equipID, 1, 0);
        }
        else
        {
            labelDesc1.text = GetEquipParaInfo(equipID, epro.m_Level, epro.m_Star);
        }
        labelTitle2.text = Globals.Instance.LangManager.GetString(260);
        labelDesc2.text = itemData.m_itemDesc;

        // light equip slot
        for (int i = 0; i < 4; i++)
        {
            ItemEqupIcon ie = EquipItemSlot[i].GetComponent<ItemEqupIcon>();
            if (i == slotindex)
            {
                ie.selectedChange(true);
            }
            else
            {
                ie.selectedChange(false);
            }
        }
    }

    /// <summary>
    /// Builds a one-line stat summary. Position i of the effect list is a stat kind 0 to 8, each
    /// with its own localized label. Up to four nonzero stats are kept in list order and joined
    /// with three spaces, and unused places stay empty. For example, effects {0, 15, 0, 8} give
    /// label 243 "+15", then label 245 "+8", followed by blank padding.
    /// </summary>
    private string GetEquipParaInfo(int equipID, int equipLv, int equipDiamondStar)
    {
        string[] equipPara = new string[4];

        List<int> effects = EquipHelper.GetSingleEquipEffect(equipID, equipLv, equipDiamondStar);

        equipPara[0] = string.Empty;
        equipPara[1] = string.Empty;
        equipPara[2] = string.Empty;
        equipPara[3] = string.Empty;

        int index = 0;
        for (int i = 0; i < effects.Count; i++)
        {
            // At most four stats fit the summary, so scanning stops once four are written. Entries
            // after index 8 have no label and are skipped.
            if (index >= 4)
            {
                break;
            }
            switch(i)
            {
                case 0:
                    if (effects[i] != 0)
                    {
                        equipPara[index] = "[ffffff]" + Globals.Instance.LangManager.GetString(242) + " [00ff00]+" + effects[i];
                        index++;
                    }
                    break;
                case 1:
                    if (effects[i] != 0)
                    {
                        equipPara[index] = "[ffffff]" + Globals.Instance.LangManager.GetString(243) + " [00ff00]+" + effects[i];
                        index++;
                    }
                    break;
                case 2:
                    if (effects[i] != 0)
                    {
                        equipPara[index] = "[ffffff]" + Globals.Instance.LangManager.GetString(244) + " [00ff00]+" + effects[i];
                        index++;
                    }
                    break;
                case 3:
                    if (effects[i] != 0)
                    {
                        equipPara[index] = "[ffffff]" + Globals.Instance.LangManager.GetString(245) + " [00ff00]+" + effects[i];
                        index++;
                    }
                    break;
                case 4:
                    if (effects[i] != 0)
                    {
                        equipPara[index] = "[ffffff]" + Globals.Instance.LangManager.GetString(246) + " [00ff00]+" + effects[i];
                        index++;
                    }
                    break;
                case 5:
                    if (effects[i] != 0)
                    {
                        equipPara[index] = "[ffffff]" + Globals.Instance.LangManager.GetString(247) + " [00ff00]+" + effects[i];
                        index++;
                    }
                    break;
                case 6:
                    if (effects[i] != 0)
                    {
                        equipPara[index] = "[ffffff]" + Globals.Instance.LangManager.GetString(248) + " [00ff00]+" + effects[i];
                        index++;
                    }
                    break;
                case 7:
                    if (effects[i] != 0)
                    {
                        equipPara[index] = "[ffffff]" + Globals.Instance.LangManager.GetString(249) + " [00ff00]+" + effects[i];
                        index++;
                    }
                    break;
                case 8:
                    if (effects[i] != 0)
                    {
                        equipPara[index] = "[ffffff]" + Globals.Instance.LangManager.GetString(280) + " [00ff00]+" + effects[i];
                        index++;
                    }
                    break;
            }
        }
        return equipPara[0] + "   " + equipPara[1] + "   " + equipPara[2] + "   " + equipPara[3];
    }

    public void OnHelpBtnClick()
    {
        Globals.Instance.GUIListener.OnBulletinUIShow(BulletinUI.BulletinType.BT_EquipHelp);
    }

    /// <summary>
    /// Refining needs equipment dressed in the selected slot. Fully refined equipment gets a tip
    /// instead. Otherwise the refine window opens for that equipment instance.
    /// </summary>
    public void OnRefineBtnClick()
    {
        ItemEqupIcon ieIco = EquipItemSlot[curEquipSlotIndex].GetComponent<ItemEqupIcon>();
		if(ieIco.m_type == ItemEqupIcon.ItemEquipStateType.IEI_Dressed)
		{
	        if (ieIco.isRefineMAX)
	        {
                Globals.Instance.GUIListener.OnTipSpeedUpIShow(TipSpeedUp.TipSpeedupType.EquipRefineFull);
            }
	        else
	        {
	            ShowRefineUI(ieIco.m_equipInstID);
	        }
		}
		else
		{
            Globals.Instance.GUIListener.OnTipSpeedUpIShow(TipSpeedUp.TipSpeedupType.NoDressCanNotRefine);
        }
    }

    /// <summary>
    /// Same rules as refining, for strengthening. The window is given both the equipment instance
    /// id and its item id.
    /// </summary>
    public void OnStrengthBtnClick()
    {
        ItemEqupIcon ieIco = EquipItemSlot[curEquipSlotIndex].GetComponent<ItemEqupIcon>();
        if (ieIco.m_type == ItemEqupIcon.ItemEquipStateType.IEI_Dressed)
        {
            if (ieIco.isStrengthMAX)
            {
                Globals.Instance.GUIListener.OnTipSpeedUpIShow(TipSpeedUp.TipSpeedupType.EquipStrengthFull);
            }
            else
            {
				Actor MainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
                PlayerPropertyCard cardPro = MainPlayer.m_property.m_CardPro;
                CardInfo cinfo = cardPro.GetCard(m_cardInstID);
                ShowStrengthUI(ieIco.m_equipInstID, ieIco.m_equipID);
            }
        }
        else
        {
            Globals.Instance.GUIListener.OnTipSpeedUpIShow(TipSpeedUp.TipSpeedupType.NoDressCanNotStrength);
        }
    }

    /// <summary>
    /// Raising the card's diamond level needs all four slots fully strengthened. Level 5 is the top
    /// and only shows a tip. Otherwise a warning dialog is shown, and its confirm action sends the
    /// upgrade for this card instance. The instance is captured when the button is clicked.
    /// </summary>
    public void OnAbsorbBtnClick()
    {
        Actor MainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyCard cardPro = MainPlayer.m_property.m_CardPro;
        CardInfo cinfo = cardPro.GetCard(m_cardInstID);
        CardData cd = Globals.Instance.CardManager.GetCardData(cinfo.id);

        if (EquipItemSlot[0].GetComponent<ItemEqupIcon>().isStrengthMAX &&
            EquipItemSlot[1].GetComponent<ItemEqupIcon>().isStrengthMAX &&
            EquipItemSlot[2].GetComponent<ItemEqupIcon>().isStrengthMAX &&
            EquipItemSlot[3].GetComponent<ItemEqupIcon>().isStrengthMAX
            )
        {
            if (cinfo.diamondLevel == 5)
            {
                Globals.Instance.GUIListener.OnTipSpeedUpIShow(TipSpeedUp.TipSpeedupType.DiamondLvMax);
            }
            else
            {
                Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.WarningDiamondLvup, null);
                Globals.Instance.GUIListener.tipsUI.m_OnConfirmClick = delegate()
                {
                    NetSender.Instance.SendCardUpgradeDiamond(cinfo.instId);
                };
            }
        }
        else
        {
            Globals.Instance.GUIListener.OnTipSpeedUpIShow(TipSpeedUp.TipSpeedupType.CanNotUpDiamond);
        }
    }

    /// <summary>
    /// Opens the get-equipment tip for the item in the selected slot.
    /// </summary>
    public void OnGetEquipClick()
    {
        Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.GetEquip, null);
        ItemEqupIcon ieIco = EquipItemSlot[curEquipSlotIndex].GetComponent<ItemEqupIcon>();
        Globals.Instance.GUIListener.tipsUI.SetGetEquipData(ieIco.m_equipID);
    }

    // refresh all Equip info in card UI
    public void RefreshEquipInfo()
    {
        Utility.DebugLogWarning("RefreshEquipInfo", null);
        // Without a bound card instance there is no equipment view to rebuild. Any open strength
        // or refine window is still refreshed.
        if (m_cardInstID != -1)
        {
            InitEquipInfo(m_cardInstID);
        }

        if (strengthUI != null)
        {
            strengthUI.Refresh();
        }
        if (refineUI != null)
        {
            refineUI.Refresh();
        }
    }

    /// <summary>
    /// Creates the strengthening window as a child placed 11 units in front, only if none is open.
    /// Unity's null check on a destroyed component lets a new one be made after the old one is
    /// closed.
    /// </summary>
    public void ShowStrengthUI(int eInstID, int eID)
    {
        if (strengthUI == null)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("GUI/Equip/EquipStrengthUI"));
            go.transform.parent = this.gameObject.transform;
            go.transform.localPosition = new Vector3(0, 0, -11);
            strengthUI = go.GetComponent<EquipStrengthUI>();
            strengthUI.Init(eInstID, eID);
        }
    }
    /// <summary>
    /// Creates the refine window in the same way as ShowStrengthUI, again only when none is already
    /// open.
    /// </summary>
    public void ShowRefineUI(int eInstID)
    {
        if (refineUI == null)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("GUI/Equip/EquipRefineUI"));
            go.transform.parent = this.gameObject.transform;
            go.transform.localPosition = new Vector3(0, 0, -11);
            refineUI = go.GetComponent<EquipRefineUI>();
            refineUI.Init(eInstID);
        }
    }

    /// <summary>
    /// Takes the first two values, attack and life, of the bonuses from equipment dressed on
    /// m_cardInstID and returns them in a fresh two-element array.
    /// </summary>
    private int[] CaculateEquipEffect()
    {
        int[] thisEffect = new int[2];

        List<int> cardDressedEffect = EquipHelper.GetCardDressedEquipsEffect(m_cardInstID);
        thisEffect[0] += cardDressedEffect[0];
        thisEffect[1] += cardDressedEffect[1];

        return thisEffect;
    }

    /// <summary>
    /// Opens the level-up window for this card instance and then closes this panel.
    /// </summary>
    public void OnJumpToCardLvUp()
    {
        Globals.Instance.GUIListener.OnCardLevelupUIShow(m_cardInstID, null);
        Destroy(gameObject);
    }

    /// <summary>
    /// Opens the transform window for this card instance and then closes this panel.
    /// </summary>
    public void OnJumpToCardZhuan()
    {
        Globals.Instance.GUIListener.OnCardZhuanUIShow(m_cardInstID);
        Destroy(gameObject);
    }
}
