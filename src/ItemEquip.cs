/*
 * Fills one equipment list entry from an ItemInfo. SetData looks up the item record by the item
 * id, writes the held count into labelNum and LabelLevel, and writes the name into lableName. It
 * parents a newly created icon under iconSlot. It then lists up to four non-zero equipment effects
 * in labelProp, in effect-index order.
 */
using UnityEngine;

public class ItemEquip : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {	
	}
	
	// Update is called once per frame
	void Update ()
    {	
	}

	private string m_equipName;
	private int m_holdNum;
	
	//ui 绑定
	public UILabel lableName;
	public UILabel labelNum;
	public UILabel LabelLevel;
	public UILabel[] labelProp;
	public GameObject iconSlot;


	//item 数据绑定
	public void SetData(ItemInfo info)
	{
		ItemData itemdata = Globals.Instance.ItemManager.GetItemData(info.m_ItemID);
		EquipData item = Globals.Instance.EquipManager.GetEquipData(info.m_ItemID);
		// The bracketed hex codes are NGUI colour tags. The surrounding text is white and the
		// count is yellow, so a count of 3 passes "[ffff00]3[ffffff]" into string 221.
		labelNum.text = "[ffffff]" + Globals.Instance.LangManager.GetStringWithArgs(221, "[ffff00]"+info.m_num.ToString ()+"[ffffff]");

		lableName.text = itemdata.m_itemName;
		LabelLevel.text = info.m_num.ToString ();

		GameObject icon =  Globals.Instance.CreateCardHelper.CreateEquipIcon(itemdata.m_ItemIcon,null,0,4);
		if(icon)
		{
			icon.transform.parent = iconSlot.transform;
			icon.transform.localPosition = new Vector3(0,0,-0.5f);
		}

		//装备效果
		var effects = EquipHelper.GetSingleEquipEffect(info.m_ItemID, 1);
		// All four labels are blanked first, so a reused entry shows no stale effects. labelProp
		// needs at least four entries.
		labelProp[0].text = string.Empty;
		labelProp[1].text = string.Empty;
		labelProp[2].text = string.Empty;
		labelProp[3].text = string.Empty;
		// n counts the labels already filled and is independent of i. For example, effects
		// {0,5,0,8} put string 243 "+5" into labelProp[0] and string 245 "+8" into labelProp[1].
		// Indices above 8 write nothing and leave n unchanged.
		int n = 0;
		
		for (int i = 0; i < effects.Count; ++i)
		{
			if (n >= 4)
			{
				break;
			}
			
			if (effects[i] == 0)
			{
				continue;
			}
			
			switch (i)
			{
				case 0:
					labelProp[n].text = Globals.Instance.LangManager.GetString(242) + " [00ff00]+"+ effects[i];
					n++;
					break;
				case 1:
					labelProp[n].text = Globals.Instance.LangManager.GetString(243) + " [00ff00]+"+ effects[i];
					n++;
					break;
				case 2:
					labelProp[n].text = Globals.Instance.LangManager.GetString(244) + " [00ff00]+"+ effects[i];
					n++;
					break;
				case 3:
					labelProp[n].text = Globals.Instance.LangManager.GetString(245) + " [00ff00]+"+ effects[i];
					n++;
					break;
				case 4:
					labelProp[n].text = Globals.Instance.LangManager.GetString(246) + " [00ff00]+"+ effects[i];
					n++;
					break;
				case 5:
					labelProp[n].text = Globals.Instance.LangManager.GetString(247) + " [00ff00]+" + effects[i];
					n++;
					break;
				case 6:
					labelProp[n].text = Globals.Instance.LangManager.GetString(248) + " [00ff00]+"+ effects[i];
					n++;
					break;
				case 7:
					labelProp[n].text = Globals.Instance.LangManager.GetString(249) + " [00ff00]+"+ effects[i];
					n++;
					break;
				case 8:
					labelProp[n].text = Globals.Instance.LangManager.GetString(280) + " [00ff00]+"+ effects[i];
					n++;
					break;
			}
		}

	}

	public void OnClick()
	{

	}



}
