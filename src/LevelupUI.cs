/*
 * Shows the level-up window. Init fills the text with the old and new stats and starts
 * DoGlareSpriteShow. The glare animation keeps running until a click on the window destroys it.
 */
using UnityEngine;
using System.Collections;

public class LevelupUI : CommonUI
{
    public UILabel DescLabel;
    public UILabel LeftLabel;
    public UILabel RightLabel;
	public GameObject m_Slot;
	public GameObject m_Slot2;
	public UIAtlas m_Atlas;
	public UILabel m_StrLabel;
	public UILabel m_StrActivity;
    private bool isNeedShare = false;

    // Use this for initialization
    void Start()
    {
        isNeedShare = false;
        transform.localScale = new Vector3(Globals.Instance.WidthScale, 1.0f, 1.0f);
    }
	
    // Update is called once per frame
    void Update()
    {
    }

    public void Init(int curLevel, int level, int energy)
    {
        Utility.DebugLogWarning("curLevel:"+curLevel +" level:"+level +" energy:"+energy);
        m_Slot2.SetActiveRecursively(false);
		Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyMain mainPro = mainPlayer.m_property.m_mainPro;

        // Only levels that are multiples of 10, such as 20, turn on the share flag.
        if(level%10 == 0)
        {
            isNeedShare = true;
        }
        // Only the first of the seven arguments is filled, with the new level.
        string[] descArgs = new string[7];
        descArgs[0] = level.ToString();
        DescLabel.text = Globals.Instance.LangManager.GetStringWithArgs(49, descArgs);
        m_StrLabel.text = Globals.Instance.LangManager.GetString(25) + "\n" + Globals.Instance.LangManager.GetString(160) + "\n" + Globals.Instance.LangManager.GetString(148);

        string leftStr = energy.ToString();
        Utility.DebugLogWarning("pm.m_VipInfo.level:"+mainPro.m_VipInfo.level);		
		VipData vipData = Globals.Instance.OtherDataManager.GetVipData(mainPro.m_VipInfo.level);
		
        // Level data is indexed from zero, so level 5 reads entry 4. Slots are the level's base
        // slots plus the VIP bonus, for example 30 + 5 = 35.
        LevelData levelData = Globals.Instance.LevelManager.GetLevelData(curLevel-1);
        if(levelData != null)
        {    
            leftStr = leftStr+ "\n" +( levelData.baseSlots+vipData.m_MaxSlot).ToString();
            leftStr = leftStr+"\n" + levelData.leaderShip.ToString();
        }
        LeftLabel.text = leftStr;
        // The new values use an NGUI green colour tag. If the new level has no data, only that tag
        // is left.
        string rightStr = "[00ff00]";
        //具体升级描
        LevelData data = Globals.Instance.LevelManager.GetLevelData(level - 1);
        if (data != null)
        {
            rightStr += data.maxEnergy.ToString();
            rightStr = rightStr + "\n" + ( data.baseSlots+vipData.m_MaxSlot);
        }
		
		// 活力的
		if (data != null)
			rightStr = rightStr+"\n" + data.leaderShip.ToString();
        
        RightLabel.text = rightStr;
		
		StartCoroutine(DoGlareSpriteShow());
    }
	
	IEnumerator DoGlareSpriteShow()
	{
		yield return new WaitForSeconds(0.3f);
		
		// After a 0.3 second delay, adds a sprite drawn from the atlas's first sprite and scales
		// it to 500 by 500.
		UISprite spr = NGUITools.AddSprite(m_Slot.gameObject, m_Atlas, m_Atlas.spriteList[0].name);
		
		if(spr)
		{
			spr.MakePixelPerfect();
			spr.transform.localScale = new Vector3(500f,500f,0f);
			spr.transform.localPosition = new Vector3(0f,0f,0f);
		}
		
		// Alpha rises by twice the frame time, so it is fully shown after about half a second. The
		// sprite also turns 100 degrees per second. The loop never ends on its own and stops only
		// when the window is destroyed.
		float alpha = 0.0f;
		while(true)
		{
			alpha += Time.deltaTime * 2.0f;
			if(alpha > 1.0f)
				alpha = 1.0f;
			
			spr.alpha = alpha;
			spr.transform.Rotate( - Vector3.forward * (Time.deltaTime * 100.0f));
			yield return 0;
		}
	}


    /// <summary>
    /// Reports true to whoever registered the close callback.
    /// </summary>
    public override void OnClose()
    {
        if (m_OnCommonUIClose != null)
        {
            m_OnCommonUIClose(true);
        }
    }


	public void OnClick()
	{
		Destroy(this.gameObject);
	}
}
