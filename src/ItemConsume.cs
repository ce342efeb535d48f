/*
 * Backs one purchase entry: clicking asks PaymentManager to pay for the inspector-set m_PriceID
 * and logs that id to analytics only when payment starts. SetData fills the three labels and greys
 * out entries whose state is 1. FixFirstChargeInfo rewrites the labels once the player has any VIP
 * experience or level, and Init sets the default description. Start recolours the pay button as
 * enabled and clears m_IsEnable; Init and DisableBackground set it again.
 */
using System;
using System.Text;
using UnityEngine;

public class ItemConsume : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel DescLabel;
    public UILabel DescLabel1;
    public UIImageButton Background;
     public UIButton m_PayBtn;
     /// <summary>
     /// Read by OnClick; SetData does not change it.
     /// </summary>
     public int m_PriceID;
     int m_AddValueID = -1;
     int m_State = -1;
     private bool m_IsEnable;
    private string kProductID = "YOUR_PRODUCT_ID";
    public UIAtlas m_Atlas;

    void Start()
    {
        if (m_PayBtn != null)
        {
            SetBtnEnable(m_PayBtn, true);
        }
        m_IsEnable = false;
    }

     void Update()
     {

     }

    public void Init()
    {
        if (DescLabel != null)
        {
            DescLabel.text = Globals.Instance.LangManager.GetString(163);
        }
        m_IsEnable = true;
    }

     public void FixFirstChargeInfo()
     {
         bool bFirstCharge = false;

         Actor act = Globals.Instance.PlayerManager.GetMainPlayer();
         PlayerPropertyMain mainPro = act.m_property.m_mainPro;
         // Any VIP experience or level counts as already charged, so the X2 marker is removed from
         // the name and lang string 287 replaces the description.
         if (mainPro.m_VipInfo.exp > 0 || mainPro.m_VipInfo.level > 0)
         {
             bFirstCharge = true;
         }

         if (bFirstCharge)
         {
             if (NameLabel != null)
             {
                 NameLabel.text = NameLabel.text.Replace("X2", string.Empty);
             }
             if (DescLabel != null)
             {
                 DescLabel.text = Globals.Instance.LangManager.GetString(287);
             }
         }
     }

     public void SetData(string name, string desc, string desc1, int id, int state)
    {
        NameLabel.text = name;
        DescLabel.text = desc;
        DescLabel1.text = desc1;
        m_AddValueID = id;
        m_State = state;

        // State 1 turns off the Background collider and greys it; any other state makes it
        // clickable.
        if (state == 1)
        {
            DisableBackground(false);
        }
        else
        {
            DisableBackground(true);
        }
    }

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

    public void CallPay(int id)
    {
        // Analytics records the id only when Paying returns true.
        if (Globals.Instance.PaymentManager.Paying(id))
        {
            Globals.Instance.DataAnalysisManager.CollectRechangeMoneyID(id);
        }
    }

    public void OnClick()
    {
        Utility.DebugLog(">>>>>>>OnClick()", null);
        CallPay(m_PriceID);
    }

    private void SetBtnEnable(UIButton btn, bool flag)
    {
        Color defaultColor = btn.defaultColor;
        Color disabledColor = btn.disabledColor;
        UISprite[] sprites = btn.GetComponentsInChildren<UISprite>();
        btn.isEnabled = flag;
        foreach (UISprite sprite in sprites)
        {
            // The sprite named Background keeps its colour; every other child sprite takes the
            // button's default or disabled colour.
            if (sprite.name != bkName)
            {
                if (flag) sprite.color = defaultColor;
                else sprite.color = disabledColor;
            }
        }
    }

    private const string bkName = "Background";
}
