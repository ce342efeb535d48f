/*
 * Plays the opening of a draw box and then reveals each drawn card or equipment item. Each icon
 * tweens out of the box to the centre when one item came back, or to its entry in m_Slots when
 * there were several. OnShow picks the card path, or the equipment path when drawResultType is 1.
 * Both coroutines run the same box, aperture and glare timeline, store m_CardDrawInfo and end by
 * setting m_bFinished. Icon clicks record m_Index and go to OnClick or OnEquipClick, which ignore
 * clicks until m_bFinished is set and then open the single-card view or close the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using myth;

public class DrawCardScene : CommonUI
{
    public UISprite StartGlare;
    public UISprite BoxSprite;
    public UISprite BoxCoverSprite;
    public UISprite BoxOpenSprite;
    public UISprite GlareSprite;
    public UISprite ApertureSprite;
    public UIButton m_ShareBtn;
    public UILabel m_ShareBtnStr;
	/// <summary>
	/// Targets for draws with more than one item, indexed by item position, so the array must be at
	/// least as long as the largest draw.
	/// </summary>
	public GameObject[] m_Slots;
	/// <summary>
	/// Indexed the same way for every item with data, single draws included; in card mode each
	/// entry parents the object from InstantiateCardFresh.
	/// </summary>
	public GameObject[] root;

    /// <summary>
    /// Set at the end of either show coroutine; until then icon clicks do nothing.
    /// </summary>
    private bool m_bFinished = false;
    private bool m_bNewGuide = false; 

	myth.CardDrawedProto m_CardDrawInfo;
	int m_Index;
    List<string> m_CardBundleNames = new List<string>();
    
    /// <summary>
    /// 1 selects the equipment path in OnShow, OnShareBtnClick and OnClick; any other value selects
    /// the card path.
    /// </summary>
    private int m_drawResultType = 0;
    
    void Awake()
    {		
		// All effect sprites start hidden, and the show coroutines switch them on in turn.
		StartGlare.gameObject.active = false;
		BoxSprite.gameObject.active = false;
		BoxCoverSprite.gameObject.active = false;
		BoxOpenSprite.gameObject.active = false;
		GlareSprite.gameObject.active = false;
		ApertureSprite.gameObject.active = false;
    }
	
    // Use this for initialization
    void Start () 
    {
        // Only the x axis takes the global width factor.
        transform.localScale = new Vector3(Globals.Instance.WidthScale, 1, 1);
	}
	
    // Update is called once per frame
    void Update () 
    {
	}

    public void OnShow(myth.CardDrawedProto info, bool bNewGuide, int drawResultType)
    {  
        m_ShareBtnStr.text = Globals.Instance.LangManager.GetString(188);
        // Hidden until the end of a show coroutine; the card path may leave it hidden.
        m_ShareBtn.gameObject.SetActiveRecursively(false);
        
        m_drawResultType = drawResultType;
        if (drawResultType == 1)
        {
            StartCoroutine ( DoOnEquipShow ( info, bNewGuide ) );
        }
        else
        {            
            StartCoroutine(DoOnShow(info, bNewGuide));
        }
    }
	
	IEnumerator DoShowCardIcon(string icon, Transform t, int count, int index)
	{
        BundleManager bMgr = Globals.Instance.BundleManager;
		string bundleName = icon;
		// If the bundle isn't ready, this polls once per frame until CheckBundleExist reports it
		// and then loads it again.
		UnityEngine.Object asset = bMgr.LoadBundle(bundleName);
		if (asset == null)
		{
			while(bMgr.CheckBundleExist(bundleName) == false)
			{
				yield return 0;
			}
			
			asset = bMgr.LoadBundle(bundleName);
		}
		
		GameObject go = Object.Instantiate(asset) as GameObject;
		if (go != null)
		{			
			go.name = "CardIcon";
			go.transform.parent = transform;
			go.transform.localPosition = new Vector3(0, -150, -1);
			
			UISprite sp = go.GetComponentInChildren<UISprite>();
			
			Vector3 vec3 = sp.transform.localScale;
			
			if (sp != null)
			{
				sp.MakePixelPerfect();
				// The icon starts at a tenth of its scale and grows over 2 s, to full size for a
				// single item or to 0.8 for several, while it moves for 1 s.
				sp.transform.localScale =  vec3 * 0.1f;
			}
			
			if (count == 1)
			{
				iTween.ScaleTo(sp.gameObject, vec3, 2f);	
				iTween.MoveTo(go, iTween.Hash("position", new Vector3(0, 100, -1), "time", 1, "islocal", true));		
			}
			else
			{
				iTween.ScaleTo(sp.gameObject, vec3 * 0.8f, 2f);
				iTween.MoveTo(go, iTween.Hash("position", m_Slots[index].transform.localPosition, "time", 1, "islocal", true));				            	
			}
			
			Globals.Instance.SoundManager.PlayAudio("DrawCard");
		}
		
		// Each bundle name is kept once.
		if (!m_CardBundleNames.Contains(icon))
		{
			m_CardBundleNames.Add(icon);
		}

	}

    IEnumerator DoOnShow(myth.CardDrawedProto info, bool bNewGuide)
    {
        BoxSprite.gameObject.active = true;
        BoxCoverSprite.gameObject.active = true;
        // Timeline: the cover tweens from 0 s, the aperture and glare start at 0.3 s, the closed
        // box is swapped for the open one at 0.8 s, and items appear from 1.8 s.
        iTween.MoveTo(BoxCoverSprite.gameObject, new Vector3(0, -150, 0), 1f);

        yield return new WaitForSeconds(0.3f);

        StartCoroutine(DoApertureShow());
        StartCoroutine(DoGlareSpriteShow());
        yield return new WaitForSeconds(0.5f);
        BoxSprite.gameObject.active = false;
        BoxCoverSprite.gameObject.active = false;
        BoxOpenSprite.gameObject.active = true;

        yield return new WaitForSeconds(1f);

        // Reset for each draw and set only for a card above four stars outside the guide.
        Globals.Instance.ShareManager.isNeedShare = false;
        string[] drawInfo = new string[2];
        // drawInfo[1] is "2" for more than one card, else "1"; drawInfo[0] starts null and gains
        // each id plus an underscore, so ids 12 and 7 give "12_7_".
        drawInfo[1] = (info.cards.Count > 1) ? "2" : "1";
        m_CardDrawInfo = info;
        int count = info.cards.Count;
        for (int i = 0; i < count; i++)
        {
            myth.SingleCard card = info.cards[i];
            drawInfo[0] = drawInfo[0] + card.id.ToString() + "_";

            CardData data = Globals.Instance.CardManager.GetCardData(card.id);
            if (data != null)
            {
                if (!bNewGuide && data.m_StarLevel > 4)
                {
                    Globals.Instance.ShareManager.isNeedShare = true;
                }

                GameObject go = Globals.Instance.CreateCardHelper.CreateCardIcon(data.m_CardIcon, data.m_StarLevel, data.m_CardTypeName, 0);
                if (go != null)
                {
                    go.name = "CardIcon";
                    go.transform.parent = transform;
                    go.transform.localPosition = new Vector3(0, -150, -1);
                    // The icon and its root[i] effect start at the same point below the centre and
                    // are tweened to the same target.
                    root[i].transform.localPosition = new Vector3(0, -150, -1);

                    GameObject freshGo = Globals.Instance.GUIListener.InstantiateCardFresh(data.m_CardIcon, data.m_StarLevel, root[i].transform, new Vector3(0, 0, -1), new Vector3(0.1f, 0.1f, 1));

                    DrawCardInfo dci = go.AddComponent<DrawCardInfo>();
                    if (dci != null)
                    {
                        dci.index = i;
                        // The handler uses its own index argument, not the loop variable, and
                        // stores it in m_Index for OnClick to read.
                        dci.m_OnCardClick = (int index) =>
                        {
                            m_Index = index;
                            OnCardClick(index);
                            m_ShareBtn.gameObject.SetActiveRecursively(false);
                        };
                    }

                    Transform sprite = go.transform.Find("Sprite");
                    UISprite cardIconNode = sprite.Find("card").GetComponent<UISprite>();
                    UISprite frameIconNode = sprite.Find("frame").GetComponent<UISprite>();
                    UISprite typeIconNode = sprite.Find("typeIcon").GetComponent<UISprite>();

                    Vector3 vec3 = cardIconNode.transform.localScale;

                    if (cardIconNode && frameIconNode && typeIconNode)
                    {
                        cardIconNode.MakePixelPerfect();
                        // All three layers use vec3 from the card layer: each shrinks to a tenth
                        // of it and is tweened back from there.
                        cardIconNode.transform.localScale = vec3 * 0.1f;

                        frameIconNode.MakePixelPerfect();
                        frameIconNode.transform.localScale = vec3 * 0.1f;

                        typeIconNode.MakePixelPerfect();
                        typeIconNode.transform.localScale = vec3 * 0.1f;
                    }

                    // The collider lets the icon receive the click that DrawCardInfo forwards; its
                    // size is the icon's original scale times 0.8.
                    BoxCollider bc = go.AddComponent<BoxCollider>();
                    bc.size = vec3 * 0.8f;

                    if (count == 1)
                    {
                        iTween.ScaleTo(cardIconNode.gameObject, vec3, 2f);
                        iTween.ScaleTo(frameIconNode.gameObject, vec3, 2f);
                        iTween.ScaleTo(typeIconNode.gameObject, vec3, 2f);

                        iTween.MoveTo(go, iTween.Hash("position", new Vector3(0, 100, -1), "time", 1, "islocal", true));

                        if (freshGo != null)
                        {
                            iTween.ScaleTo(freshGo, Vector3.one, 2f);
                            iTween.MoveTo(root[i], iTween.Hash("position", new Vector3(0, 100, -1), "time", 1, "islocal", true));
                        }
                    }
                    else
                    {
                        iTween.ScaleTo(cardIconNode.gameObject, vec3 * 0.8f, 2f);
                        iTween.ScaleTo(frameIconNode.gameObject, vec3 * 0.8f, 2f);
                        iTween.ScaleTo(typeIconNode.gameObject, vec3 * 0.8f, 2f);

                        iTween.MoveTo(go, iTween.Hash("position", m_Slots[i].transform.localPosition, "time", 1, "islocal", true));

                        if (freshGo != null)
                        {
                            iTween.ScaleTo(freshGo, new Vector3(0.8f, 0.8f, 1f), 2f);
                            iTween.MoveTo(root[i], iTween.Hash("position", m_Slots[i].transform.localPosition, "time", 1, "islocal", true));
                        }
                    }

                    Globals.Instance.SoundManager.PlayAudio("DrawCard");
                }
                // The 0.3 s gap sits inside the data check, so ids without card data add no delay.
                yield return new WaitForSeconds(0.3f);
            }
        }

        // The screenshot is taken once all items are placed, before the 0.5 s wait; the share
        // button then shows only if isNeedShare was set above.
        Globals.Instance.ShareManager.CaptureScreenshot(ShareManager.ShareStage.STAGE_GACHA);
        yield return new WaitForSeconds(0.5f);

        if (Globals.Instance.ShareManager.isNeedShare)
        {
            m_ShareBtn.gameObject.SetActiveRecursively(true);
        }

        // Guide draws are not reported.
        if (!bNewGuide)
        {
            Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.GACHACard, drawInfo);
        }

        m_bNewGuide = bNewGuide;
        m_bFinished = true;
    }
    
    IEnumerator DoOnEquipShow(myth.CardDrawedProto info, bool bNewGuide)
    {    
        BoxSprite.gameObject.active = true;
        BoxCoverSprite.gameObject.active = true;
        iTween.MoveTo(BoxCoverSprite.gameObject, new Vector3(0, -150, 0), 1f);  
        
        yield return new WaitForSeconds(0.3f);
        
        StartCoroutine(DoApertureShow());
        StartCoroutine(DoGlareSpriteShow());
        yield return new WaitForSeconds(0.5f);
        BoxSprite.gameObject.active = false;
        BoxCoverSprite.gameObject.active = false;
        BoxOpenSprite.gameObject.active = true;
        
        yield return new WaitForSeconds(1f);

        Globals.Instance.ShareManager.isNeedShare = false;
        string[] _equipInfo  = new string[2];
        _equipInfo[1] = (info.cards.Count > 1) ? "2" : "1";
        m_CardDrawInfo = info;
        int count = info.cards.Count;
        for (int i = 0; i < count; i++)
        {
            myth.SingleCard card = info.cards[i];

            ItemData data = Globals.Instance.ItemManager.GetItemData(card.id);
            if (data != null)
            {
                // The label's font is handed to CreateCardHelper before the equipment icon is
                // built.
                Globals.Instance.CreateCardHelper.m_Font = m_ShareBtnStr.font;
                Globals.Instance.ShareManager.isNeedShare = false;
                GameObject go = Globals.Instance.CreateCardHelper.CreateEquipIcon(data.m_ItemIcon, data.m_itemName, 0, data.m_typeData.m_itemType);

                if (go != null)
                {
                    go.transform.parent = this.transform;
                    go.transform.localPosition = new Vector3(0, -150, -1);
                    root[i].transform.localPosition = new Vector3(0, -150, -1);

                    DrawCardInfo dci = go.AddComponent<DrawCardInfo>();
                    if (dci != null)
                    {
                        dci.index = i;
                        dci.m_OnCardClick = (int index) =>
                        {    
							m_Index = index;
                            OnEquipClick(index);
                            m_ShareBtn.gameObject.SetActiveRecursively(false);
                        };
                    }

                    // Here the whole icon object is scaled, not its sprite layers.
                    Vector3 vec3 = go.transform.localScale;
                    
                    go.transform.localScale = vec3 * 0.1f;

                    BoxCollider bc = go.AddComponent<BoxCollider>();
                    bc.size = vec3 * 0.8f;

                    if (count == 1)
                    {
                        iTween.ScaleTo(go, vec3, 2f);
                            
                        iTween.MoveTo(go, iTween.Hash("position", new Vector3(0, 100, -1), "time", 1, "islocal", true));                        
                    }
                    else
                    {
                        iTween.ScaleTo(go, vec3 * 0.8f, 2f);
                           
                        iTween.MoveTo(go, iTween.Hash("position", m_Slots[i].transform.localPosition, "time", 1, "islocal", true));
                    }

                    Globals.Instance.SoundManager.PlayAudio("DrawCard");
                }
                yield return new WaitForSeconds(0.3f);
            }
        }

        yield return new WaitForSeconds(0.5f);
        // In equipment mode the button always shows, and OnShareBtnClick turns a press into
        // OnAgainBtnClick.
        m_ShareBtnStr.text = Globals.Instance.LangManager.GetString(271);
        m_ShareBtn.gameObject.SetActiveRecursively (true);

        m_bNewGuide = bNewGuide;
        m_bFinished = true;
    }
    
    /// <summary>
    /// Equipment draws repeat the draw; card draws share the screenshot captured in DoOnShow.
    /// </summary>
    void OnShareBtnClick()
    {
        if (m_drawResultType == 1)
        {
            OnAgainBtnClick();
        }
        else
        {
            Globals.Instance.ShareManager.ShareMsgwithImg(ShareManager.ShareStage.STAGE_GACHA, null);
        }
    }
    
    /// <summary>
    /// Repeats the draw stored on the player's card properties, and only when both the bag and the
    /// type are not -1. Types 0 to 3 must first pass a silver or gold check and stop here if it
    /// fails; type 1, for example, needs CheckGold(248, true). Any other type is sent with no
    /// check.
    /// </summary>
    public void OnAgainBtnClick()
    {
        Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain pro = mainPlayer.m_property.m_mainPro;
        PlayerPropertyCard cpro = mainPlayer.m_property.m_CardPro;
        
        if ( cpro.m_CardBagID != -1 && cpro.m_CardType != -1 )
        {
            if ( cpro.m_CardType == 0 )
            {
                if ( !pro.CheckSilver(20000, true) )
                {
                    return;
                }
            }
            else if ( cpro.m_CardType == 1 )
            {
                if ( !pro.CheckGold(248, true) )
                {
                    return;
                }
            }
            else if ( cpro.m_CardType == 2 )
            {
                if ( !pro.CheckSilver(100000, true) )
                {
                    return;
                }
            }
            else if ( cpro.m_CardType == 3 )
            {
                if ( !pro.CheckGold(1288, true) )
                {
                    return;
                }
            }
            NetSender.Instance.SendDrawCardCmd( cpro.m_CardBagID, cpro.m_CardType );
        }
    }

    /// <summary>
    /// Fades the glare in at 2 alpha per second, reaching full after 0.5 s, while turning it 100
    /// degrees per second. The loop has no exit, so it runs until the coroutine is stopped or its
    /// object is destroyed or deactivated.
    /// </summary>
    IEnumerator DoGlareSpriteShow()
    {
        GlareSprite.gameObject.active = true;

        UISprite glareSprite = GlareSprite.GetComponent<UISprite>();

        float alpha = 0;
        while (true)
        {
            alpha += Time.deltaTime * 2f;
            if (alpha > 1)
            {
                alpha = 1;
            }
            glareSprite.alpha = alpha;
            GlareSprite.transform.Rotate(-Vector3.forward * (Time.deltaTime * 100));
            yield return 0;
        }
    }

    IEnumerator DoApertureShow()
    {
        yield return new WaitForSeconds(0.3f); 
        ApertureSprite.gameObject.active = true;        
		// Grows to (570, 402, 1) over 1 s while its alpha rises to 1 in about 0.5 s and then falls
		// to 0 in about 0.33 s, after which the sprite is hidden.
		iTween.ScaleTo(ApertureSprite.gameObject, iTween.Hash("scale", new Vector3(570, 402, 1), "time", 1, "onupdate", "OnComplete"));

        UISprite sp = ApertureSprite.GetComponent<UISprite>();

        float alpha = 0;
        while (true)
        {
            alpha += Time.deltaTime * 2f;
            if (alpha > 1)
            {
                break;
            }
            sp.alpha = alpha;
            yield return 0;
        }

        while (true)
        {
            alpha -= Time.deltaTime * 3f;
            if (alpha < 0)
            {
                break;
            }
            sp.alpha = alpha;
            yield return 0;
        }
        ApertureSprite.gameObject.active = false;
    }

    /// <summary>
    /// In card mode an icon click goes through OnClick, which reads the m_Index that the icon's
    /// handler has just set.
    /// </summary>
    void OnCardClick(int index)
    {
        OnClick();
	}


    /// <summary>
    /// Destroys this object and the drawCardScene held by GUIListener, then requests the draw
    /// activity list through NetSender.
    /// </summary>
    void ReturnToDrawUI()
    {
        Destroy(gameObject);
        DrawCardScene drawCardScene = Globals.Instance.GUIListener.drawCardScene;
        if (drawCardScene != null)
        {
            Destroy(drawCardScene.gameObject);
        }

		NetSender.Instance.SendCardDrawActivityListCmd();
    }

    /// <summary>
    /// Equipment icons close the scene, but only once the reveal has finished.
    /// </summary>
    void OnEquipClick(int index)
    {
        if (m_bFinished)
        {
            ReturnToDrawUI();
        }
    }

	/// <summary>
	/// Does nothing before m_bFinished. Equipment mode closes the scene; card mode opens the
	/// single-card view on m_CardDrawInfo at m_Index with detail page 0, and in the guide also
	/// destroys this scene.
	/// </summary>
	public void OnClick()
    {
        if (m_bFinished)
        {
            if (m_drawResultType == 1)
            {
                ReturnToDrawUI();
            }
            else
            {
                Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
                PlayerPropertyCard cpro = mainPlayer.m_property.m_CardPro;
                Globals.Instance.GUIListener.OnSingleCardUIShow(true, SingleCardUI.ShowCardType.SCT_DrawCard);
                Globals.Instance.GUIListener.singleCardUI.Init(m_CardDrawInfo, m_bNewGuide, m_Index);
                Globals.Instance.GUIListener.singleCardUI.SetPanelDetailPage(0);

                if (m_bNewGuide)
                {
                    Destroy(gameObject);
                }
                
            }
        }
    }

	/// <summary>
	/// Reports the close to the CommonUI callback, if one is set, passing true.
	/// </summary>
	public override void OnClose ()
	{
		if (m_OnCommonUIClose != null)
		{
			m_OnCommonUIClose(true);
		}
	}
	
	void OnDestroy ()
	{
		// Asks Unity to unload assets no longer referenced once this scene object goes away.
		Resources.UnloadUnusedAssets();
	}
}
