/*
 * Counts how many units of one owned item are offered to the refine screen. Init reads the owned
 * total and shows the icon. Each click adds one unit through eru.AddMaterial unless all are used
 * or eru reports its material or star limit, and the cancel handler removes one through
 * eru.RemoveMaterial.
 */
using UnityEngine;

public class ItemRefineMaterial : MonoBehaviour {
		public  UILabel	LabelState;
		//	选中状态显示
		public UISprite	selectedSprite;
		//	取消按钮		
		public UIButton	canelBtn;
		//	refine ui
		public	EquipRefineUI	eru;
	
		/// <summary>
		/// Kept between 0 and itemTotalNum, and the label shows added/total, e.g. 2/5, or just the
		/// total at 0.
		/// </summary>
		int	addToRefineNum = 0;
		int itemTotalNum = 0;
		int	itemId = 0;
		
		//	Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
		
		//	初始化 可精炼材料数据
		public void	Init(int equipID)
		{
			itemId = equipID;
			
			Actor	LocalPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
			PlayerPropertyMain	propMain = LocalPlayer.m_property.m_mainPro;
		
			ItemData item = Globals.Instance.ItemManager.GetItemData(equipID);	//	待强化材料
		
			itemTotalNum = propMain.GetItemNum(equipID);
			addToRefineNum = 0;
			
			LabelState.text = itemTotalNum.ToString();
			
			selectedSprite.gameObject.active = false;
			canelBtn.gameObject.active = false;
			
			GameObject equipIcon = Globals.Instance.CreateCardHelper.CreateEquipIcon(
                item.m_ItemIcon, null, 0, item.m_typeData.m_itemType);
			if(equipIcon)
			{
				equipIcon.transform.parent = this.gameObject.transform;
				equipIcon.transform.localPosition = new Vector3(0,0,0);	
			}
		}
		
		//	取消精炼材料数据
		void	OnCanelClick()
		{
			// Ignored at 0, and reaching 0 again hides the cancel button and the selection mark.
			if (addToRefineNum > 0)
			{
				--addToRefineNum;
				
				if(addToRefineNum > 0)
				{
					LabelState.text = addToRefineNum + "/" + itemTotalNum;
				}
				else
				{
					LabelState.text = itemTotalNum.ToString();
				}
			
				//	更新精炼装备UI显示数据
				eru.RemoveMaterial(itemId);
				
				//	界面状态修改
				if(addToRefineNum == 0)
				{
					canelBtn.gameObject.active = false;
					
					selectedSprite.gameObject.active = false;
				}
			}
		}
		
		//	取消选中状态
		public void		cancelClickedState()
		{
			// Only hides the marks, leaving the added count and eru as they are.
			canelBtn.gameObject.active = false;
			selectedSprite.gameObject.active = false;		
		}

		//	追加 精炼材料数据
		void	OnClick()
		{
			// Limits are checked before anything changes, so a refused click leaves the count and
			// label untouched.
			if(addToRefineNum < itemTotalNum)
			{
				//	限定选择材料个数已达上限
				if (eru.refineMaterialMax)
				{
					Globals.Instance.GUIListener.OnTipSpeedUpIShow(
							TipSpeedUp.TipSpeedupType.SelectMaterialFull);
					return;
				}
				
				//	限定精炼后装备星级不能超过5级
				if (eru.equipStarFull)
				{
					Globals.Instance.GUIListener.OnTipSpeedUpIShow(
							TipSpeedUp.TipSpeedupType.EquipRefineFull);
					return;
				}

				//	取消按钮 激活
				canelBtn.gameObject.active = true;
				
				addToRefineNum++;
		
				LabelState.text = addToRefineNum + "/" + itemTotalNum;
			
				eru.AddMaterial(itemId);
			}
		}
}
