/*
 * Handles the main menu bar buttons, each of which opens a page through GUIListener. Most
 * page-opening handlers share GUIListener.BtnFuncLocked: they return early while it is set, set it
 * before opening, and rely on other code to clear it, as Start does here. The draw-card button
 * limits itself by the player's clock rather than by the lock. PvP and beach-head entry are gated
 * on the player's level against OthersData entries, and the sign and VIP-gift buttons wait for the
 * active page to exist before setting it up.
 */
using UnityEngine;
using System.Collections;

public class FuncBtn : MonoBehaviour
{

	public GameObject ParentWnd;
    public UIButton m_ShopBtn;

    /// <summary>
    /// Time of the last draw-list request sent, read from the player's clock; it starts at 0.
    /// </summary>
    private double m_preCurTimeMillisecond;

    // Use this for initialization

	void Start()
	{
        ParentWnd.transform.localScale = new Vector3(Globals.Instance.WidthScale, 1, 1);
        // Clears any lock left from an earlier page so the bar responds at once.
        Globals.Instance.GUIListener.BtnFuncLocked = false;
	}
	

	// Update is called once per frame
	void Update()
	{
	}


	public void Init()
    {
	}

    public void OnMainPageClick()
    {
		if(Globals.Instance.GUIListener.BtnFuncLocked)
		{
			return;
		}
		// The lock is set before the page opens, so a second tap during the change is ignored.
		Globals.Instance.GUIListener.BtnFuncLocked = true;
		Globals.Instance.GUIListener.SetEnableMainInfoUI(true);
		Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);              
    }
	
	public void OnJianglinBtnClick()
	{
		// Skips the lock check that the other page buttons use.
		Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
	
	public void OnBattleClick()
    {
		if(Globals.Instance.GUIListener.BtnFuncLocked)
		{
			return;
		}
		Globals.Instance.GUIListener.BtnFuncLocked = true;
		Globals.Instance.GUIListener.SetEnableMainInfoUI(true);
		Globals.Instance.GUIListener.OnBattleUIShow(true, false, 0);
    }
	
	public void OnSettingClick()
	{
		Globals.Instance.GUIListener.OnSettingsShow();
	}
	
	public void OnSocialBtnClick()
	{
		if(Globals.Instance.GUIListener.BtnFuncLocked)
		{
			return;
		}
		Globals.Instance.GUIListener.BtnFuncLocked = true;
		Globals.Instance.GUIListener.SetEnableMainInfoUI(true);
        Globals.Instance.GUIListener.OnSocialUIShow(true);
	}

    public void OnItemBtnClick()
    {
        Globals.Instance.GUIListener.OnItemUIShow();
    }

    public void OnDrawCardBtnClick()
    {
        Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mainPP = mainPlayer.m_property.m_mainPro;

        // Sends at most once per 1000 ms, e.g. with the last send at 5000 a click at 5800 is
        // ignored and one at 6100 is sent.
        if (mainPP.CurTimeMillisecond - m_preCurTimeMillisecond > 1000)
        {
            NetSender.Instance.SendCardDrawActivityListCmd();
            m_preCurTimeMillisecond = mainPP.CurTimeMillisecond;
        }
    }

    public void OnShopBtnClick()
    {
        if (Globals.Instance.GUIListener.BtnFuncLocked)
            return;

        Globals.Instance.GUIListener.BtnFuncLocked = true;
        Globals.Instance.GUIListener.SetEnableMainInfoUI(true);
        // Sends the same request as the draw-card button, but under the shared lock instead of the
        // time gap.
        NetSender.Instance.SendCardDrawActivityListCmd();

        return;
    }

    public void OnSignBtnClick()
    {
        StartCoroutine(DoOnSignBtnClick());
    }

    IEnumerator DoOnSignBtnClick()
    {
        // The active page may not exist yet, so the coroutine polls once per frame until it does.
        Globals.Instance.GUIListener.OnActiveUIShow(null, false);
        
        while (true)
        {
            if (Globals.Instance.GUIListener.activeUI != null)
            {                
                Globals.Instance.GUIListener.activeUI.InitContSign();

                if (Globals.Instance.GUIListener.mainPageUI != null)
                {
                    // The main page is destroyed only after the sign view has been set up.
                    GameObject.Destroy(Globals.Instance.GUIListener.mainPageUI.gameObject);
                }

                break;
            }

            yield return 0;
        }
    }

    public void OnVipGiftBtnClick()
    {
        StartCoroutine(DoOnVipGiftBtnClick());
	}

    IEnumerator DoOnVipGiftBtnClick()
    {
        Globals.Instance.GUIListener.OnActiveUIShow(null, false);

        while (true)
        {
            if (Globals.Instance.GUIListener.activeUI != null)
            {
                Globals.Instance.GUIListener.activeUI.InitVipGift();

                break;
            }

            yield return 0;
        }
    }
    
    public void OnHelpBtnClick()
    {
		if(Globals.Instance.GUIListener.BtnFuncLocked)
		{
			return;
		}
		Globals.Instance.GUIListener.BtnFuncLocked = true;
		Globals.Instance.GUIListener.SetEnableMainInfoUI(true);
        Globals.Instance.GUIListener.OnHelpUIShow();
    }

    public void OnPvpBtnClick()
    {
		if(Globals.Instance.GUIListener.BtnFuncLocked)
		{
			return;
		}
		Globals.Instance.GUIListener.BtnFuncLocked = true;
        Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mainPP = mainPlayer.m_property.m_mainPro;
        OthersData otherData = Globals.Instance.OtherDataManager.GetOtherData(0x12);
        // Entry needs a player level of at least the OthersData value fetched by this ID.
        if(mainPP.m_level < otherData.m_Value)
        {
            Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.PvPEnterLevelLimit, null);
			// Frees the lock on failure, since no page will open to free it.
			Globals.Instance.GUIListener.BtnFuncLocked = false;
            return;
        }
        Globals.Instance.GUIListener.OnPvpUIShow(false);
    }

    public void OnBeachHeadBtnClick()
    {
        Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mainPP = mainPlayer.m_property.m_mainPro;
        OthersData otherData = Globals.Instance.OtherDataManager.GetOtherData(0x13);
        // This gate neither checks nor sets the button lock.
        if(mainPP.m_level < otherData.m_Value)
        {
			Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.BeachHeadFuncUnlock, null);
            return;
        }
        Globals.Instance.GUIListener.OnBeachHeadMainUIShow();
    }
}
