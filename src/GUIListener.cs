/*
 * Creates, shows and removes every screen and overlay of the game UI. Each is built from a prefab
 * loaded from Resources, parented under the scene object named "Anchor", and placed at a fixed
 * local position whose z value differs by kind. Main screens are tracked through GlobalObj. Their
 * Show methods start coroutines that first run GlobalObjClose on the current screen, which waits
 * for its close callback and then destroys it, before building, initialising and storing the new
 * one. Overlays such as tips, reconnect, guide and card views are created beside the current
 * screen without touching GlobalObj. After a battle, DoBattleBalance chains the result, balance
 * and optional add-concern panels, then leads back to the stage list or to an activity request.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using CardDrawActivitiesProto = myth.CardDrawActivitiesProto;
using CardDrawedProto = myth.CardDrawedProto;
using NormalActivitiesProto = myth.NormalActivitiesProto;
using NormalActivityItemsProto = myth.NormalActivityItemsProto;
using BriefPlayersProto = myth.BriefPlayersProto;

public class GUIListener : MonoBehaviour
{
    /// <summary>
    /// The screen currently treated as the main one; each coroutine Show method closes it before
    /// building its own panel and then stores that panel here. It may be a destroyed object, which
    /// Unity's overloaded null check reports as null, so the `GlobalObj != null` tests skip closing
    /// it.
    /// </summary>
    public CommonUI          GlobalObj;
    /// <summary>
    /// Set in the inspector; OnReconnectUIShow asks it to hide its loading panel.
    /// </summary>
    public LoginUI           loginUI;
    [HideInInspector]
    public FuncBtn           funcBtnUI;
    public GameObject        MainBackground;
    [HideInInspector]
    public UIMainInfo        mainInfoUI;
    [HideInInspector]
    public UIMainPage        mainPageUI;
    [HideInInspector]
    public BattleUI          battleUI;
    [HideInInspector]
    public AllCardHeadUI     allCardHeadUI;
    [HideInInspector]
    public BattleSceneUI     battleSceneUI;
    [HideInInspector]
    public CardBagUI         cardBagUI;
    [HideInInspector]
    public SingleCardUI      singleCardUI;
    [HideInInspector]
    public BattleResultUI    battleResultUI;
    [HideInInspector]
    public BattleBalanceUI   battleBalanceUI;
    [HideInInspector]
    public SocialUI          friendUI;
    [HideInInspector]
    public SocialMessageUI   socialMsgUI;
    [HideInInspector]
    public CardLevelupUI     cardLvlup;
    [HideInInspector]
    public SelectCardLevelupUI selectCardLvlup;
    [HideInInspector]
    public SelectSacrificeUI selectSacrificeUI;
    [HideInInspector]
    public CardZhuanUI       cardZhuanUI;
    [HideInInspector]
    public ActiveUI          activeUI;
    [HideInInspector]
    public QuestUI           questUI;
    [HideInInspector]
    public ItemUI            itemUI;
    [HideInInspector]
    public ShopUI            shopUI;
    [HideInInspector]
    public DrawCardUI        drawCardUI;
    [HideInInspector]
    public AddConcernUI      addConcernUI;
    [HideInInspector]
    public DrawCardScene     drawCardScene;
    [HideInInspector]
    public SelectRoleUI      selectRoleUI;
    [HideInInspector]
    public IntroduceUI       introduceUI;
    [HideInInspector]
    public LevelupUI         levelupUI;
    [HideInInspector]
    public TipsUI            tipsUI;
    [HideInInspector]
    public TipSpeedUp        tipSpeedupUI;
    [HideInInspector]
    public ReconnectUI       reconnectUI;
    [HideInInspector]
    public MailUI            mailUI;
    [HideInInspector]
    public HelpUI            helpUI;
    [HideInInspector]
    public PVPUI             pvpUI;
    [HideInInspector]
    public NewGuideUI        newGuideUI;
    [HideInInspector]
    public BeachHeadMainUI   beachHeadMainUI;
    [HideInInspector]
    public BeachHeadBuildUI  beachHeadBuildUI;
    [HideInInspector]
    public BeachHeadSelectCard beachHeadSelectCard;
    [HideInInspector]
    public BeachHeadMineUI   beachHeadMineUI;
    [HideInInspector]
    public BeachHeadOccupyUI beachHeadOccupyUI;
    [HideInInspector]
    public BeachHeadConquersUI beachHeadConquersUI;
    [HideInInspector]
    public AccumulateLoginUI accumulateLoginUI;
    [HideInInspector]
    public BulletinUI        bulletinUI;
    [HideInInspector]
    public FriendDetailUI    friendDetailUI;
    [HideInInspector]
    public SettingsUI        settingsUI;
    [HideInInspector]
    public RankUI            rankUI;
    [HideInInspector]
    public MainRankUI        mainrankUI;
    [HideInInspector]
    public TalkUI            talkUI;
    [HideInInspector]
    public GoldenHandUI      goldenHandUI;
    [HideInInspector]
    public bool              inNewGuide;

    /// <summary>
    /// Only cleared in this class, by the branches that reuse an already open screen, 0.5 s after
    /// the request.
    /// </summary>
    public bool BtnFuncLocked = false;//是否锁定了主界面按钮，用于切换界面时防止连续点按造成的BUG
    public bool isFromLevelup2Transfrom;

    /// <summary>
    /// Recorded by OnBattleResultUIShow when it creates the result panel, and later handed to the
    /// balance panel by DoBattleBalance.
    /// </summary>
    private bool isBattleWin;
    private void Start()
    {
    }

    private void Update()
    {
    }

    //小怪战斗结束后创建战斗结算界面
    public void EnterBattleBalance(myth.RewardProto info,BriefPlayersInfo helper,int level,int exp,int energy,int reviveCost)
    {
        // Runs the post-battle sequence as a coroutine, so each panel can wait for the player
        // before the next one appears.
        StartCoroutine(DoBattleBalance(info,helper,level,exp,energy,reviveCost));
    }

    /// <summary>
    /// Each panel reports its visibility through a delegate that writes the local bShow; the loops
    /// below yield one frame at a time until a panel reports false. Panels therefore appear
    /// strictly one after another: result, balance, optional add-concern, then the way back out of
    /// the stage.
    /// </summary>
    private IEnumerator DoBattleBalance(myth.RewardProto info,BriefPlayersInfo helper,
                                        int level,int exp,int energy,int reviveCost)
    {
        // The result panel appears 0.2 s after the sequence starts.
        yield return new WaitForSeconds(0.2f);
        // Passes bWin as true. If a result panel already exists, OnBattleResultUIShow does
        // nothing, so isBattleWin keeps its earlier value.
        OnBattleResultUIShow(true,reviveCost);

        bool bShow = true;
        // The panel calls this with false when it closes, which ends the wait loop below.
        battleResultUI.m_BattleResultShow = (show =>
        {
            bShow = show;
        });
        while (bShow)
        {
            yield return 0;
        }
        // The result panel is removed before the balance panel is built; UnloadUnusedAssets then
        // releases assets that nothing references any more.
        Destroy(battleResultUI.gameObject);
        Resources.UnloadUnusedAssets();

        // bShow is reused for the next wait, so it must be reset to true before the balance panel
        // can hold the coroutine.
        bShow = true;
        // OnBattleBalanceUIShow builds the panel synchronously, so battleBalanceUI is set when
        // InitData runs.
        OnBattleBalanceUIShow();
        if(battleBalanceUI != null)
        {
            battleBalanceUI.InitData(info,level,exp,energy,isBattleWin);
        }
        battleBalanceUI.m_BattleBalanceShow = (show =>
        {
            bShow = show;
        });
        while (bShow)
        {
            yield return 0;
        }
        // During auto battle the balance panel is left in place and the main-page music is not
        // started. EnterMainUI still runs in both cases.
        if(!Globals.Instance.AutoBattleManager.isEnableAutoBattle())
        {
            Destroy(battleBalanceUI.gameObject,0.01f);
        }
        // Brings back the function bar and main info bar and schedules the battle scene UI for
        // destruction.
        EnterMainUI();
        if(!Globals.Instance.AutoBattleManager.isEnableAutoBattle())
        {
            Globals.Instance.SoundManager.NotifySoundSwitch(SoundManager.SoundType.MainPageSound);
        }

        // The helper is offered as a new concern only when one was given, auto battle is off, and
        // the main player does not already list the helper's id as a friend.
        if (helper!=null && !Globals.Instance.AutoBattleManager.isEnableAutoBattle()) {    //自动战斗中不显示。
            Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
            PlayerPropertyFriend pf = mainPlayer.m_property.m_FriendPro;
            if(!pf.IsFriend(helper.id))
            {
                bShow = true;
                // OnAddConcernUIShow starts a coroutine that may first wait for the current screen
                // to close, so the callback is assigned once addConcernUI exists.
                OnAddConcernUIShow(helper);
                // Yields frame by frame until the coroutine started above has created
                // addConcernUI.
                while (addConcernUI == null)
                {
                    yield return 0;
                }
                // Written once the panel exists; bShow stays true until the panel reports that it
                // was hidden.
                addConcernUI.m_OnAddConcernUIShow = (show =>
                {
                    bShow = show;
                });
                while (bShow)
                {
                    yield return 0;
                }
                Destroy(addConcernUI.gameObject);
            }
        }

        // Stage type and id are read from the battle scene UI; the comment on the next line lists
        // the type values.
        int stageType = battleSceneUI.m_iLeaveStageType;
        int stageID = battleSceneUI.m_StageID;
        // Types 0 and 1 go back to the stage list at the stage just left, type 2 asks the server
        // for the activity items, and any other value ends the sequence here.
        if (stageType == 0 || stageType == 1)//0:普通模式,1困难模式,2活动
        {
            // bInit is false, so DoOnBattleUIShow skips its own list setup and
            // BackToBattleUIFromStage does it instead.
            OnBattleUIShow(false);
           
            // DoOnBattleUIShow may first wait for the current screen to close, so battleUI can
            // stay null for some frames.
            while(battleUI == null)
            {
                yield return 0;
            }
            battleUI.BackToBattleUIFromStage(stageID, stageType);
        }
        else if(stageType == 2)
        {
            NetSender.Instance.SendNormalActGetItemCmd(stageID, false);
        }
    }
    
    //每次点击头像选择界面返回后回到主界面
    public void EnterMainUI(bool bLogin = false)
    {
        // Creates the function bar on the first call and re-activates it later. Main info gets the
        // same treatment.
        if (funcBtnUI == null)
        {
            OnFuncBtnUIShow();
        }
        else
        {
            funcBtnUI.gameObject.active = true;
            funcBtnUI.gameObject.SetActiveRecursively(true);
        }
        if (mainInfoUI == null)
        {
            OnMainInfoUIShow();
        }
        else
        {
            SetEnableMainInfoUI(true);
        }
        // On the login path the battle scene UI is kept; otherwise it is destroyed 0.05 s later,
        // as is any result panel.
        if (!bLogin && battleSceneUI != null)
        {
            Destroy(battleSceneUI.gameObject, 0.05f);
        }
        if (battleResultUI != null)
        {
            Destroy(battleResultUI.gameObject, 0.05f);
        }
        // Music switches to the main-page track unless auto battle is running.
        if(!Globals.Instance.AutoBattleManager.isEnableAutoBattle())
        {
            Globals.Instance.SoundManager.NotifySoundSwitch(SoundManager.SoundType.MainPageSound);
        }
    }

    //进入战斗关卡的按钮显示
    public void EnterBattleScene()
    {
        // Destroys the current screen at once, without its close animation, then hides both bars
        // and the background. Hidden bars keep their objects, so SetEnable…(true) can bring them
        // back.
        if (GlobalObj != null)
        {
            Destroy(GlobalObj.gameObject);
        }
        SetEnableFuncBtnUI(false);
        SetEnableMainInfoUI(false);

        // The background is looked up by name on each call; if nothing has that name, it is left
        // as it is.
        GameObject mainBg = GameObject.Find("MainBackground");
        if (mainBg)
        {
            mainBg.active = false;
        }
    }

    /// <summary>
    /// Same as EnterBattleScene except that the function bar stays visible.
    /// </summary>
    public void CloseMainInfoUI()
    {
        if (GlobalObj != null)
        {
            Destroy(GlobalObj.gameObject);
        }
        SetEnableMainInfoUI(false);
        GameObject mainBg = GameObject.Find("MainBackground");
        if(mainBg)
        {
            mainBg.active = false;
        }
    }

    //离开战斗关卡的按钮显示
    public void LeaveBattleScene()
    {
        // Removes the battle scene UI, if any, at the end of the frame.
        if (battleSceneUI != null)
        {
            Destroy(battleSceneUI.gameObject);
        }
    }

    //点击按钮的显示
    public void OnFuncBtnUIShow()
    {
        // Builds the function bar once and reuses it later. SetEnableFuncBtnUI(true) activates it
        // and runs Init, and the last line runs Init again.
        if (funcBtnUI == null)
        {
            GameObject go = Instantiate(Resources.Load("GUI/Panel-FuncBtn")) as GameObject;
            go.name                   = "Panel-FuncBtn";
            // "Anchor" must exist in the scene; every panel in this class is parented to it.
            go.transform.parent       = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 37, 35);
            funcBtnUI = go.GetComponent<FuncBtn>();
        }
        if (funcBtnUI != null)
        {
            SetEnableFuncBtnUI(true);
        }
        funcBtnUI.Init();
    }
    //开启或关闭下方功能条
    public void SetEnableFuncBtnUI(bool flag)
    {
        // Does nothing before the bar exists. Turning it on also re-runs Init, so it shows current
        // data.
        if (funcBtnUI != null)
        {
            funcBtnUI.gameObject.SetActiveRecursively(flag);
            if(flag)
            {
                funcBtnUI.Init();
            }
        }
    }

    //左上角玩家头像上方的数值显示
    public void OnMainInfoUIShow()
    {
        // Builds the main info bar once; OnShow runs on every call, so the bar is refreshed even
        // when it already existed.
        if (mainInfoUI == null)
        {
            GameObject go = Instantiate(Resources.Load("GUI/Panel-Maininfo")) as GameObject;
            go.name = "Panel-Maininfo";
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 0, 30);
            mainInfoUI = go.GetComponent<UIMainInfo>();
        }
        mainInfoUI.OnShow();
    }
    //开启或关闭顶部功能条
    public void SetEnableMainInfoUI(bool flag)
    {
        // Does nothing before the bar exists; turning it on also calls OnShow.
        if (mainInfoUI != null)
        {
            mainInfoUI.gameObject.SetActiveRecursively(flag);
            if (flag)
            {
                mainInfoUI.OnShow();
            }
        }
    }

    //战斗界面的显示
    public void OnBattleSceneUIShow(bool flag = true)
    {
        // true creates the battle scene UI once, clearing playing effect sounds first; false
        // destroys it after 0.05 s. GlobalObj is not involved in either case.
        if (flag)
        {
            if (battleSceneUI == null)
            {
                Globals.Instance.SoundManager.ClearEffectAudio();
                GameObject go = Instantiate(Resources.Load("GUI/BattleSceneUI")) as GameObject;
                go.transform.parent = GameObject.Find("Anchor").transform;
                go.transform.localPosition = new Vector3(0, 0, 20);
                battleSceneUI = go.GetComponent<BattleSceneUI>();
            }
        }
        else
        {
            if (battleSceneUI != null)
            {
                Destroy(battleSceneUI.gameObject, 0.05f);
            }
        }
        
    }

    /// <summary>
    /// bFirst is true here; both entry points share DoOnMainPageShow.
    /// </summary>
    public void OnFirstMainPageShow(UIMainPage.MainPageType type, bool bNewGuide)
    {
        StartCoroutine(DoOnMainPageShow(type, true, bNewGuide));
    }

    public void OnMainPageShow(UIMainPage.MainPageType type, bool bNewGuide = false)
    {
        StartCoroutine(DoOnMainPageShow(type, false, bNewGuide));
    }

    /// <summary>
    /// An existing main page is removed with DestroyImmediate, so the null check below always
    /// passes and a fresh page is built on every call. If that page was GlobalObj, GlobalObj now
    /// reads null and no close step runs.
    /// </summary>
    IEnumerator DoOnMainPageShow(UIMainPage.MainPageType type, bool bFirst, bool bNewGuide)
    {
        if(mainPageUI != null)
        {
            DoObjClose(mainPageUI);
        }

        // Unlike most screens, the new page is instantiated before the previous screen's close
        // finishes, so both exist while the old one animates out.
        if (mainPageUI == null)
        {
            GameObject go = Instantiate(Resources.Load("GUI/UI-MainPage")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 45, 31);
            mainPageUI = go.GetComponent<UIMainPage>();
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GlobalObj = mainPageUI;
        }

        // Runs on every call, with the first-time and new-guide flags passed through.
        mainPageUI.OnShow(type,bFirst,bNewGuide);
    }

    //战斗界面的显示
    public void OnBattleUIShow(bool bInit, bool bNewGuide = false,int type = 0)
    {
        // bInit asks for the stage list to be set up; type then picks which part is shown.
        StartCoroutine(DoOnBattleUIShow(bInit, bNewGuide, type));
    }

    /// <summary>
    /// An existing battle panel is destroyed immediately, so the panel is rebuilt from the prefab
    /// after the current screen has closed.
    /// </summary>
    IEnumerator DoOnBattleUIShow(bool bInit, bool bNewGuide, int type)
    {
        if(battleUI != null)
        {
            DoObjClose(battleUI);
        }

        if(battleUI == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }

            GameObject go = Instantiate(Resources.Load("GUI/Panel-Battle")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            battleUI = go.GetComponent<BattleUI>();
            // With bInit, type 0 runs InitFubenList and type 1 runs OnBossBtnClick; any other
            // type, or bInit false, leaves the caller to set the panel up.
            if (bInit)
            {
                if (type == 0)
                {
                    battleUI.InitFubenList(bNewGuide);
                }
                else if(type == 1)
                {
                    battleUI.OnBossBtnClick();
                }
            }

            GlobalObj = battleUI;
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            BtnFuncLocked = false;
        }
    }

    public void OnBattleUIShowFromActive(int act,int index)
    {
        // Does nothing if the battle panel is already open.
        StartCoroutine(DoOnBattleUIShowFromActive(act, index));
    }
    IEnumerator DoOnBattleUIShowFromActive(int act, int index)
    {
        //destroy other UI and show friend card list here,only for this two fuben.
        if (battleUI == null)
        {
            // The current screen closes first; the new battle panel then opens straight on the
            // friend-selection list for the given act and index.
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/Panel-Battle")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            battleUI = go.GetComponent<BattleUI>();
            battleUI.OnSelectFriendShowFromActive(act, index);
            GlobalObj = battleUI;
        }
    }

    public void OnAllCardHeadUIShow()
    {
        // Does nothing if the card head panel already exists.
        StartCoroutine(DoOnAllCardHeadUIShow());
    }

    IEnumerator DoOnAllCardHeadUIShow()
    {
        if (allCardHeadUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/AllCardHeadUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            allCardHeadUI = go.GetComponent<AllCardHeadUI>();
            allCardHeadUI.Init();
            GlobalObj = allCardHeadUI;
        }
    }

    public void OnCardBagUIShow(CardBagUI.BagType type, bool bNewGuide = false)
    {
        // Builds the card bag only if none exists; an open bag is not re-initialised with the new
        // type.
        StartCoroutine(DoOnCardBagUIShow(type, bNewGuide));
    }

    IEnumerator DoOnCardBagUIShow(CardBagUI.BagType type, bool bNewGuide)
    {
        if (cardBagUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/CardBagUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            cardBagUI = go.GetComponent<CardBagUI>();
            cardBagUI.Init(type, 0, bNewGuide);
            GlobalObj = cardBagUI;
        }
    }
    
    public void OnExplodeCardUIShow(CardBagUI.BagType type, bool bNewGuide)
    {
        // Builds the same CardBagUI prefab, with the same Init call, as OnCardBagUIShow.
        StartCoroutine(DoOnExplodeCardUIShow(type, bNewGuide));
    }
    IEnumerator DoOnExplodeCardUIShow(CardBagUI.BagType type, bool bNewGuide)
    {
        if (cardBagUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/CardBagUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            cardBagUI = go.GetComponent<CardBagUI>();
            cardBagUI.Init(type, 0, bNewGuide);
            GlobalObj = cardBagUI;
        }
    }
    
    /// <summary>
    /// An overlay at z 7 that leaves the current screen in place; false removes it at the end of
    /// the frame.
    /// </summary>
    public void OnSingleCardUIShow(bool bShow,SingleCardUI.ShowCardType sct = SingleCardUI.ShowCardType.SCT_None)
    {
        if (bShow)
        {
            if (singleCardUI == null)
            {
                GameObject go = Instantiate(Resources.Load("GUI/SingleCardUI")) as GameObject;
                go.transform.parent = GameObject.Find("Anchor").transform;
                go.transform.localPosition = new Vector3(0, 0, 7);
                SingleCardUI single = go.GetComponent<SingleCardUI>();
                // The show type is set right after Instantiate, so it is already in place when the
                // component's Start runs.
                single.SetShowCardType(sct);
                singleCardUI = go.GetComponent<SingleCardUI>();
            }
        }
        else
        {
            if (singleCardUI != null)
            {
                Destroy(singleCardUI.gameObject);
            }
        }
    }
   
    public void OnBattleResultUIShow(bool bWin,int cost)
    {
        // Marks the battle as over for the auto-battle manager and restores normal time speed
        // before the result panel is built.
        Globals.Instance.AutoBattleManager.m_bInBattle = false;
        Time.timeScale = 1;//由于战斗获胜按钮上拉效果将速度设置为3倍速，这里需要设置为正常运行。
        // At most one result panel exists. A second call while it is open neither re-shows it nor
        // changes isBattleWin.
        if (battleResultUI == null)
        {
            GameObject go = Instantiate(Resources.Load("GUI/BattleResultUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 0, 15);
            battleResultUI = go.GetComponent<BattleResultUI>();
            battleResultUI.OnShow(bWin,cost);
            isBattleWin = bWin;
        }
    }

    /// <summary>
    /// Same as the overload above but with silver and exp; it leaves the auto-battle manager's
    /// in-battle flag unchanged.
    /// </summary>
    public void OnBattleResultUIShow(bool bWin, int silver, int exp)
    {
        Time.timeScale = 1;//由于战斗获胜按钮上拉效果将速度设置为3倍速，这里需要设置为正常运行。
        if (battleResultUI == null)
        {
            GameObject go = Instantiate(Resources.Load("GUI/BattleResultUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 0, 15);
            battleResultUI = go.GetComponent<BattleResultUI>();
            battleResultUI.OnShow(bWin, silver, exp);
            isBattleWin = bWin;
        }
    }

    /// <summary>
    /// Builds the balance panel once. The panel gets no data here; DoBattleBalance calls InitData
    /// after this returns.
    /// </summary>
    public void OnBattleBalanceUIShow()
    {
        if (battleBalanceUI == null)
        {
            GameObject go = Instantiate(Resources.Load("GUI/BattleBalanceUI")) as GameObject;
            go.name = "BattleBalanceUI";
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 0, 10);
            battleBalanceUI = go.GetComponent<BattleBalanceUI>();
        }
    }
    
    public void OnSocialUIShow(bool isMyConcern = true)
    {
        // true opens the MyConcern view, false the AddConcern view.
        StartCoroutine(DoOnSocialUIShow(isMyConcern));
    }

    /// <summary>
    /// An open social panel is destroyed immediately and rebuilt after the current screen closes,
    /// so the chosen view always takes effect.
    /// </summary>
    IEnumerator DoOnSocialUIShow(bool isMyConcern)
    {
        if(friendUI != null)
        {
            DoObjClose(friendUI);
        }

        if (friendUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }

            GameObject go = Instantiate(Resources.Load("GUI/Friend/SocialUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            friendUI = go.GetComponent<SocialUI>();
            if (isMyConcern)
            {
                friendUI.Init(SocialUI.UIType.MyConcern);
            }
            else
            {
                friendUI.Init(SocialUI.UIType.AddConcern);
            }

            GlobalObj = friendUI;
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            BtnFuncLocked = false;
        }
    }

    public void OnSoicalMsgUIShow()
    {
        // Does nothing if the message panel is already open.
        StartCoroutine(DoOnSoicalMsgUIShow());
    }
    IEnumerator DoOnSoicalMsgUIShow()
    {
        if (socialMsgUI == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
			GameObject go = Instantiate(Resources.Load("GUI/Friend/SocialMessageUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            socialMsgUI = go.GetComponent<SocialMessageUI>();
            socialMsgUI.Init();
            GlobalObj = socialMsgUI;
        }
     
    }

    public void OnCardLevelupUIShow(int instID = -1,List<int> cardList = null)
    {
        // The defaults, -1 and a null list, are passed to Init unchanged.
        StartCoroutine(DoOnCardLevelupUIShow(instID, cardList));
    }
    IEnumerator DoOnCardLevelupUIShow(int instID, List<int> cardList)
    {
        if(cardLvlup == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
			GameObject go = Instantiate(Resources.Load("GUI/CardLevelup/CardLevelupUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            cardLvlup = go.GetComponent<CardLevelupUI>();
            cardLvlup.Init(instID,cardList);
            GlobalObj = cardLvlup;
        }
    }

    public void OnSelectCardLevelupUIShow(int quality, int instID, SelectCardLevelupUI.SelectCardFromType type, bool bNewGuide = false)
    {
        // The panel is initialised with the quality, instance id, source type and new-guide flag
        // only when it is newly built.
        StartCoroutine(DoOnSelectCardLevelupUIShow(quality, instID, type,bNewGuide));
    }
    IEnumerator DoOnSelectCardLevelupUIShow(int quality,int instID, SelectCardLevelupUI.SelectCardFromType type, bool bNewGuide)
    {
        if (selectCardLvlup == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
			GameObject go = Instantiate(Resources.Load("GUI/CardLevelup/SelectCardLevelupUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            selectCardLvlup = go.GetComponent<SelectCardLevelupUI>();

            selectCardLvlup.Init(quality,instID,type, 0,bNewGuide);
            GlobalObj = selectCardLvlup;
        }
    }

    public void OnSelectSacrificeUIShow(int instID,List<int> cardlist)
    {
        // Passes the card and the list of chosen cards to a newly built sacrifice panel; an open
        // panel is left as it is.
        StartCoroutine(DoOnSelectSacrificeUIShow(instID, cardlist));
    }
    IEnumerator DoOnSelectSacrificeUIShow(int instID,List<int> cardlist)
    {
        if (selectSacrificeUI == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
			GameObject go = Instantiate(Resources.Load("GUI/CardLevelup/SelectSacrificeUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            selectSacrificeUI = go.GetComponent<SelectSacrificeUI>();
            selectSacrificeUI.Init(instID, cardlist);
            GlobalObj = selectSacrificeUI;
        }
    }

    public void OnCardZhuanUIShow(int instID = -1)
    {
        // -1 is passed to Init unchanged when no instance id is given.
        StartCoroutine(DoOnCardZhuanUIShow(instID));
    }
    IEnumerator DoOnCardZhuanUIShow(int instID)
    {
        if(cardZhuanUI == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
			GameObject go = Instantiate(Resources.Load("GUI/CardLevelup/CardZhuanUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            cardZhuanUI = go.GetComponent<CardZhuanUI>();
            cardZhuanUI.Init(instID);
            GlobalObj = cardZhuanUI;
        }
    }

    public void OnActiveUIShow(NormalActivitiesProto info, bool bInit)
    {
        // info may be null, as OnCallNormalActivityItemListInside passes; it is only used when
        // bInit is true.
        StartCoroutine(DoOnActiveUIShow(info, bInit));
    }
    IEnumerator DoOnActiveUIShow(NormalActivitiesProto info, bool bInit)
    {
        if (activeUI == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/Active/ActiveUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            activeUI = go.GetComponent<ActiveUI>();
            GlobalObj = activeUI;
        }

        // Runs for a new or an existing panel, so a call with bInit true refreshes an open
        // activity screen in place.
        if (bInit)
        {
            activeUI.Init(info);
        }
    }

    public void OnPVPRankUIShow(BriefPlayersProto info)
    {
        // Builds the rank panel once and turns on the main info bar; a call while it is open does
        // nothing, not even reload the data.
        StartCoroutine(DoOnPVPRankUIShow(info));
    }
    IEnumerator DoOnPVPRankUIShow(BriefPlayersProto info)
    {
        if (rankUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/RankUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            rankUI = go.GetComponent<RankUI>();
            rankUI.Init(info);
            GlobalObj = rankUI;
            SetEnableMainInfoUI(true);
        }
    }

    public void OnMainRankUIShow(BriefPlayersProto info)
    {
        StartCoroutine(DoOnMainRankUIShow(info));
    }
    /// <summary>
    /// Unlike the PVP rank panel, an open main rank panel is re-initialised with the new data.
    /// </summary>
    IEnumerator DoOnMainRankUIShow(BriefPlayersProto info)
    {
        if (mainrankUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/MainRankUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            mainrankUI = go.GetComponent<MainRankUI>();
            mainrankUI.Init(info);
            GlobalObj = mainrankUI;
            SetEnableMainInfoUI(true);
        }
        else
        {
            mainrankUI.Init(info);
        }
    }

    public void OnActiveUIVipRewardShow()
    {
        StartCoroutine(DoOnActiveUIVipRewardShow());
    }
    /// <summary>
    /// Opens the activity screen if needed and then always switches it to the VIP gift view.
    /// </summary>
    IEnumerator DoOnActiveUIVipRewardShow()
    {
        if (activeUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/Active/ActiveUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            activeUI = go.GetComponent<ActiveUI>();
            GlobalObj = activeUI;
        }
        if(activeUI != null)
        {
            activeUI.InitVipGift();
        }
    }

    public void OnQuestUIShow(bool bNewGuide = false)
    {
        // The new-guide flag only reaches Init when the quest panel is newly built.
        StartCoroutine(DoOnQuestUIShow(bNewGuide));
    }
    IEnumerator DoOnQuestUIShow(bool bNewGuide)
    {
        if (questUI == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/Quest/QuestUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            questUI = go.GetComponent<QuestUI>();
            questUI.Init(bNewGuide);
            GlobalObj = questUI;
        }
    }

    public void OnItemUIShow()
    {
        StartCoroutine(DoOnItemUIShow());
    }
    /// <summary>
    /// Builds the item panel once; the final yield just ends the coroutine one frame later.
    /// </summary>
    IEnumerator DoOnItemUIShow()
    {
        if (itemUI == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/Item/ItemUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            itemUI = go.GetComponent<ItemUI>();
            itemUI.Init();
            GlobalObj = itemUI;
        }
        yield return 0;
    }
    
    /// <summary>
    /// Shared close step: it hooks the close callback, asks the screen to close, yields until the
    /// callback fires, and then destroys the screen after 0.05 s. GlobalObj's OnClose must invoke
    /// m_OnCommonUIClose, or this coroutine and the Show coroutine waiting on it never go on. The
    /// field itself is not cleared here; callers overwrite it after building their panel.
    /// </summary>
    IEnumerator GlobalObjClose()
    {
        bool bEnd = false;
        GlobalObj.m_OnCommonUIClose = (bFinish =>
        {
            bEnd = true;
        });
        GlobalObj.OnClose();
        while (!bEnd)
        {
            yield return 0;
        }
        DestroyObject(GlobalObj.gameObject,0.05f);
    }

    /// <summary>
    /// Removes the panel in the same frame with no close animation, so the caller's next `== null`
    /// test is already true.
    /// </summary>
    void DoObjClose(CommonUI ui)
    {
        DestroyImmediate(ui.gameObject);
    }
    
    public void OnShopUIShow()
    {
        StartCoroutine(DoOnShopUIShow());
    }

    /// <summary>
    /// An open shop is destroyed immediately and rebuilt behind the usual close of the current
    /// screen, with the main info bar shown.
    /// </summary>
    IEnumerator DoOnShopUIShow()
    {
        if(shopUI != null)
        {
            DoObjClose(shopUI);
        }

        if (shopUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/Shop/ShopUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            shopUI = go.GetComponent<ShopUI>();
            shopUI.Init();
            GlobalObj = shopUI;
            SetEnableMainInfoUI(true);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            BtnFuncLocked = false;
        }
            
    }

    /// <summary>
    /// Refreshes the VIP part of the shop only while the shop is open.
    /// </summary>
    public void OnUpdateVipData()
    {
        if (shopUI != null)
        {
            shopUI.OnVipShow();
        }
    }

    /// <summary>
    /// bNewGuide is only applied when the draw panel is newly built.
    /// </summary>
    public void OnDrawCardUIShow(CardDrawActivitiesProto info, bool bNewGuide)
    {
        StartCoroutine(DoOnDrawCardUIShow(info, bNewGuide));
    }
    /// <summary>
    /// If the draw panel already exists, nothing is rebuilt; the button lock is cleared 0.5 s
    /// later.
    /// </summary>
    IEnumerator DoOnDrawCardUIShow(CardDrawActivitiesProto info, bool bNewGuide)
    {
        if (drawCardUI == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/Shop/DrawCardUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            drawCardUI = go.GetComponent<DrawCardUI>();
            drawCardUI.Init(info, bNewGuide);
            GlobalObj = drawCardUI;
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            BtnFuncLocked = false;
        }
    }
    
    public void OnAddConcernUIShow(BriefPlayersInfo info)
    {
        StartCoroutine(DoOnAddConcernUIShow(info));
    }
    /// <summary>
    /// Waits for the current screen to close before building, which is why DoBattleBalance waits
    /// for addConcernUI to become non-null.
    /// </summary>
    IEnumerator DoOnAddConcernUIShow(BriefPlayersInfo info)
    {
        if (addConcernUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }

            GameObject go = Instantiate(Resources.Load("GUI/Friend/AddConcernUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            addConcernUI = go.GetComponent<AddConcernUI>();
            addConcernUI.Init(info);
            GlobalObj = addConcernUI;
        }
    }
    
    /// <summary>
    /// Draw result type 1 is used for item draws here and 0 for card draws below; both share
    /// DoOnDrawCardScene.
    /// </summary>
    public void OnDrawItemScene(CardDrawedProto info, bool bNewGuide)
    {
        StartCoroutine(DoOnDrawCardScene(info, bNewGuide, 1));
    }
    public void OnDrawCardScene(CardDrawedProto info, bool bNewGuide)
    {
        StartCoroutine(DoOnDrawCardScene(info, bNewGuide, 0));
    }
    /// <summary>
    /// Any single card overlay is removed and any previous draw scene destroyed immediately, so
    /// each draw result gets a fresh scene built after the current screen closes.
    /// </summary>
    IEnumerator DoOnDrawCardScene(CardDrawedProto info, bool bNewGuide, int drawResultType)
    {
        if (singleCardUI != null)
        {
            Destroy(singleCardUI.gameObject);
        }
        if (drawCardScene != null)
        {
            DestroyImmediate(drawCardScene.gameObject);
        }
        if (drawCardScene == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/Shop/DrawCardScene")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            drawCardScene = go.GetComponent<DrawCardScene>();
            drawCardScene.OnShow(info, bNewGuide, drawResultType);
            GlobalObj = drawCardScene;
        }
    }
    
    /// <summary>
    /// The role selection panel destroys the current screen without waiting for its close and is
    /// not stored as GlobalObj; false removes it.
    /// </summary>
    public void OnSelectRoleUIShow(bool show)
    {
        if (show)
        {
            if (selectRoleUI == null)
            {
                if(GlobalObj != null)
                {
                    Destroy(GlobalObj.gameObject);
                }
                GameObject go = Instantiate(Resources.Load("GUI/Login/SelectRoleUI")) as GameObject;
                go.transform.parent = GameObject.Find("Anchor").transform;
                go.transform.localPosition = new Vector3(0, 0, 25);
                selectRoleUI = go.GetComponent<SelectRoleUI>();
                selectRoleUI.Init(SelectRoleUI.UIType.SelectCard);
            }
        }
        else
        {
            if (selectRoleUI != null)
            {
                Destroy(selectRoleUI.gameObject);
            }
        }

    }

    /// <summary>
    /// An overlay at z -20. The current screen is destroyed directly, and beginPage is set right
    /// after Instantiate, before the panel's Start runs.
    /// </summary>
    public void onIntroduceUIShow(bool show, int beginIndex)
    {
        if (show)
        {
            if (introduceUI == null)
            {
                if(GlobalObj != null)
                {
                    Destroy(GlobalObj.gameObject);
                }
                GameObject go = Instantiate(Resources.Load("GUI/IntroduceUI/IntroduceUI")) as GameObject;
                introduceUI = go.GetComponent<IntroduceUI>();
                introduceUI.beginPage = beginIndex;
                go.name = "IntroduceUI";
                go.transform.parent = GameObject.Find("Anchor").transform;
                go.transform.localPosition = new Vector3(0, 0, -20);
            }
        }
        else
        {
            if (introduceUI != null)
            {
                Destroy(introduceUI.gameObject);
            }
        }
    }
    public void OnLevelupUIShow(int curLevel,int level, int energy)
    {
        StartCoroutine(DoOnLevelupUIShow(curLevel, level, energy));
    }
    /// <summary>
    /// The level-up panel sits at z 5 and, unlike the other overlays, becomes GlobalObj after the
    /// current screen has closed.
    /// </summary>
    IEnumerator DoOnLevelupUIShow(int curLevel,int level, int energy)
    {
        if (levelupUI == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/LevelupUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 0, 5);
            levelupUI = go.GetComponent<LevelupUI>();
            levelupUI.Init(curLevel, level,energy);
            GlobalObj = levelupUI;
        }
    }

    /// <summary>
    /// An overlay at z -1 that is built only once; it does not affect GlobalObj.
    /// </summary>
    public void OnGoldenHandUIShow()
    {
        if (goldenHandUI == null)
        {
            GameObject go = Instantiate(Resources.Load("GUI/GoldenHandUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 0, -1);
            goldenHandUI = go.GetComponent<GoldenHandUI>();
            goldenHandUI.init();
        }
    }
    public void OnShopUIWithVipShow()
    {
        StartCoroutine(DoOnShopUIWithVipShow());
    }

    /// <summary>
    /// Same flow as DoOnShopUIShow but the shop is initialised with InitWithVip.
    /// </summary>
    IEnumerator DoOnShopUIWithVipShow()
    {
        if(shopUI != null)
        {
            DoObjClose(shopUI);
        }

        if (shopUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/Shop/ShopUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            shopUI = go.GetComponent<ShopUI>();
            shopUI.InitWithVip();
            GlobalObj = shopUI;
            SetEnableMainInfoUI(true);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            BtnFuncLocked = false;
        }
    }
    /// <summary>
    /// Only one tip exists at a time; a call while a tip is open is ignored and its message is
    /// dropped. QuitGame and SilverNotEnough tips go to z -30, all other types to z -1.
    /// </summary>
    public void OnTipsUIShow(TipsUI.TipType type, string[] strArgs = null)
    {
        if (tipsUI == null)
        {
            GameObject go = Instantiate(Resources.Load("GUI/TipsUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            if (type == TipsUI.TipType.QuitGame)
            {
                //quit的时候为了防止按钮上浮动效果未结束就返回，造成ui最后残留在登录界面，需要提前移除
                go.transform.localPosition = new Vector3(0, 0, -30);
            }
            else if (type == TipsUI.TipType.GetCard)
            {
                go.transform.localPosition = new Vector3(0, 0, -1);
            }
            else if (type == TipsUI.TipType.WarningEquipUp)
            {
                go.transform.localPosition = new Vector3(0, 0, -1);
            }
            else if (type == TipsUI.TipType.SilverNotEnough)
            {
                go.transform.localPosition = new Vector3(0, 0, -30);
            }
            else
            {
                go.transform.localPosition = new Vector3(0, 0, -1);
            }
            tipsUI = go.GetComponent<TipsUI>();
            tipsUI.Init(type, strArgs);
        }
    }

    /// <summary>
    /// Built once at z -80, further out than any other panel placed here.
    /// </summary>
    public void OnTipSpeedUpIShow(TipSpeedUp.TipSpeedupType type)
    {
        if (tipSpeedupUI == null)
        {
            GameObject go = Instantiate(Resources.Load("GUI/TipSpeedUp")) as GameObject;
            
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 0, -80);
            tipSpeedupUI = go.GetComponent<TipSpeedUp>();
            tipSpeedupUI.init(type);
        }
    }

    /// <summary>
    /// Shares the tipsUI field with OnTipsUIShow, so a tip from either method blocks the other.
    /// Here QuitGame sits at z 0, GetCard and GetEquip at 2, and all other types at -50.
    /// </summary>
    public void OnMyTipsUIShow(TipsUI.TipType type, string[] strArgs = null)
    {
        if (tipsUI == null)
        {
            var go = Instantiate(Resources.Load("GUI/TipsUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            if (type == TipsUI.TipType.QuitGame)
            {
                //quit的时候为了防止按钮上浮动效果未结束就返回，造成ui最后残留在登录界面，需要提前移除
                go.transform.localPosition = Vector3.zero;
            }
            else if (type == TipsUI.TipType.GetCard)
            {
                go.transform.localPosition = new Vector3(0, 0, 2);
            }
            else if (type == TipsUI.TipType.GetEquip)
            {
                go.transform.localPosition = new Vector3(0, 0, 2);
            }
            else
            {
                go.transform.localPosition = new Vector3(0, 0, -50);
            }

            tipsUI = go.GetComponent<TipsUI>();
            tipsUI.Init(type, strArgs);
        }
    }
    
    /// <summary>
    /// Showing builds the reconnect panel once, but the steps after it run on every call. They
    /// switch to battle music while a battle scene UI exists, remove any open tip after 0.1 s and
    /// hide the login loading panel. Hiding destroys the panel after 0.1 s.
    /// </summary>
    public void OnReconnectUIShow(bool show)
    {
        if (show)
        {
            if (reconnectUI == null)
            {
                GameObject go = Instantiate(Resources.Load("GUI/ReconnectUI")) as GameObject;
                go.transform.parent = GameObject.Find("Anchor").transform;
                go.transform.localPosition = new Vector3(0, 0, -20);
                reconnectUI = go.GetComponent<ReconnectUI>();
            }
            if(battleSceneUI != null)
            {
                Globals.Instance.SoundManager.NotifySoundSwitch(SoundManager.SoundType.BattleSound);
            }
            if (tipsUI != null) 
            {
                Destroy(tipsUI.gameObject, 0.1f);
            }
            if (loginUI != null) 
			{
                loginUI.showOffPanelLoading();
            }
        }
        else
        {
            if (reconnectUI != null)
            {
                Destroy(reconnectUI.gameObject, 0.1f);
            }
        }
    }

    public void OnMailUIShow()
    {
        StartCoroutine(DoOnMailUIShow());
    }
    /// <summary>
    /// The mail panel sits at z 10, and Init(0) runs on every call, also on an already open panel.
    /// </summary>
    IEnumerator DoOnMailUIShow()
    {
        if (mailUI == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/Mail/MailUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 0, 10);
            mailUI = go.GetComponent<MailUI>();
            GlobalObj = mailUI;
        }
        mailUI.Init(0);
    }

    public void OnHelpUIShow()
    {
        StartCoroutine(DoOnHelpUIShow());
    }

    /// <summary>
    /// An open help panel is destroyed immediately and rebuilt after the current screen closes.
    /// </summary>
    IEnumerator DoOnHelpUIShow()
    {
        if(helpUI != null)
        {
            DoObjClose(helpUI);
        }

        if (helpUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/Help/HelpUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            helpUI = go.GetComponent<HelpUI>();
            helpUI.Init();
            GlobalObj = helpUI;
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            BtnFuncLocked = false;
        }
    }

    public void OnPvpUIShow(bool isFromPVPBattle = false)
    {
        StartCoroutine(DoOnPvpUIShow(isFromPVPBattle));
    }

    /// <summary>
    /// The PVP panel is rebuilt on every call and the main info bar is hidden; isFromPVPBattle is
    /// passed to Init.
    /// </summary>
    IEnumerator DoOnPvpUIShow(bool isFromPVPBattle)
    {
        if(pvpUI != null)
        {
            DoObjClose(pvpUI);
        }

        if (pvpUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/PVP/PVPUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 0, 20);
            pvpUI = go.GetComponent<PVPUI>();
            pvpUI.Init(isFromPVPBattle);
            GlobalObj = pvpUI;
            SetEnableMainInfoUI(false);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            BtnFuncLocked = false;
        }
    }

    public void OnPvpUIShow(int cardID,int cardLvl,string name, int rank, int slot, int instID,int origin)
    {
        StartCoroutine(DoOnPvpUIShow(cardID, cardLvl, name,rank,slot,instID,origin));
    }

    /// <summary>
    /// The sandbox variant hides both bars and only builds when no PVP panel exists; an open PVP
    /// panel is left untouched.
    /// </summary>
    IEnumerator DoOnPvpUIShow(int cardID,int cardLvl,string name, int rank, int slot, int instID, int origin)
    {
        if (pvpUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/PVP/PVPUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 0, 20);
            pvpUI = go.GetComponent<PVPUI>();
            pvpUI.InitPvpSandbox(cardID, cardLvl, name, rank, slot, instID,origin);
            GlobalObj = pvpUI;
            SetEnableFuncBtnUI(false);
            SetEnableMainInfoUI(false);
        }
    }

    /// <summary>
    /// The guide overlay sits at z 8; false destroys it at the end of the frame.
    /// </summary>
    public void OnNewGuideUIShow(bool bShow)
    {
        if (bShow)
        {
            if (newGuideUI == null)
            {
                GameObject go = Instantiate(Resources.Load("GUI/NewGuideUI")) as GameObject;
                go.transform.parent = GameObject.Find("Anchor").transform;
                go.transform.localPosition = new Vector3(0, 0, 8);
                newGuideUI = go.GetComponent<NewGuideUI>();
            }
        }
        else
        {
            if (newGuideUI != null)
            {
                Destroy(newGuideUI.gameObject);
            }
        }
    }
    
    public void OnBeachHeadMainUIShow()
    {
        StartCoroutine(DoOnBeachHeadMainUIShow());
    }
    /// <summary>
    /// The beachhead main panel sits at z 5 and turns on the main info bar when it is built.
    /// </summary>
    IEnumerator DoOnBeachHeadMainUIShow()
    {
        if (beachHeadMainUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
			GameObject go = Instantiate(Resources.Load("GUI/BeachHead/BeachHeadMainUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 0, 5);
            beachHeadMainUI = go.GetComponent<BeachHeadMainUI>();
            beachHeadMainUI.Init();
            GlobalObj = beachHeadMainUI;
            SetEnableMainInfoUI(true);
        }
    }

    /// <summary>
    /// The build type only reaches InitData when the panel is newly built.
    /// </summary>
    public void OnBeachHeadBuildUIShow(BeachHeadBuildUI.BuildType type)
    {
        StartCoroutine(DoOnBeachHeadBuildUIShow(type));
    }
    IEnumerator DoOnBeachHeadBuildUIShow(BeachHeadBuildUI.BuildType type)
    {
        if(beachHeadBuildUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/BeachHead/BeachHeadBuildUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            beachHeadBuildUI = go.GetComponent<BeachHeadBuildUI>();
            beachHeadBuildUI.InitData(type);
            GlobalObj = beachHeadBuildUI;
        }
    }

    public void OnBeachHeadSelectCardUIShow(BeachHeadBuildUI.BuildType type)
    {
        StartCoroutine(DoOnBeachHeadSelectCardUIShow(type));
    }
    IEnumerator DoOnBeachHeadSelectCardUIShow(BeachHeadBuildUI.BuildType type)
    {
        // The select card panel is passed the build type and 0 to Init only when it is newly
        // built.
        if (beachHeadSelectCard == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/BeachHead/BeachHeadSelectCard")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            beachHeadSelectCard = go.GetComponent<BeachHeadSelectCard>();
            beachHeadSelectCard.Init(type, 0);
            GlobalObj = beachHeadSelectCard;
        }
    }

    public void OnBeachHeadMineUIShow()
    {
        StartCoroutine(DoOnBeachHeadMineUIShow());
    }
    IEnumerator DoOnBeachHeadMineUIShow()
    {
        // Builds the mine panel once after the current screen closes; an open one is left as it
        // is.
        if (beachHeadMineUI == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/BeachHead/BeachHeadMineUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            beachHeadMineUI = go.GetComponent<BeachHeadMineUI>();
            beachHeadMineUI.Init();
            GlobalObj = beachHeadMineUI;
        }
    }
    /// <summary>
    /// OccupyOthers defaults to false and is only applied to a newly built occupy panel.
    /// </summary>
    public void OnBeachHeadOccupyUIShow(bool OccupyOthers = false)
    {
        StartCoroutine(DoOnBeachHeadOccupyUIShow(OccupyOthers));
    }
    IEnumerator DoOnBeachHeadOccupyUIShow(bool OccupyOthers)
    {
        if (beachHeadOccupyUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/BeachHead/BeachHeadOccupyUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            beachHeadOccupyUI = go.GetComponent<BeachHeadOccupyUI>();
            beachHeadOccupyUI.Init(OccupyOthers);
            GlobalObj = beachHeadOccupyUI;
        }
    }

    public void OnBeachHeadConquerShow()
    {
        // Builds the conquers panel once after the current screen closes.
        StartCoroutine(DoOnBeachHeadConquerShow());
    }
    IEnumerator DoOnBeachHeadConquerShow()
    {
        if (beachHeadConquersUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/BeachHead/BeachHeadConquersUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            beachHeadConquersUI = go.GetComponent<BeachHeadConquersUI>();
            beachHeadConquersUI.Init();
            GlobalObj = beachHeadConquersUI;
        }
    }

    /// <summary>
    /// An overlay at z 12, built and initialised only once, with no effect on GlobalObj.
    /// </summary>
    public void OnAccumulateLoginUIShow()
    {
        if (accumulateLoginUI == null)
        {
            GameObject go = Instantiate(Resources.Load("GUI/AccumulateLoginUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 0, 12);
            accumulateLoginUI = go.GetComponent<AccumulateLoginUI>();
            accumulateLoginUI.Init();
        }
    }

    /// <summary>
    /// EquipHelp bulletins sit at z -2 and all other types at z 10; a second call while one is open
    /// is ignored.
    /// </summary>
    public void OnBulletinUIShow(BulletinUI.BulletinType type)
    {
        if (bulletinUI == null)
        {
            var res = Resources.Load("GUI/BulletinUI");
            GameObject go = Instantiate(res) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;

            if (type == BulletinUI.BulletinType.BT_EquipHelp)
            {
                go.transform.localPosition = new Vector3(0, 0, -2);
            }
            else
            {
                go.transform.localPosition = new Vector3(0, 0, 10);
            }
            bulletinUI = go.GetComponent<BulletinUI>();
            bulletinUI.Init(type);
            res = null;
        }
    }
   
    public void OnFriendDetailShow(BriefPlayersInfo info)
    {
        StartCoroutine(DoOnFriendDetailShow(info));
    }
    /// <summary>
    /// The player's info only reaches Init when the detail panel is newly built.
    /// </summary>
    IEnumerator DoOnFriendDetailShow(BriefPlayersInfo info)
    {
        if (friendDetailUI == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
			GameObject go = Instantiate(Resources.Load("GUI/Friend/FriendDetailUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            friendDetailUI = go.GetComponent<FriendDetailUI>();
            friendDetailUI.Init(info);
            GlobalObj = friendDetailUI;
        }
    }
    
    /// <summary>
    /// The current UI is closed first; EnterBattleScene runs once its close callback has come, so
    /// it does not destroy the UI while the close still waits.
    /// </summary>
    public void ClearCurrentUIObject()
    {
        StartCoroutine(DoClearCurrentUIObject());
    }

    /// <summary>
    /// Removes the guide overlay and closes the current screen with its animation. EnterBattleScene
    /// then hides the bars and background, and LeaveBattleScene removes any battle scene UI,
    /// leaving no screen and no bars on view.
    /// </summary>
    IEnumerator DoClearCurrentUIObject()
    {
        OnNewGuideUIShow(false);
        if(GlobalObj!=null)
        {
            yield return StartCoroutine(GlobalObjClose());
        }
        EnterBattleScene();
        LeaveBattleScene();
    }

    public void OnSettingsShow()
    {
        StartCoroutine(DoOnSettingsShow());
    }

    /// <summary>
    /// Builds the settings panel once after the current screen closes.
    /// </summary>
    IEnumerator DoOnSettingsShow()
    {
        if(settingsUI == null)
        {
            if(GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/Settings/SettingsUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            settingsUI = go.GetComponent<SettingsUI>();
            settingsUI.Init();
            GlobalObj = settingsUI;
        }
    }

    public void OnTalkUIShow(TalkUI.UIType type, int privateTalkID = -1, string name = "")
    {
        // The defaults, -1 and an empty name, are passed to Init unchanged.
        StartCoroutine(DoOnTalkUIShow(type, privateTalkID, name));
    }

    /// <summary>
    /// An open talk panel is destroyed immediately and rebuilt with the new type, id and name after
    /// the current screen closes.
    /// </summary>
    IEnumerator DoOnTalkUIShow(TalkUI.UIType type, int privateTalkID, string name)
    {
        if (talkUI != null)
        {
            DoObjClose(talkUI);
        }

        if (talkUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/Talk/TalkUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            talkUI = go.GetComponent<TalkUI>();
            talkUI.Init(type, privateTalkID, name);
            GlobalObj = talkUI;
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            BtnFuncLocked = false;
        }
    }

    /// <summary>
    /// Destroys the card bag at the end of the frame without touching GlobalObj, even if the bag is
    /// the current screen.
    /// </summary>
    public void OnDestroyCardBagUI()
    {
        if (cardBagUI != null)
        {
            Destroy(cardBagUI.gameObject);
        }

    }

    /// <summary>
    /// CreateCardHelper builds the icon. It is renamed, parented to root, positioned and scaled,
    /// and its first child UISprite is resized to native pixel size. Any old "cardfresh" shine
    /// under root is removed even when no icon was made, and a new shine is added only when isFresh
    /// is set and the star level allows it. The returned icon may be null.
    /// </summary>
    public GameObject InstantiateRoleCard(string icon, int starLv, string cardType, string name, 
                                          Transform root, Vector3 position, Vector3 scale, 
                                          bool isFresh = true,int cardDiamondStar = 0)
    {
        GameObject  go = Globals.Instance.CreateCardHelper.CreateCardIcon(icon, starLv, cardType,cardDiamondStar);
        if (go != null)
        {
            go.name = name;
            //偏移需要转换坐标
            go.transform.parent = root;
            go.transform.localPosition = position;
            go.transform.localScale    = scale;
            //resize logo
            var sp = go.GetComponentInChildren<UISprite>();
            if(sp)
            {
                sp.MakePixelPerfect();
            }
        }
        ClearCardFresh(root);
        if (isFresh)
        {
            InstantiateCardFresh(icon, starLv, root, position, scale);
        }
        return go;
    }

    public GameObject InstantiateCardFresh(string icon, int starLv, Transform root, Vector3 position, Vector3 scale)
    {
        //闪光背景
        // Only cards with a star level of 5 or more get the shine. Lower levels return null.
        if (starLv > 4)
        {
            GameObject go = Instantiate(Resources.Load("UIEffect/CardFresh")) as GameObject;

            // The shine sits 2 units lower in z than the card; for example, a card at (0, 0, 10)
            // gets a shine at (0, 0, 8).
            Vector3 freshPosition = new Vector3(position.x, position.y, position.z - 2);
            //偏移需要转换坐标
            if (go != null)
            {
                // ClearCardFresh finds the shine by this name.
                go.name = "cardfresh";
                go.transform.parent = root;
                go.transform.localPosition = freshPosition;
                go.transform.localScale    = scale;
                return go;
            }
            return null;
        }
        return null;
    }

    public void ClearCardFresh(Transform root)
    {
        // Only one child named "cardfresh" is looked up, so a single call removes one shine.
        // Destroy takes effect at the end of the frame.
        Transform trans = root.FindChild("cardfresh");
        if (trans != null)
        {
            Destroy(trans.gameObject);
        }
    }
    
    [HideInInspector]
    public GetCDKeyGiftUI getCouponUI;

    /// <summary>
    /// Kept for DoOnCallNormalActivityItemListInside; it must be called before
    /// OnCallNormalActivityItemListInside, or that passes null.
    /// </summary>
    public void SaveTempNormalActivityItemsProto(NormalActivityItemsProto info)
    {
        TempNormalActivityItemsProto = info;
    }
    /// <summary>
    /// Opens or refreshes the activity screen with no info, then hands it the saved items 0.2 s
    /// later.
    /// </summary>
    public void OnCallNormalActivityItemListInside()
    {
        OnActiveUIShow(null, true);
        StartCoroutine(DoOnCallNormalActivityItemListInside());
    }
    IEnumerator DoOnCallNormalActivityItemListInside()
    {
        // The items are passed after a fixed 0.2 s, which assumes activeUI exists by then.
        yield return new WaitForSeconds(0.2f);
        activeUI.InitActivityItem(TempNormalActivityItemsProto);
    }

    //请查看调用该函数的函数，确认调用该函数输出的是你想要的结果。
    public bool isInBattle()
    {
        // True while a battle scene UI exists and no balance panel has been built. For example,
        // once OnBattleBalanceUIShow creates the balance panel, this returns false even though the
        // battle scene UI is still there.
        return battleSceneUI != null && battleBalanceUI == null;
    }


    /// <summary>
    /// Items saved by SaveTempNormalActivityItemsProto and read by
    /// DoOnCallNormalActivityItemListInside.
    /// </summary>
    private NormalActivityItemsProto TempNormalActivityItemsProto;
    [HideInInspector]
    public EquipAndMaterialUI equipMaterialUI;

    #region 装备
    public void OnEquipMaterialUIShow(EquipAndMaterialUI.EquipMaterialType type)
    {
        StartCoroutine(DoOnEquipMaterialUIShow(type));
    }
    /// <summary>
    /// The equip and material panel is built once after the current screen closes; the type and 0
    /// are passed to Init only then.
    /// </summary>
    IEnumerator DoOnEquipMaterialUIShow(EquipAndMaterialUI.EquipMaterialType type)
    {
        if (equipMaterialUI == null)
        {
            if (GlobalObj != null)
            {
                yield return StartCoroutine(GlobalObjClose());
            }
            GameObject go = Instantiate(Resources.Load("GUI/Equip/EquipAndMaterialUI")) as GameObject;
            go.transform.parent = GameObject.Find("Anchor").transform;
            go.transform.localPosition = new Vector3(0, 18, 20);
            equipMaterialUI = go.GetComponent<EquipAndMaterialUI>();
            equipMaterialUI.Init(type, 0);
            GlobalObj = equipMaterialUI;
        }
    }
    #endregion
}
