/*
 * Drives one card entry in a card-selection list whose behaviour depends on SelectCardFromType:
 * levelling, transforming (Zhuan) or equipping. SetData caches the card and computes life and
 * attack. It then picks a coloured tip, records the flags m_bMaxLevel and m_bMaxTransform, places
 * the head icon, draws the transform-level badge and starts its blinking coroutine. OnClick reads
 * the same type and flags to choose which screen or tip to open. It ignores clicks for the first
 * second after SetData, using the time stamp SetData stores last, and checks m_IsEnable, which
 * DisableBackground sets, before anything else.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemCardLevelup : MonoBehaviour
{
    public UILabel LevelLabel;
    public UILabel NameLabel;
    public UILabel LifeLabel;
    public UILabel AttackLabel;
    public UILabel TipLabel;
    public GameObject IconSlot;
    public GameObject TransformSlot;
    public UIImageButton Background;
    /// <summary>
    /// Chooses both the tip logic in SetData and the screen OnClick opens.
    /// </summary>
    private SelectCardLevelupUI.SelectCardFromType m_type;
    /// <summary>
    /// Set only through DisableBackground; false makes OnClick return at once.
    /// </summary>
    private bool m_IsEnable;
    /// <summary>
    /// Set in levelling mode when the card is at max level but still has a transform target;
    /// OnClick then offers the transform screen.
    /// </summary>
    private bool m_bMaxLevel;
    /// <summary>
    /// Set when the card has no transform target (m_ZhuanTargetID of -1); OnClick then shows the
    /// max-transform tip in either mode.
    /// </summary>
    private bool m_bMaxTransform;

    public UIAtlas m_MainPageAtlas;

    public delegate void OnNewGuideClick();
    /// <summary>
    /// When set, OnClick calls it instead of its normal routing and skips the one-second delay.
    /// </summary>
    public OnNewGuideClick m_OnNewGuideClick = null;

    /// <summary>
    /// Main player's millisecond clock at the end of SetData; OnClick measures its delay from it.
    /// </summary>
    double initTime;
    int cardLevel;
    CardData m_cd;
    int m_InstID = -1;
    int m_cardDiamondLevel = 0;

    // Use this for initialization
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetData( int level, CardData cd, int instID, SelectCardLevelupUI.SelectCardFromType type, bool bNewGuide = false, int cardDiamondLevel = 0 )
    {
        m_cd = cd;
        cardLevel = level;
        m_type = type;
        // Stored before the tip logic because IsMatEnough reads m_InstID when counting cards.
        m_InstID = instID;
        m_cardDiamondLevel = cardDiamondLevel;

        LangManager lang = Globals.Instance.LangManager;
        LevelLabel.text = level.ToString();
        NameLabel.text = cd.m_CardName;

        // Index 0 of the bonus array is added to attack and index 1 to life. Example: base life
        // 100, life factor 5, level 10 and bonus 20 give 100 + 50 + 20 = 170.
        int[] all_attr = EquipHelper.GetCardDiamondAndEquipAllEffect( instID );
        LifeLabel.text = ((cd.m_BaseLife + level * cd.m_LifeFactor) + all_attr[1]).ToString();
        AttackLabel.text = ((cd.m_BaseAttack + level * cd.m_AttackFactor) + all_attr[0]).ToString();

        if (type == SelectCardLevelupUI.SelectCardFromType.CardLevelup)
        {
            // Card ids above 100000 are shown greyed and unclickable with a red tip, in both
            // levelling and transform modes.
            if (cd.m_CardID > 100000)
            {
                DisableBackground(false);
                TipLabel.text = "[ff0000]" + lang.GetString(61);
            }
            else
            {
                DisableBackground(true);

                // Levelling mode checks level first: below max the card can level; at max the
                // transform target decides between the max-transform and max-level cases.
                if (level < cd.m_MaxLevel)
                {
                    TipLabel.text = "[00ff00]" + lang.GetString(64);
                }
                else if (cd.m_ZhuanTargetID == -1)
                {
                    TipLabel.text = "[fff900]" + lang.GetString(56);
                    m_bMaxTransform = true;
                }
                else
                {
                    m_bMaxLevel = true;
                    TipLabel.text = "[ff0000]" + lang.GetString(55);
                }
            }
        }
        else if (type == SelectCardLevelupUI.SelectCardFromType.CardZhuan)
        {
            if (cd.m_CardID > 100000)
            {
                DisableBackground(false);
                TipLabel.text = "[ff0000]" + lang.GetString(62);
            }
            else
            {
                DisableBackground(true);

                // Transform mode checks the target first, so a card with no target gets the
                // max-transform tip at any level.
                if (cd.m_ZhuanTargetID == -1)
                {
                    TipLabel.text = "[fff900]" + lang.GetString(56);
                    m_bMaxTransform = true;
                }
                else if (level < cd.m_MaxLevel)
                {
                    // Below max level the tip adds the level and max on a new line, e.g. level 20
                    // of max 40 appends 20/40 with the max in white.
                    TipLabel.text = "[ff0000]" + lang.GetString(63) + "\n" + level + "[-]/[ffffff]" + cd.m_MaxLevel;
                }
                else if (IsMatEnough(cd))
                {
                    TipLabel.text = "[00ff00]" + lang.GetString(14);
                }
                else
                {
                    TipLabel.text = "[ff0000]" + lang.GetString(15);
                }
            }
        }
        else if (type == SelectCardLevelupUI.SelectCardFromType.CardEquip)
        {
            // Equip mode keeps the entry clickable and leaves TipLabel as it was.
            DisableBackground(true);
        }


        {
            // The diamond level passed in picks the head icon along with star level.
            GameObject icon = Globals.Instance.IconManager.GetHeadIcon( cd.m_CardIcon, cd.m_StarLevel, cardDiamondLevel );
            if( icon )
            {
                icon.transform.parent = IconSlot.transform;
                icon.transform.localPosition = new Vector3(0, 0, 0);
                UISprite sp = icon.GetComponent<UISprite>();
                if(sp != null)
                {
                    sp.MakePixelPerfect();
                }
                // Outside the new-player guide the icon gets a unit BoxCollider and a CardHeadInfo
                // holding card id and level; an existing CardHeadInfo is reused rather than added
                // twice.
                if (!bNewGuide)
                {
                    BoxCollider bc = icon.AddComponent<BoxCollider>();
                    if (bc)
                    {
                        bc.size = new Vector3(1.0f, 1.0f, 1.0f);
                    }
                    CardHeadInfo info = icon.GetComponent<CardHeadInfo>();
                    if (info == null)
                    {
                        info = icon.AddComponent<CardHeadInfo>();
                    }
                    info.m_CardID = cd.m_CardID;
                    info.m_Level = level;
                }
            }
        }

        // Badge first, then the coroutine that fades every sprite under TransformSlot.
        ShowTransformLevel(cd.m_ZhuanVal);
        StartCoroutine(DoTransformLevelTwinkle());

        Actor act = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mainPro = act.m_property.m_mainPro;
        // Taken last, so the one-second click delay starts after the entry is fully built.
        initTime = mainPro.CurTimeMillisecond;
    }

    /// <summary>
    /// true turns the Background collider on and tints its child sprite white; false turns the
    /// collider off and tints the sprite half grey.
    /// </summary>
    public void DisableBackground(bool bEnable)
   {
       m_IsEnable = bEnable;
       if(bEnable)
       {
           BoxCollider collider = Background.GetComponent<BoxCollider>();
           if(collider)
               collider.enabled = true;
           
           Transform bgTrans = Background.transform.Find("Background");
           if(bgTrans)
           {
               UISprite sprite = bgTrans.GetComponent<UISprite>();
               sprite.color = new Color(1.0f, 1.0f, 1.0f, 1);
           }
       }
       else
       {
           BoxCollider collider = Background.GetComponent<BoxCollider>();
           if(collider)
               collider.enabled = false;
           
           Transform bgTrans = Background.transform.Find("Background");
           if(bgTrans)
            {
               UISprite sprite = bgTrans.GetComponent<UISprite>();
               sprite.color = new Color(0.5f, 0.5f, 0.5f, 1);
            }
       }
   }

   /// <summary>
   /// Card requirements are checked whenever m_NeedCards has any; items are checked only when that
   /// list is empty. With both lists empty the result is true.
   /// </summary>
   bool IsMatEnough( CardData cd )
    {
        bool bRet = true;
        Actor act = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyCard PlayerCard = act.m_property.m_CardPro;
        PlayerPropertyMain mainPro = act.m_property.m_mainPro;
      
      if( cd.m_NeedCards.Count > 0 )
         {

            int cardLevel = 0;
            foreach( KeyValuePair<int, int> kvp in cd.m_NeedCards )
            {
                // Counts the player's cards of this id, passing the instance id; the level written
                // to cardLevel is not used here.
                int cardNum = PlayerCard.GetCardNum(kvp.Key, m_InstID, out cardLevel);
                if (kvp.Key == cd.m_CardID)
                {
                    if (cardNum < kvp.Value)
                    {
                        bRet = false;
                        break;
                    }
                }
                else if (cardNum < kvp.Value)
                {
                    bRet = false;
                    break;
                }
            }
         }
         else if( cd.m_NeedItems.Count > 0 )
         {
             foreach( KeyValuePair<int, int> kvp in cd.m_NeedItems )
             {
                 int curItemNum = mainPro.GetItemNum( kvp.Key );
                 if( curItemNum < kvp.Value )
                 {
                     bRet = false;
                     break;
                 }
             }
         }
      
      return bRet;
   }

    public void OnClick()
    {
        if (!m_IsEnable)
            return;

        // The guide callback replaces all normal routing.
        if (m_OnNewGuideClick != null)
        {
            m_OnNewGuideClick();
            return;
        }

        Actor act = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mainPro = act.m_property.m_mainPro;
        // Clicks within 1000 ms of SetData are dropped.
        if (mainPro.CurTimeMillisecond - initTime < 1000)
        {
            return;
        }

        if (m_type == SelectCardLevelupUI.SelectCardFromType.CardLevelup)
        {
            // Max-transform is checked before max-level, so it wins if both flags are set.
            if (m_bMaxTransform)
            {
                Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.CardMaxTransform, null);
            }
            else if (m_bMaxLevel)
			{
				Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.CardMaxLevelToTransform, null);
				// The confirm handler placed on the shared tips UI opens the transform screen for
				// this instance and marks that it came from levelling.
				Globals.Instance.GUIListener.tipsUI.m_OnConfirmClick = ()=>{
					Globals.Instance.GUIListener.OnCardZhuanUIShow(m_InstID);	
                    Globals.Instance.GUIListener.isFromLevelup2Transfrom = true;
				};
			}
			else
			{
                Globals.Instance.GUIListener.OnCardLevelupUIShow(m_InstID, null);
			}
        }
        else if (m_type == SelectCardLevelupUI.SelectCardFromType.CardZhuan)
        {
            if (m_bMaxTransform)
            {
                Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.CardMaxTransform, null);
            }
            else
            {
                Globals.Instance.GUIListener.OnCardZhuanUIShow(m_InstID);
            }
        }
        else if (m_type == SelectCardLevelupUI.SelectCardFromType.CardEquip)
        {
            // Opens the single-card screen on its equipment view, moves it to z 10, and fills it
            // with this card's id, level, diamond level and instance equipment before switching to
            // detail page 1.
            Globals.Instance.GUIListener.OnSingleCardUIShow(true, SingleCardUI.ShowCardType.SCT_Equip);
            SingleCardUI singleCard = Globals.Instance.GUIListener.singleCardUI;
            singleCard.transform.localPosition = new Vector3(0.0f, 0.0f, 10.0f);
            singleCard.Init(m_cd.m_CardID, cardLevel, m_cardDiamondLevel);
            singleCard.InitEquipInfo(m_InstID);
            singleCard.SetPanelDetailPage(1); //宝石概况
        }
    }

    /// <summary>
    /// Positions in m_MainPageAtlas.spriteList: CardZhuan_Add is drawn as the sprite named add, the
    /// others as the number sprite for transform levels 1 to 5.
    /// </summary>
    const int CardZhuan_Add 		= 10;
    const int CardZhuan_Number1 	= 7;
    const int CardZhuan_Number2 	= 12;
    const int CardZhuan_Number3 	= 11;
    const int CardZhuan_Number4 	= 9;
    const int CardZhuan_Number5 	= 8;

    void ShowTransformLevel(int zhuanVal)
    {
        // Zero draws nothing, so untransformed cards show no badge.
        if (zhuanVal == 0)
            return;

        int transformNumber = 0;

        switch (zhuanVal)
        {
            case 1: transformNumber = CardZhuan_Number1; break;
            case 2: transformNumber = CardZhuan_Number2; break;
            case 3: transformNumber = CardZhuan_Number3; break;
            case 4: transformNumber = CardZhuan_Number4; break;
            case 5: transformNumber = CardZhuan_Number5; break;
        }

        // Level 5 draws one sprite named max at the slot origin; levels 1 to 4 draw the add sprite
        // at the origin and the level's number sprite 20 units to its right.
        if (zhuanVal == 5)
        {
            UISprite sp = NGUITools.AddSprite( TransformSlot, m_MainPageAtlas, m_MainPageAtlas.spriteList[transformNumber].name);
            if (sp)
            {
                sp.name = "max";
                sp.MakePixelPerfect();
                sp.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            }
        }
        else
        {
            UISprite sp = NGUITools.AddSprite(TransformSlot, m_MainPageAtlas, m_MainPageAtlas.spriteList[CardZhuan_Add].name);
            if (sp)
            {
                sp.name = "add";
                sp.MakePixelPerfect();
                sp.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            }

            sp = NGUITools.AddSprite(TransformSlot, m_MainPageAtlas, m_MainPageAtlas.spriteList[transformNumber].name);
            if (sp)
            {
                sp.name = "number";
                sp.MakePixelPerfect();
                sp.transform.localPosition = new Vector3(20.0f, 0.0f, 0.0f);
            }
        }
    }

    IEnumerator DoTransformLevelTwinkle()
    {
        // The badge stays fully visible for two seconds before blinking begins.
        yield return new WaitForSeconds(2.0f);

        float alpha = 1.0f;
        bool  bFlag = true;

        // Loops while the coroutine runs; Unity stops it when this object is disabled or
        // destroyed. Alpha drops by frame time to 0, then climbs back to 1, about a second each
        // way (about 60 frames at 60 fps), and holds half a second before fading again.
        while (true)
        {
            if (bFlag)
                alpha -= Time.deltaTime;
            else
                alpha += Time.deltaTime;

            // Every UISprite child of TransformSlot, so the add and number sprites fade together.
            int count = TransformSlot.transform.GetChildCount();
            for (int i = 0; i < count; ++i)
            {
                UISprite sp = TransformSlot.transform.GetChild(i).GetComponent<UISprite>();
                if (sp)
                {
                    sp.alpha = alpha;
                }
            }

            if (bFlag == false)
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
                    bFlag = false;
            }
            // Resumes on the next frame.
            yield return 0;
        }
    }
}
