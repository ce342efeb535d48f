/*
 * Shows up to five team cards from the player's sandbox slots, each with a head icon, level and
 * transform-level marker. It totals their leadership against the level cap and computes a combined
 * power figure that replaces the energy text. OnShow starts DoOnShow, which on first show lays out
 * the windows with slide-in tweens, calls FillData and unlocks the GUI buttons. OnClose slides the
 * windows out and then fires the close callback. Start registers the page with the main player, so
 * each Refresh redraws through FillData until OnDestroy unregisters it. The same file holds small
 * helpers that deliver delayed SendMessage calls and a touch trigger.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 主页界面
/// </summary>
public class UIMainPage : CommonUI,IObserver
{
    public UILabel m_Power;
    public UILabel m_Leadership;
    
    public UIButton QuestBtn;

    /// <summary>
    /// Head-icon parents: index 0 holds the leader and 1 to 4 the other cards. ClearSlots and
    /// AttachComponent index 0 to 4, so at least five entries are needed.
    /// </summary>
    public GameObject[] m_Slots;
    /// <summary>
    /// Each entry needs children named "Level" (a label) and "SpriteLevel" (a sprite). The blink
    /// loop reads TransformSlots with LevelSlots' indices, so the two arrays run in parallel.
    /// </summary>
    public GameObject[] LevelSlots;
    public GameObject[] TransformSlots;

    public GameObject MainPageWnd;

    public GameObject MainPage_Wnd0;
    public GameObject MainPage_Wnd1;
    public GameObject MainPage_Wnd2;

    public bool isSelectLeader = false;

    public UIAtlas m_Atlas;
    public UIAtlas m_ItemAtlas;
    
    public enum MainPageType
    {
        MPT_MainPage,
        MPT_None,
    }
    /// <summary>
    /// Remembered from OnShow so that DoOnClose skips the slide-out in guide mode, just as
    /// UpdateLayout skips the slide-in.
    /// </summary>
    private bool m_bNewGuide = false;
    /// <summary>
    /// MPT_None means nothing has been laid out yet. DoOnShow uses it to tell the first show (fill
    /// data, analytics, unlock) from later ones, and OnShow compares against it to ignore a repeat
    /// request for the page already shown.
    /// </summary>
    private MainPageType m_MainPageType = MainPageType.MPT_None;

    // Use this for initialization
    void Start()
    {     
        Actor actor = Globals.Instance.PlayerManager.GetMainPlayer();
        // Once registered, the player can call Refresh on this page; OnDestroy removes the
        // registration.
        actor.Register(this);

        // Only the x axis is stretched by the width scale.
        transform.localScale = new Vector3(Globals.Instance.WidthScale, 1.0f, 1.0f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public ObserverType GetType()
    {
        return ObserverType.OT_MainPage;
    }

    /// <summary>
    /// Both arguments are ignored: any notification redraws the whole page with guide mode off.
    /// </summary>
    public void Refresh(IObservable obs, int id)
    {
        FillData(false);
    }

    private void UpdateLayout(MainPageType type,bool bNewGuide)
    {
        switch (type)
        {
            case MainPageType.MPT_MainPage:
                {
                    MainPageWnd.SetActiveRecursively(true); 
                    
                    // Each window is reset to x = 0 first because MoveFrom animates from the given
                    // x back to the current position. Wnd0 and Wnd2 slide in from x = -620 and
                    // Wnd1 from +620, over 0.3 s.
                    MainPage_Wnd0.transform.localPosition = new Vector3(0, 0, 0);
                    MainPage_Wnd1.transform.localPosition = new Vector3(0, 0, 0);
                    MainPage_Wnd2.transform.localPosition = new Vector3(0, 0, 0);

                    // In guide mode the windows simply appear in place.
                    if (!bNewGuide)
                    {
                        iTween.MoveFrom(MainPage_Wnd0, iTween.Hash("x", -620, "time", 0.3f, "easetype", iTween.EaseType.easeInExpo));
                        iTween.MoveFrom(MainPage_Wnd1, iTween.Hash("x", 620, "time", 0.3f, "easetype", iTween.EaseType.easeInExpo));
                        iTween.MoveFrom(MainPage_Wnd2, iTween.Hash("x", -620, "time", 0.3f, "easetype", iTween.EaseType.easeInExpo));
                    }                    
                }
                break;
        }

        m_MainPageType = type;
    }    
    /// <summary>
    /// 清除位置显示数据
    /// </summary>
    private void ClearSlots()
    {
        // The fixed count of five matches the five team positions.
        for (int i = 0; i < 5; ++i)
        {
            Transform t = m_Slots[i].transform.Find("HeadIcon");
            if (t)
            {
                // DestroyImmediate removes the old "HeadIcon" at once, before FillData parents a
                // new child of the same name. With a deferred Destroy both would exist until frame
                // end and Find could return the old one.
                GameObject.DestroyImmediate(t.gameObject);
            }

            // The level label and sprite are hidden, not destroyed. ShowLevel reactivates them
            // only for positions that get a card, so empty positions stay hidden.
            t = LevelSlots[i].transform.Find("Level");
            if (t)
            {
                t.gameObject.active = false;
            }

            t = LevelSlots[i].transform.Find("SpriteLevel");
            if (t)
            {
                t.gameObject.active = false;
            }

            // Destroy is deferred to the end of the frame, so children keep their indices during
            // this loop and GetChild(j) reaches each of them.
            int num = TransformSlots[i].transform.GetChildCount();
            for (int j = 0; j < num; ++j)
            {
                Transform tt = TransformSlots[i].transform.GetChild(j);
                if (tt)
                {
                    GameObject.Destroy(tt.gameObject);
                }
            }
        }
    }

    public void OnShow(MainPageType type,bool bFirst,bool bNewGuide)
    {
        // The page is already showing this type and no coroutine will run, so the button lock is
        // released here directly.
        if (m_MainPageType == type)
        {
            Globals.Instance.GUIListener.BtnFuncLocked = false;
            return;
        }

        m_bNewGuide = bNewGuide;
        StartCoroutine(DoOnShow(type, bFirst, bNewGuide));
    }

    private IEnumerator DoOnShow(MainPageType type, bool bFirst,bool bNewGuide)
    {
        // When replacing a page that is already laid out, the old window is hidden and the 0.3 s
        // tween length is waited out before the new layout.
        if (!bFirst && m_MainPageType != MainPageType.MPT_None)
        {        
            switch (type)
            {
                case MainPageType.MPT_MainPage:
                    {
                        MainPageWnd.SetActiveRecursively(false);                        
                    }
                    break;
            }

            yield return new WaitForSeconds(0.3f);
        }

        // On the first show only, the data is filled and analytics collected. The buttons unlock
        // after 0.5 s, once the 0.3 s slide-in has finished.
        if (m_MainPageType == MainPageType.MPT_None)
        {
            UpdateLayout(type, bNewGuide);
            FillData(false);
            OnCallDataAnalysis();

            yield return new WaitForSeconds(0.5f);
            Globals.Instance.GUIListener.BtnFuncLocked = false;
        }
        else
        {
            UpdateLayout(type,bNewGuide);
        }
    }

    /// <summary>
    /// Rebuilds the page from the main player's properties. Order matters: ClearSlots removes the
    /// old icons and markers before AttachComponent and the slot loop add new ones. The energy
    /// value written first is later overwritten by the computed power.
    /// </summary>
    public void FillData(bool bNewGuide)
    {
        Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mainPro = player.m_property.m_mainPro;
        PlayerPropertyCard cardPro = player.m_property.m_CardPro;
        PlayerPropertyQuest questPro = player.m_property.m_QuestPro;
        PlayerPropertyPvp pvpPro = player.m_property.m_PvpPro;

        m_Power.text = mainPro.m_energy.ToString();

        ClearSlots();
        AttachComponent(bNewGuide);

        int totalPower = 0;
        int totalLeaderShip = 0;
        // slots maps a slot key to a card instance id, cast to int for GetCard, and leader is the
        // key of the leader's entry. When slots is not empty, the leader key must be present or
        // the indexer throws.
        Dictionary<int, long> slots = mainPro.m_SandboxInfo.slots;
        int leaderSlot = mainPro.m_SandboxInfo.leader;
        if (slots.Count > 0)
        {
            CardInfo cardInfo = cardPro.GetCard((int)(slots[leaderSlot]));
            if (cardInfo != null)
            {
                CardData cardData = Globals.Instance.CardManager.GetCardData(cardInfo.id);
                if (cardData != null)
                {
                    GameObject head = Globals.Instance.IconManager.GetHeadIcon(cardData.m_CardIcon, cardData.m_StarLevel, cardInfo.diamondLevel);                  
                    if (head)
                    {
                        head.name = "HeadIcon";
                        head.transform.parent = m_Slots[0].transform;
                        head.transform.localPosition = new Vector3(0, 0, 0);
                        UISprite sprite = head.GetComponent<UISprite>();
                        if (sprite != null)
                        {
                            sprite.MakePixelPerfect();
                        }                        
                        
                        // The slot component carries the card's instance id for the leader
                        // position.
                        MainPageSlot mainslot = m_Slots[0].GetComponent<MainPageSlot>();
                        mainslot.m_InstID = cardInfo.instId;
                    }
                    
                    totalLeaderShip += cardData.m_LeaderShip;

                    bool bMaxZhuan = false;
                    // A card counts as fully transformed when ZhuanVal equals MaxStarLevel - 2.
                    // For example, a MaxStarLevel of 7 makes ZhuanVal 5 the maximum.
                    if (cardData.m_ZhuanVal == (cardData.m_MaxStarLevel - 2))
                    {
                        bMaxZhuan = true;
                    }

                    ShowTransformLevel(0, cardData.m_ZhuanVal, bMaxZhuan, cardInfo.level);
                }
            }
        }

        // i is the next display position for non-leader cards. It starts at 1 because position 0
        // is reserved for the leader, and it advances once for each non-leader card that has card
        // data.
        int i = 1;
        foreach (KeyValuePair<int, long> pair in slots)
        {            
            CardInfo cardInfo = cardPro.GetCard((int)(pair.Value));
            if (cardInfo != null)
            {
                PVPData pvpData = Globals.Instance.PVPManager.GetPvpData(pvpPro.m_RankLevel - 1);
                CardData cardData = Globals.Instance.CardManager.GetCardData(cardInfo.id);
                if (cardData != null)
                {
                    // The leader is skipped here for display because it was drawn above, but its
                    // stats still go into the power sum below.
                    if (pair.Key != leaderSlot)
                    {
                        GameObject head = Globals.Instance.IconManager.GetHeadIcon(cardData.m_CardIcon, cardData.m_StarLevel, cardInfo.diamondLevel);
                        if (head != null)
                        {
                            head.name = "HeadIcon";
                            head.transform.parent = m_Slots[i].transform;
                            head.transform.localPosition = new Vector3(0, 0, 0);
                            UISprite sprite = head.GetComponent<UISprite>();
                            if (sprite != null)
                            {
                                sprite.MakePixelPerfect();
                            }                            

                            MainPageSlot mainslot = m_Slots[i].GetComponent<MainPageSlot>();
                            mainslot.m_InstID = cardInfo.instId;
                        }
                        
                        totalLeaderShip += cardData.m_LeaderShip;

                        bool bMaxZhuan = false;
                        if (cardData.m_ZhuanVal == (cardData.m_MaxStarLevel - 2))
                        {
                            bMaxZhuan = true;
                        }

                        ShowTransformLevel(i, cardData.m_ZhuanVal, bMaxZhuan, cardInfo.level);

                        ++i;
                    }

                    int wu = cardData.m_Wu;
                    int ti = cardData.m_Ti;
                    int intl = cardData.m_Int;
                    
                    // Indices 0 to 5 hold diamond bonuses and 6 to 8 equipment bonuses, as the
                    // locals below name them.
                    int[] allEffect = EquipHelper.GetCardDiamondAndEquipAllEffect(cardInfo.instId);
                    
                    int diamondAtk = allEffect[0];
                    int diamondHp = allEffect[1];
                    
                    int diamondHit = allEffect[2];
                    int diamondCri = allEffect[3];
                    int diamondDod = allEffect[4];
                    int diamondTen = allEffect[5];
                    
                    int equipAtk = allEffect[6];
                    int equipHp = allEffect[7];
                    int equipResAll = allEffect[8];

                    // Building buffs are added directly to the attack and life multipliers and
                    // enter the rate formulas scaled by 0.001.
                    float at_fac = BeachHeadBuildUI.GetBaseBuffValue(BeachHeadBuildUI.BuildType.BT_Ordnance);
                    float hp_fac = BeachHeadBuildUI.GetBaseBuffValue(BeachHeadBuildUI.BuildType.BT_Barrack);
                    float cri_fac = BeachHeadBuildUI.GetBaseBuffValue(BeachHeadBuildUI.BuildType.BT_Council);
                    float ten_hit_fac = BeachHeadBuildUI.GetBaseBuffValue(BeachHeadBuildUI.BuildType.BT_Training);
                    
                    // Example: BaseAttack 100, level 10, AttackFactor 5 and diamondAtk 0 give
                    // baseAtk 150. With wu 50 and LeaderShip 20, f = 10*50*20*0.00001 = 0.1,
                    // computed as an int product before the float multiply. With adt and at_fac at
                    // 0, atk_value = 150 * 1.1 = 165.
                    int baseAtk = cardData.m_BaseAttack + cardInfo.level * cardData.m_AttackFactor + diamondAtk;
                    float f = cardInfo.level * wu * cardData.m_LeaderShip * 0.00001f;
                    float adt = pvpData.m_upAttack;
                    float atk_value = baseAtk * (1 + f + adt + at_fac);
                    
                    // This is level * ti * LeaderShip * 3e-6; for example 10 * 40 * 20 = 8000
                    // gives 0.024. The same factor is added to both hit and dodge, and each
                    // diamond or building point adds 0.001.
                    float wisdom_factor = cardInfo.level * ti * cardData.m_LeaderShip * 0.003f * 0.001f;
                    float hit_rate = cardData.m_Hit + wisdom_factor + diamondDod * 0.001f +  ten_hit_fac * 0.001f;
                    float dod_rate = cardData.m_Dod + wisdom_factor + diamondTen * 0.001f +  ten_hit_fac * 0.001f;
                    
                    // Same shape as above, using intl, and feeding the crit and tenacity rates.
                    float wisdom_factor1 = cardInfo.level * intl * cardData.m_LeaderShip * 0.003f * 0.001f;
                    float cri_rate = cardData.m_Cri + wisdom_factor1 + diamondHit * 0.001f + cri_fac * 0.001f;
                    float ten_rate = cardData.m_Ten + wisdom_factor1 + diamondCri * 0.001f + cri_fac * 0.001f;
                    
                    // Life mirrors attack, using LifeFactor, ti, the PVP m_upLife bonus and the
                    // barrack buff.
                    int baseHp = cardData.m_BaseLife + cardInfo.level * cardData.m_LifeFactor + diamondHp;
                    float life_factor = cardInfo.level * ti * cardData.m_LeaderShip * 0.00001f;
                    float life_value = baseHp * (1 + life_factor + pvpData.m_upLife + hp_fac);

                    // Attack gains 0.5% per point of wu and intl and is scaled by 1 + hit + crit.
                    // A third of life gains 0.5% per ti point and 0.25% per wu and intl point, and
                    // is scaled by 1 + dodge + tenacity. The double literals make the sum a
                    // double, which the int cast truncates. For example, atk 165 with wu 50 and
                    // intl 30 weights to 165 * 1.4 = 231 before the rate factor.
                    totalPower += (int)(atk_value * (1f + 0.005f * wu + 0.005f * intl) * (1f + hit_rate + cri_rate)
                        + life_value / 3f * (1d + 0.005 * ti + 0.0025 * wu + 0.0025 * intl) * (1f + dod_rate + ten_rate));
                }
            }
            // The loop stops once i reaches 5, that is, after m_Slots[4] is filled. Later
            // dictionary entries add neither icons nor power.
            if (i > 4)
            {
                break;
            }
        }

        // The shown power is a fifth of the sum, truncated: 12345 becomes 2469.
        m_Power.text = ((int)(totalPower * 0.2f)).ToString();

        // The quest marker is handled only on the normal main page, not in guide mode.
        if (!bNewGuide && m_MainPageType == MainPageType.MPT_MainPage)
        {
            // The marker of the previous FillData is removed first, so refreshes do not stack them.
            Transform oldMark = QuestBtn.transform.Find("QuestMark");
            if (oldMark)
            {
                GameObject.DestroyImmediate(oldMark.gameObject);
            }
            if (questPro.HasQuestFinish())
            {
                UISprite sprite = NGUITools.AddSprite(QuestBtn.gameObject, m_ItemAtlas, m_ItemAtlas.spriteList[1].name);
                if (sprite)
                {
                    sprite.name = "QuestMark";
                    sprite.MakePixelPerfect();
                    sprite.transform.localPosition = new Vector3(60, 0, -2);
                }
            }
        }

        // Player levels start at 1 while the table is indexed from 0, so level 12 reads entry 11.
        // The text then reads like "45/60".
        LevelData levelData = Globals.Instance.LevelManager.GetLevelData(mainPro.m_level - 1);
        int maxLeaderShip = levelData.leaderShip;
        m_Leadership.text = totalLeaderShip + "/" + maxLeaderShip;

        // Starting by name is what lets StopCoroutine(string) find and stop the previous blink
        // loop. Otherwise each FillData would add another loop writing the same alphas.
        StopCoroutine("DoTransformAndLevelTwinkle");
        StartCoroutine("DoTransformAndLevelTwinkle");
        // The 0.4 s delay lets the destroyed icons and markers go away before unused assets are
        // released.
        StartCoroutine(UnLoadUnUsedAsset());
    }

    IEnumerator UnLoadUnUsedAsset()
    {
        yield return new WaitForSeconds(0.4f);
        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// Waits 2 s, then alternates forever between two phases, with alpha changing by Time.deltaTime
    /// each frame so each ramp takes about a second. The first pass of phase one fades every
    /// transform sprite from 1 to 0; later passes rise from 0 to 1 and fall back. After a 0.5 s
    /// pause, phase two raises the level sprites and labels from 0 to 1 and lowers them back to 0.
    /// bFlag at each break sets the direction the next phase starts with.
    /// </summary>
    private IEnumerator DoTransformAndLevelTwinkle()
    {
        yield return new WaitForSeconds(2.0f);

        float alpha = 1.0f;
        bool bFlag = true;
        while (true)
        {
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

                for (int i = 0; i < TransformSlots.Length; ++i)
                {
                    int count = TransformSlots[i].transform.GetChildCount();
                    for (int j = 0; j < count; ++j)
                    {
                        UISprite sp = TransformSlots[i].transform.GetChild(j).GetComponent<UISprite>();
                        if (sp)
                        {
                            sp.alpha = alpha;
                        }
                    }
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
                        // Leaving with bFlag true makes the level phase begin by rising from 0.
                        bFlag = true;
                        break;
                    }
                }

                yield return 0;            
            }

            yield return new WaitForSeconds(0.5f);

            while (true)
            {
                if (bFlag)
                {
                    alpha += Time.deltaTime;
                }
                else
                {
                    alpha -= Time.deltaTime;
                }

                for (int i = 0; i < LevelSlots.Length; ++i)
                {
                    float tempAlpha = alpha;
                    // A position without a transform marker keeps its level fully visible, so only
                    // marked positions blink.
                    if (TransformSlots[i].transform.childCount == 0)
                    {
                        tempAlpha = 1.0f;
                    }

                    UISprite sp = LevelSlots[i].transform.Find("SpriteLevel").GetComponent<UISprite>();
                    if (sp)
                    {
                        sp.alpha = tempAlpha;
                    }

                    UILabel lvlLabe = LevelSlots[i].transform.Find("Level").GetComponent<UILabel>();
                    if (lvlLabe)
                    {
                        lvlLabe.alpha = tempAlpha;
                    }

                }

                if (!bFlag)
                {
                    if (alpha <= 0.0f)
                    {
                        // Leaving with bFlag false makes the next transform phase begin by rising
                        // from 0.
                        bFlag = false;
                        break;
                    }
                }
                else
                {
                    if (alpha >= 1.0f)
                    {
                        bFlag = false;
                    }
                }

                yield return 0;
            }

            yield return 0;
        }
    }

    /// <summary>
    /// When transform sprites exist, the level starts at alpha 0.001, matching the blink loop's
    /// hidden phase; otherwise it is fully opaque.
    /// </summary>
    private void ShowLevel(int slot,int level)
    {
        int count = TransformSlots[slot].transform.childCount;

        Transform lvlt = LevelSlots[slot].transform.Find("Level");
        if (lvlt)
        {
            lvlt.gameObject.active = true;

            UILabel lvlLabe = lvlt.GetComponent<UILabel>();
            if (lvlLabe)
            {
                lvlLabe.text = level.ToString();
                if (count > 0)
                {
                    lvlLabe.alpha = 0.001f;
                }
                else
                {
                    lvlLabe.alpha = 1.0f;
                }
            }
        }

        Transform spLevel = LevelSlots[slot].transform.Find("SpriteLevel");
        if (spLevel)
        {
            spLevel.gameObject.active = true;

            UISprite lvlSprite = spLevel.GetComponent<UISprite>();
            if (lvlSprite)
            {
                if (count > 0)
                {
                    lvlSprite.alpha = 0.001f;
                }
                else
                {
                    lvlSprite.alpha = 1.0f;
                }
            }
        }
    }
    
    private void ClearTransformSlot(int slot)
    {
        int count = TransformSlots[slot].transform.GetChildCount();
        for (int j = 0; j < count; ++j)
        {
            Transform tt = TransformSlots[slot].transform.GetChild(j);
            GameObject.Destroy(tt.gameObject);
        }
    }

    /// <summary>
    /// The short wait lets the deferred Destroy calls from ClearTransformSlot take effect, so the
    /// childCount in ShowLevel counts only the sprites added here.
    /// </summary>
    private IEnumerator DoShowTransformLevel(int slot,int zhuanVal,bool bMaxTransform,int cardLevel)
    {
        yield return new WaitForSeconds(0.1f);

        if (zhuanVal == 0)
        {
            ShowLevel(slot, cardLevel);
            yield break;
        }

        // Sprite index by ZhuanVal: 1→7, 2→12, 3→11, 4→9, 5→8, and the maximum always uses 8. Any
        // other value leaves index 0.
        int index = 0;
        if (bMaxTransform)
        {
            index = 8;
        }
        else
        {
            switch (zhuanVal)
            {
                case 1:
                    {
                        index = 7;
                    }
                    break;
                case 2:
                    {
                        index = 12;
                    }
                    break;
                case 3:
                    {
                        index = 11;
                    }
                    break;
                case 4:
                    {
                        index = 9;
                    }
                    break;
                case 5:
                    {
                        index = 8;
                    }
                    break;
            }
        }

        if (bMaxTransform)
        {
            UISprite sp = NGUITools.AddSprite(TransformSlots[slot], m_Atlas, m_Atlas.spriteList[index].name);
            if (sp)
            {
                sp.name = "max";
                sp.MakePixelPerfect();
                sp.transform.localPosition = new Vector3(0, 0, 0);
            }
        }
        else
        {
            // A non-maximum marker is two sprites: spriteList[10] at x = -10 and the value sprite
            // at x = +10.
            UISprite sp = NGUITools.AddSprite(TransformSlots[slot], m_Atlas, m_Atlas.spriteList[10].name);
            if (sp)
            {
                sp.name = "add";
                sp.MakePixelPerfect();
                sp.transform.localPosition = new Vector3(-10, 0, 0);
            }

            sp = NGUITools.AddSprite(TransformSlots[slot], m_Atlas, m_Atlas.spriteList[index].name);
            if (sp)
            {
                sp.name = "number";
                sp.MakePixelPerfect();
                sp.transform.localPosition = new Vector3(10, 0, 0);
            }
        }
      
        ShowLevel(slot, cardLevel);
    }

    /// <summary>
    /// Clearing happens now and drawing in a per-slot coroutine, so FillData continues without
    /// waiting.
    /// </summary>
    private void ShowTransformLevel(int slot,int zhuanVal,bool bMaxTransform,int cardLevel)
    {        
        ClearTransformSlot(slot);

        StartCoroutine(DoShowTransformLevel(slot,zhuanVal,bMaxTransform,cardLevel));
    }

    private void AttachComponent(bool bNewGuide)
    {
        // Each position gets one MainPageSlot with its index. m_InstID starts at 0, and FillData
        // sets it for positions that get a card.
        for (int i = 0; i < 5; ++i)
        {
            MainPageSlot mainPageSlot = m_Slots[i].GetComponent<MainPageSlot>();
            if (!mainPageSlot)
            {
                mainPageSlot = m_Slots[i].AddComponent<MainPageSlot>();
                mainPageSlot.slot = i;
                mainPageSlot.m_InstID = 0;
            }

            if (!bNewGuide)
            {
                BoxCollider boxColider = m_Slots[i].GetComponent<BoxCollider>();
                if (!boxColider)
                {
                    boxColider = m_Slots[i].AddComponent<BoxCollider>();
                    boxColider.size = new Vector3(100f, 100f, 0f);
                }
            }
        }

        // In guide mode only m_Slots[1] gains a collider if it has none. Colliders added by
        // earlier normal refreshes remain.
        if (bNewGuide)
        {
            BoxCollider boxColider = m_Slots[1].GetComponent<BoxCollider>();
            if (!boxColider)
            {
                boxColider = m_Slots[1].AddComponent<BoxCollider>();
                boxColider.size = new Vector3(100f, 100f, 0f);
            }
        }
    }

    //显示角色编辑界面
    public void OnHeroBtnClick()
    {
        Globals.Instance.GUIListener.OnCardBagUIShow(CardBagUI.BagType.BT_Jiangxin);
    }

    public void OnLevelupBtnClick()
    {
        Globals.Instance.GUIListener.isFromLevelup2Transfrom = false;    
        Globals.Instance.GUIListener.OnCardLevelupUIShow();
    }

    public void OnTransBtnClick()
    {
        Globals.Instance.GUIListener.OnCardZhuanUIShow();
    }

    public void OnIconCollectionBtnClick()
    {
        Globals.Instance.GUIListener.OnAllCardHeadUIShow();
    }

    //显示任务界面
    public void OnQuestBtnClick()
    {
        Globals.Instance.GUIListener.OnQuestUIShow();
    }

    //签到界面
    public void OnActivationBtnClick()
    {
        // The request is sent only when no other UI is active.
        if (Globals.Instance.GUIListener.activeUI == null)
        {
            NetSender.Instance.SendNormalActGetCmd();
        }
    }

    public void OnBeachHeadBtnClick()
    {
        Globals.Instance.GUIListener.funcBtnUI.OnBeachHeadBtnClick();
    }

    //战场界面
    public void OnBattleBtnClick()
    {
        Globals.Instance.GUIListener.OnBattleUIShow(true,false,0);        
    }

    //显示pvp界面
    public void OnPVPBtnClick()
    {
        Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mainPro = player.m_property.m_mainPro;
        OthersData othersData = Globals.Instance.OtherDataManager.GetOtherData(18);
        // The level threshold comes from OtherDataManager entry 18. Players below it see a tip
        // instead of the PVP page.
        if (mainPro.m_level < othersData.m_Value)
        {
            Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.PvPEnterLevelLimit);
            return;
        }

        Globals.Instance.GUIListener.OnPvpUIShow();
    }    

    public override void OnClose()
    {
        StartCoroutine(DoOnClose());
    }

    private IEnumerator DoOnClose()
    { 
        // This reverses the slide-in: Wnd0 and Wnd2 leave toward +620 and Wnd1 toward -620. The
        // 0.4 s wait outlasts the 0.3 s tween before the close callback gets true.
        if (m_MainPageType == MainPageType.MPT_MainPage)
        {
            if (!m_bNewGuide)
            {
                iTween.MoveTo(MainPage_Wnd0, iTween.Hash("x", 620, "time", 0.3f, "easetype", iTween.EaseType.easeOutExpo));
                iTween.MoveTo(MainPage_Wnd1, iTween.Hash("x", -620, "time", 0.3f, "easetype", iTween.EaseType.easeOutExpo));
                iTween.MoveTo(MainPage_Wnd2, iTween.Hash("x", 620, "time", 0.3f, "easetype", iTween.EaseType.easeOutExpo));
            }
        }
        
        yield return new WaitForSeconds(0.4f);

        if (m_OnCommonUIClose != null)
        {
            m_OnCommonUIClose(true);
        }
    }

    public void OnDestroy()
    {
        Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
        player.Unregister(this);
    }

    private void OnCallDataAnalysis()
    {
        // Called only on the first show, and records these six analysis types each time.
        Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.BuyEnergy);
        Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.BattleRevive);
        Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.BuyPVPCoin);
        Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.RefreshPVPList_Allwin);
        Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.RefreshPVPList_NoneAllwin);
        Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.ReadHelp);
    }   

    public void onEquipBtnClick()
    {
        Globals.Instance.GUIListener.OnSelectCardLevelupUIShow(-1,-1,SelectCardLevelupUI.SelectCardFromType.CardEquip,false);
    }

    public void XXX()
    {
    }
}

public class HandleInputMsg : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnMouseOrTouchDown()
    {
    }

    void OnMouseOrTouchUp()
    {
    }
}

[System.Serializable]
public class ReceiverItem
{
    public GameObject receiver;
    public float delay;
    public string action = "OnSignal";

    /// <summary>
    /// Waits delay seconds, then sends the action name to receiver. Unity's object bool check skips
    /// a receiver that is unassigned or destroyed.
    /// </summary>
    public IEnumerator SendWithDelay(MonoBehaviour sender)
    {
        yield return new WaitForSeconds(delay);
        
        if (receiver)
        {
            receiver.SendMessage(action);
        }
    }
}

[System.Serializable]
public class SignalSender
{
    public ReceiverItem[] receivers;

    public void SendSignals(MonoBehaviour sender)
    {
        for (int i = 0; i < receivers.Length; ++i)
        {
            // Each receiver runs as its own coroutine on sender, so all delays count from the same
            // moment rather than in sequence. The coroutines are tied to sender's lifetime.
            sender.StartCoroutine(receivers[i].SendWithDelay(sender));
        }
    }
}


public class TriggerOnMouseOrTouchInput : MonoBehaviour
{
    public SignalSender MouseOrTouchDownSignals;
    public SignalSender MouseOrTouchUpSignals;
    
    private bool state = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Only the first touch is checked: Began sends the down message and Ended the up message,
        // while other phases send nothing. SendMessage reaches each component on this GameObject
        // that has the method, such as HandleInputMsg's handlers.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                this.SendMessage("OnMouseOrTouchDown");
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                this.SendMessage("OnMouseOrTouchUp");
            }
        }
    }
}
