/*
 * Shows one inventory entry that is either an equipment fragment or a material, chosen by the
 * ItemEquipDebirsType passed to SetData. For fragments it shows the fragment next to the equipment
 * it forms and the owned count against the count needed, and it enables the combine button only
 * when enough are owned. For materials it shows the item description instead. SetData stores the
 * item ID that OnCombinClick later uses to send the compose request.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemEquipDebris : MonoBehaviour
{
    public GameObject panelDebris;
    public GameObject panelMaterial;
    public GameObject iconSlot;
    public GameObject tranSlotLeft;
    public GameObject tranSlotRight;
    public UILabel labelTrans;
    public UILabel labelName;
    public UILabel labelNum;
    public UILabel labelMaterial;

    public UIButton combineBtn;

    public enum ItemEquipDebirsType
    {
        ItemEquipDebris,
        ItemEquipMerail,
    }
    public ItemEquipDebirsType m_Type;
	
    /// <summary>
    /// Set by SetData; OnCombinClick looks the item up again by this ID.
    /// </summary>
    private int m_ItemID;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData(ItemEquipDebirsType type, ItemInfo info)
    {
        m_ItemID = info.m_ItemID;
        m_Type = type;
        ItemData itemdata = Globals.Instance.ItemManager.GetItemData(info.m_ItemID);
        EquipData equipdata = Globals.Instance.EquipManager.GetEquipData(info.m_ItemID);

        string[] args = new string[1];
        // The owned count is shown in yellow and the text after it in white, using NGUI [rrggbb]
        // colour codes.
        args[0] = "[ffff00]" + info.m_num.ToString() + "[ffffff]";
        labelNum.text = "[ffffff]" + Globals.Instance.LangManager.GetStringWithArgs(221, args);
        labelName.text = itemdata.m_itemName;

        GameObject itemIcon = null;
        // The last argument is the fragment's own item type, but a fixed 4 for materials.
        if(m_Type == ItemEquipDebirsType.ItemEquipDebris)
        {
            itemIcon = Globals.Instance.CreateCardHelper.CreateEquipIcon(itemdata.m_ItemIcon, null, 0, itemdata.m_typeData.m_itemType);
        }
        else
        {
            itemIcon = Globals.Instance.CreateCardHelper.CreateEquipIcon(itemdata.m_ItemIcon, null, 0, 4);
        }
        if (itemIcon)
        {
            itemIcon.transform.parent = iconSlot.transform;
            itemIcon.transform.localPosition = new Vector3(0, 0, -0.5f);
        }

        if (m_Type == ItemEquipDebirsType.ItemEquipDebris)
        {
            panelDebris.active = true;
            panelMaterial.active=false;



            GameObject leftIcon = Globals.Instance.CreateCardHelper.CreateEquipIcon(itemdata.m_ItemIcon, null, 0, itemdata.m_typeData.m_itemType);
            if (leftIcon)
            {
                leftIcon.transform.parent = tranSlotLeft.transform;
                leftIcon.transform.localPosition = new Vector3(0, 0, -0.5f);
                tranSlotLeft.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            }

            // A fragment's m_itemProp1 holds the ID of the equipment it combines into. That ID is
            // used below both as an equip ID and as an item ID.
            int resultEquip = itemdata.m_typeData.m_itemProp1;
            EquipData resultData = Globals.Instance.EquipManager.GetEquipData(resultEquip);

            string  resultIcon = resultData.m_EquipIcon;
            int tempColorLevel = Globals.Instance.EquipManager.GetEquipData(itemdata.m_typeData.m_itemProp1).m_ColorLvl;
            GameObject rightIcon = Globals.Instance.CreateCardHelper.CreateEquipIcon(resultIcon, null, 0, 4);
            if (rightIcon)
            {
                rightIcon.transform.parent = tranSlotRight.transform;
                rightIcon.transform.localPosition = new Vector3(0, 0, -0.5f);
                tranSlotRight.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            }





            ItemData resultItemData = Globals.Instance.ItemManager.GetItemData(resultEquip);

            // Every entry writes the same label and button, so with several needed items the last
            // one enumerated decides, and the owned count is always this fragment's m_num.
            // Example: owning 3 of 5 shows a red 3 over a white /5 and disables the button. With
            // no entries both keep their previous state.
            foreach(System.Collections.Generic.KeyValuePair<int,int> item in resultItemData.m_needItems)
            {
                int haveNum = info.m_num;
                int needNum = item.Value;
                string haveNumStr = haveNum >= item.Value ? "[ffff00]" + haveNum.ToString() : "[ff0000]" + haveNum.ToString();
                string labelString = haveNumStr + "[ffffff]/" + needNum.ToString();
                labelTrans.text = labelString;
                combineBtn.isEnabled = haveNum >= item.Value;
            }

        }
        else if (m_Type == ItemEquipDebirsType.ItemEquipMerail)
        {
            panelDebris.active = false;
            panelMaterial.active = true;              
            labelMaterial.text = itemdata.m_itemDesc;
        }
    }

    /// <summary>
    /// Sends the resulting equipment ID taken from m_itemProp1, not the fragment's own ID.
    /// </summary>
    public void OnCombinClick()
    {
        ItemData itemdata = Globals.Instance.ItemManager.GetItemData(this.m_ItemID);

        int resultEquipID = itemdata.m_typeData.m_itemProp1;

        NetSender.Instance.SendItemComposeCmd(resultEquipID);
        

    }


}
