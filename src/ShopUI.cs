/*
 * Builds the recharge rows and VIP rows of the shop and switches between the two pages. Init
 * creates ProductCount recharge rows, keeps them in m_Consumes, and fills the VIP page before
 * showing the recharge page. InitWithVip runs the same setup and then shows the VIP page.
 * RefreshRechargeUI reapplies each row's first-charge info and refills the VIP labels, so it must
 * run only after Init has filled m_Consumes.
 */
using UnityEngine;

/// <summary>
/// Shop screen (GUI/Shop/ShopUI) with two pages: gold recharge (rows GUI/Shop/ItemConsume, one a
/// product of PaymentManager; a click pays through it) and VIP (the player's VIP level and top-up
/// progress, rows GUI/Shop/ItemVip from vipConfig). Gold and VIP changes refresh both.
/// </summary>
public class ShopUI : CommonUI
{
    /// <summary>
    /// Product ids run from 1 to this value; each id is both the row's m_PriceID and the suffix of
    /// its store product string.
    /// </summary>
    public const int ProductCount = 11;

    public GameObject m_RechargePage;
    public GameObject m_RechargeGrid;
    public GameObject m_VipPage;
    public GameObject m_VipGrid;
    public UILabel m_VipLabel;
    public UILabel m_VipExpLabel;

    private ItemConsume[] m_Consumes;

    public void Init()
    {
        Utility.DebugLog("ShopUI.Init");
        Globals.Instance.GUIListener.BtnFuncLocked = false;
        LangManager lang = Globals.Instance.LangManager;
        m_Consumes = new ItemConsume[ProductCount];
        // The id starts at 1, so the row for a given id lands at m_Consumes[id - 1].
        for (int id = 1; id <= ProductCount; id++)
        {
            GameObject go = Instantiate(Resources.Load("GUI/Shop/ItemConsume")) as GameObject;
            go.name = "recharge" + id;
            go.transform.parent = m_RechargeGrid.transform;
            go.transform.localScale = Vector3.one;
            ItemConsume item = go.GetComponent<ItemConsume>();
            item.m_PriceID = id;
            string product = "com.syvolor.game.gold" + id;
            // The gold amount and the price both come from PaymentManager for the same product
            // string.
            item.NameLabel.text = lang.GetStringWithArgs(469, PaymentManager.goldCountFromProductID(product));
            item.DescLabel1.text = lang.GetStringWithArgs(470, PaymentManager.priceFromProductID(product));
            item.Init();
            // Runs after item.Init, so the first-charge info is applied to a row that is already
            // set up.
            item.FixFirstChargeInfo();
            m_Consumes[id - 1] = item;
        }
        OnVipShow();
        ShowPage(false);
    }

    public void InitWithVip()
    {
        Utility.DebugLog("ShopUI.InitWithVip");
        Init();
        ShowPage(true);
    }

    /// <summary>Fills the VIP level, the top-up still needed for the next level and the level rows.</summary>
    public void OnVipShow()
    {
        LangManager lang = Globals.Instance.LangManager;
        VipInfo vip = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro.m_VipInfo;
        VipData[] levels = Globals.Instance.OtherDataManager.m_VipsData;
        m_VipLabel.text = lang.GetStringWithArgs(467, vip.level.ToString(), vip.exp.ToString());
        // The entry after the current level is read at index vip.level + 1; when that index is
        // past the end, text 476 is shown instead.
        VipData next = vip.level + 1 < levels.Length ? levels[vip.level + 1] : null;
        m_VipExpLabel.text = next != null
            ? lang.GetStringWithArgs(468, (next.m_Gold - vip.exp).ToString(), next.m_VipLevel.ToString())
            : lang.GetString(476);
        // The level rows are built only while the grid is empty, so later refreshes update the two
        // labels without adding duplicate rows.
        if (m_VipGrid.transform.childCount == 0)
        {
            foreach (VipData d in levels)
            {
                GameObject go = Instantiate(Resources.Load("GUI/Shop/ItemVip")) as GameObject;
                go.name = "vip" + d.m_VipLevel;
                go.transform.parent = m_VipGrid.transform;
                go.transform.localScale = Vector3.one;
                go.transform.Find("levelLabel").GetComponent<UILabel>().text = "VIP " + d.m_VipLevel;
                go.transform.Find("descLabel").GetComponent<UILabel>().text = d.m_VipDesc;
            }
        }
    }

    public void RefreshRechargeUI()
    {
        Utility.DebugLog("ShopUI.RefreshRechargeUI");
        foreach (ItemConsume item in m_Consumes)
        {
            item.FixFirstChargeInfo();
        }
        OnVipShow();
    }

    public void OnRechargeBtnClick()
    {
        ShowPage(false);
    }

    public void OnVipBtnClick()
    {
        ShowPage(true);
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }

    private void ShowPage(bool bVip)
    {
        // Exactly one of the two pages is active at any time.
        m_RechargePage.SetActive(!bVip);
        m_VipPage.SetActive(bVip);
    }
}
