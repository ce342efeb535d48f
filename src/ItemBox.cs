/*
 * Fills one compose panel for an item. SetData writes the item's name and description, places two
 * copies of its icon and shows the owned count, then hands off to ShowMaterial. ShowMaterial lays
 * out one icon per required material and decides whether the compose button is usable.
 * ShowMaterial and SetCrackData walk the same m_needItems collection in the same order, so slot
 * N's click handler opens the detail window for the material whose icon sits in MatSlots[N]. The
 * shortage flag set during layout is what OnComposeBtnClick checks before sending the compose
 * command, so SetData must run before any click.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemBox : MonoBehaviour
{
    /// <summary>
    /// Stays -1 until SetData runs; OnComposeBtnClick treats -1 as no item and sends nothing.
    /// </summary>
    private int m_ItemID = -1;
    public UILabel NameLabel;
    public UILabel DescLabel;
    public UIButton ComposeBtn;
    public GameObject IconSlot;
    public GameObject IconSlotTarget;
    public GameObject[] MatSlots;
    public UISprite sprite0;
    /// <summary>
    /// Detail window for one material, assigned in SetData and shown by SetCrackData; slot clicks
    /// before SetData have no window to open.
    /// </summary>
    private ItemCrackInfoUI subWnd;
    private ItemData m_Data;
    public UILabel curItemNumLabel;
    public UILabel explodeCardLabel;
    public UISprite combinArrow;
    /// <summary>
    /// Starts true and is cleared by ShowMaterial as soon as any material count falls short; it
    /// both sets ComposeBtn's enabled state and guards OnComposeBtnClick.
    /// </summary>
    private bool m_bEnough = true;
    /// <summary>
    /// Holds the required count of the last material enumerated, since ShowMaterial overwrites it
    /// on each pass.
    /// </summary>
    private int m_CombinNeedItemNum = -1;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetData( ItemData data, ItemCrackInfoUI _subWnd )
    {
        Actor act = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mainPro = act.m_property.m_mainPro;

        m_Data = data;
        m_ItemID = data.m_itemId;
        // Square-bracket hex prefixes are NGUI colour tags that colour the text after them.
        NameLabel.text = "[ffff00]" + data.m_itemName;
        DescLabel.text = "[00ff00]" + data.m_itemDesc;

        {
            // A fresh icon object is requested here and again for IconSlotTarget below, since one
            // GameObject can have only one parent.
            GameObject icon = Globals.Instance.IconManager.GetItemIcon( data.m_ItemIcon );
            if( icon )
            {
                icon.transform.parent = IconSlot.transform;
                icon.transform.localPosition = new Vector3(0, 0, -1);
                UISprite sp = icon.GetComponent<UISprite>();
                if(sp != null)
                {
                    sp.MakePixelPerfect();
                }
            }

            // Owned count of the item itself, written into the slot's child label named num if the
            // prefab has one.
            int curItemNum = mainPro.GetItemNum(m_ItemID);       
            Transform itemNum = IconSlot.transform.Find("num");
            if( itemNum )
            {
                UILabel label = itemNum.GetComponent<UILabel>();
                if ( label )
                {
                    label.text = "[fff900]" + curItemNum.ToString();
                }
            }
        }

        subWnd = _subWnd;

        // Runs before the target icon and count label are filled; it sets m_bEnough and may hide
        // the target slot for items without a recipe.
        ShowMaterial( data );

        {
            GameObject icon = Globals.Instance.IconManager.GetItemIcon( data.m_ItemIcon );
            if( icon )
            {
                icon.transform.parent = IconSlotTarget.transform;
                icon.transform.localPosition = new Vector3(0, 0, -1);
                UISprite sp = icon.GetComponent<UISprite>();
                if(sp != null)
                {
                    sp.MakePixelPerfect();
                }
            }
        }

        int curItemNumA = mainPro.GetItemNum(m_ItemID);
        string curItemNumStr = curItemNumA.ToString();
        string[] args = new string[1];
        args[0] = "[ffff00]" + curItemNumStr + "[ffffff]";
        // Lang string 221 is formatted with the yellow owned count as its only argument; owning 3
        // passes [ffff00]3[ffffff].
        curItemNumLabel.text = "[ffffff]" + Globals.Instance.LangManager.GetStringWithArgs(221, args);
    }

    void ShowMaterial( ItemData data )
    {
        ItemManager itemManager = Globals.Instance.ItemManager;
        Actor act = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mainPro = act.m_property.m_mainPro;

        // index pairs each recipe entry with MatSlots[index] and with the OnSlotNClick handlers,
        // which cover indexes 0 to 4.
        int index = 0;
        foreach( KeyValuePair<int, int> kvp in data.m_needItems )
        {
            ItemData itemData = itemManager.GetItemData( kvp.Key );
            // A material with no ItemData gets no icon, but its count label and the shortage check
            // below still run.
            if( null!=itemData )
            {
                GameObject icon = Globals.Instance.IconManager.GetItemIcon( itemData.m_ItemIcon );
                if( icon )
                {
                    icon.transform.parent = MatSlots[index].transform;
                    icon.transform.localPosition = new Vector3(0, 0, -1);
                    UISprite sp = icon.GetComponent<UISprite>();
                    if(sp != null)
                    {
                        sp.MakePixelPerfect();
                    }
                }
            }

            int curItemNum = mainPro.GetItemNum( kvp.Key );
            // Example: needing 5 and owning 3 clears m_bEnough, so one short material disables
            // composing for the whole recipe.
            if( curItemNum < kvp.Value )
            {
                m_bEnough = false;
            }

            Transform itemNum = MatSlots[index].transform.Find("num");
            if( itemNum )
            {
                UILabel label = itemNum.GetComponent<UILabel>();
                if ( label )
                {
                    label.text = ((curItemNum>=kvp.Value) ? "[ffffff]" + curItemNum : "[ff0000]0");
                }
            } 

            m_CombinNeedItemNum = kvp.Value;
            // explodeCardLabel is rewritten on every pass, so after the loop it shows owned/needed
            // for the last material, e.g. a red 3 then /5 when owning 3 of 5.
            string curItemNumStr = (curItemNum >= kvp.Value) ? "[ffff00]" + curItemNum : "[ff0000]" + curItemNum;
            explodeCardLabel.text = curItemNumStr + "[ffffff]/" + m_CombinNeedItemNum;
            
            ++index;
        }

        if( null != ComposeBtn )
        {
            ComposeBtn.isEnabled = m_bEnough;
            // Items with id 1000 or above and an empty recipe hide the compose button, first
            // material slot, target icon, arrow, count label and sprite0.
            if (data.m_itemId >= 1000 && data.m_needItems.Count == 0)
            {
                ComposeBtn.gameObject.SetActiveRecursively(false);
                MatSlots[0].SetActiveRecursively(false);
                IconSlotTarget.gameObject.SetActiveRecursively(false);
                combinArrow.gameObject.SetActiveRecursively(false);
                explodeCardLabel.gameObject.SetActiveRecursively(false);
                sprite0.gameObject.SetActiveRecursively(false);
            }
        }
    }

    public void OnComposeBtnClick()
    {
        // Refuses before SetData has run or while any material is short.
        if( -1==m_ItemID || false==m_bEnough )
            return;

        NetSender.Instance.SendItemComposeCmd( m_ItemID );

        string[] vals = new string[1];
        vals[0] = "" + m_ItemID;
        Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.ComposeTreasure, vals);
        // Disabled right after sending so a second click cannot resend; nothing in this class
        // enables it again.
        ComposeBtn.isEnabled = false;
    }

    void SetCrackData( int id )
    {
        ItemManager itemManager = Globals.Instance.ItemManager;

        int index = 0;
        // Counts entries in the same order ShowMaterial used, so id picks the material shown in
        // MatSlots[id]; an id past the last entry opens nothing.
        foreach( KeyValuePair<int, int> kvp in m_Data.m_needItems )
        {
            if( index == id )
            {
                ItemData itemData = itemManager.GetItemData( kvp.Key );
                ItemCrackInfo crackInfo = new ItemCrackInfo();
                crackInfo.m_ItemData = itemData;
                // Activates the detail window and fills it from an ItemCrackInfo that carries only
                // the material's ItemData.
                subWnd.gameObject.SetActiveRecursively(true);
                subWnd.SetData( crackInfo );
                break;
            }
            ++index;
        }
    }


    public void OnSlot0Click()
    {
        SetCrackData(0);
    }
    public void OnSlot1Click()
    {
        SetCrackData(1);
    }
    public void OnSlot2Click()
    {
        SetCrackData(2);
    }
    public void OnSlot3Click()
    {
        SetCrackData(3);
    }
    public void OnSlot4Click()
    {
        SetCrackData(4);
    }

}
