/*
 * Shows the main player's name, level, VIP level, gold, silver, mail and chat counts, energy and
 * experience bars and PvP tokens on the main screen. Start registers it as an observer of the main
 * player and OnDestroy unregisters it; each Refresh notification calls OnShow, which redraws
 * everything from the player's properties. Buying energy opens a tip dialog whose confirm callback
 * sends the buy command. While energy differs from the level's maximum, Update shows a countdown
 * and a coroutine takes turns fading the energy label and the countdown label.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIMainInfo : MonoBehaviour, IObserver
{
	public UILabel m_EnergyLabel;
	public UILabel m_Gold;
	public UILabel m_Siver;
	public UILabel m_NameLabel;
	public UILabel m_ExpLabel;
	public UILabel CooldownLabel;
	public UILabel m_MailNum;
	public UILabel m_TalkNum;
	public UILabel worldTalkLabel;
	public ImageNumGroup m_LevelNum;
	public ImageNumSprite m_vip1;
	public ImageNumGroup m_vip2;
	public UIButton m_BtnAddEnergy;
	public UISlider EnergySlider;
	public UISlider ExpSlider;
	public GameObject[] TokenSlots;
	public UISprite IAPBtnSprite;
	public UIAtlas PvPAtlas;

	private PlayerPropertyMain m_pm;
	/// <summary>
	/// Starts true and is reset by OnShow to whether energy differs from the level's maximum. It
	/// gates the countdown in Update, the add-energy button and the fading coroutine.
	/// </summary>
	private bool m_bCoolDown = true;
	/// <summary>
	/// Set when OnShow runs on an inactive object, since a coroutine can't be started there; Update
	/// starts the fade once the object runs again.
	/// </summary>
	private bool isNeedShowCoolDownTwinkleinUpdate;
	private bool isInRefresh;

	// Use this for initialization
	void Start()
	{
		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer();
		m_pm = actor.m_property.m_mainPro;
		actor.Register(this);

		// Only the x axis is stretched by the global width factor.
		transform.localScale = new Vector3(Globals.Instance.WidthScale, 1, 1);

		CooldownLabel.alpha = 0;
		worldTalkLabel.text = string.Empty;

		//refresh icon
		bool isActivated = false;
		PlayerPropertyMain p = actor.m_property.m_mainPro;
		// The shop button sprite depends on whether the player has any VIP experience or level;
		// OnShow repeats this choice on every refresh.
		if (p.m_VipInfo.exp > 0 || p.m_VipInfo.level > 0)
			isActivated = true;

		if (isActivated)
		{
			if (IAPBtnSprite != null)
			{
				IAPBtnSprite.spriteName = "chongzhi";
				IAPBtnSprite.MakePixelPerfect();
			}
		}
		else
		{
			if (IAPBtnSprite != null)
			{
				IAPBtnSprite.spriteName = "chongzhishuangbei";
				IAPBtnSprite.MakePixelPerfect();
			}
		}
	}

	void Update()
	{
		if (m_pm && m_bCoolDown)
		{
			// Seconds left in a 180-second cycle: the time's remainder within 180000 ms, converted
			// to seconds, is subtracted from 180. Example: 200000 ms gives 20000 ms, which is 20
			// s, so 160 is shown.
			int left = (int)(180d - m_pm.CurTimeMillisecond % 180000d / 1000d);
			if (left >= 0)
			{
				CooldownLabel.text = Globals.Instance.FormatTime(left);
			}
		}

		if (isNeedShowCoolDownTwinkleinUpdate && gameObject != null)
		{
			isNeedShowCoolDownTwinkleinUpdate = false;
			OnEnergyAndCoolDownTwinkle();
		}
	}

	/// <summary>
	/// Hides object.GetType() and reports which observer kind this panel is.
	/// </summary>
	public ObserverType GetType()
	{
		return ObserverType.OT_MainInfo;
	}

	public void Refresh(IObservable obs, int id)
	{
		OnShow();
	}

	public void OnMailBtnClick()
	{
		NetSender.Instance.SendMailGetList();
	}

	public void OnShopBtnClick()
	{
		Globals.Instance.GUIListener.OnShopUIShow();
	}

	public void OnAddEnergyBtnClick()
	{
		// Does nothing when energy equals the maximum.
		if (!m_bCoolDown)
		{
			return;
		}

		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyMain p = actor.m_property.m_mainPro;
		// Purchases are capped at 20. If the VIP level's free buy count exceeds purchases so far,
		// the buy is free; otherwise the price is taken from the next purchase number. Example:
		// count 3 with m_BuyTimes 2 looks up the price for purchase 4.
		if (p.m_EnergyInfo.count < 20)
		{
			VipInfo vip = p.m_VipInfo;
			OtherDataManager dataMgr = Globals.Instance.OtherDataManager;
			AddValueData data = dataMgr.GetEnergyCostData(vip.level);
			if (data != null && data.m_BuyTimes > p.m_EnergyInfo.count)
			{
				Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.BuyEnergyFree, null);
				Globals.Instance.GUIListener.tipsUI.m_OnConfirmClick = () =>
				{
					NetSender.Instance.SendBuyEnergyCmd();
				};
			}
			else
			{
				data = Globals.Instance.OtherDataManager.GetEnergyCostDataByTimes(p.m_EnergyInfo.count + 1);
				Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.BuyEnergyCost, null);
				Globals.Instance.GUIListener.tipsUI.m_OnConfirmClick = () =>
				{
					// The lambda captures data, so the price is read when the player confirms.
					StartCoroutine(CheckBuyEnergyCost(data.m_BuyPrice));
				};
			}
		}
		else
		{
			Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.BuyEnergyNoTimes, null);
		}
	}

	/// <summary>
	/// Compares the price with the sum of both gold fields. On a shortfall it shows the
	/// not-enough-gold tip after 0.1 s. Otherwise it sends the buy command and records the cost
	/// with the analytics manager.
	/// </summary>
	IEnumerator CheckBuyEnergyCost(int cost)
	{
		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyMain p = actor.m_property.m_mainPro;
		if (cost > p.m_gold1 + p.m_gold2)
		{
			yield return new WaitForSeconds(0.1f);
			Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.GoldNotEnough, null);
		}
		else
		{
			NetSender.Instance.SendBuyEnergyCmd();
			Globals.Instance.DataAnalysisManager.CollectBuyEnergyCost(cost);
		}
	}

	public void OnShow()
	{
		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyMain p = actor.m_property.m_mainPro;
		PlayerPropertyMail pm = actor.m_property.m_MailPro;
		PlayerPropertyPvp pp = actor.m_property.m_PvpPro;
		m_NameLabel.text = p.m_name;
		m_LevelNum.m_Num = p.m_level;


		// Levels below 10 use the single-digit sprite; 10 and up use the digit group. Exactly one
		// of the two stays active.
		if (p.m_VipInfo.level < 10)
		{
			m_vip1.gameObject.SetActiveRecursively(true);
			m_vip1.m_Num = p.m_VipInfo.level;
			m_vip2.gameObject.SetActiveRecursively(false);
		}
		else
		{
			m_vip1.gameObject.SetActiveRecursively(false);
			m_vip2.gameObject.SetActiveRecursively(true);
			m_vip2.m_Num = p.m_VipInfo.level;
		}

		m_MailNum.text = pm.m_MailNumInfo.m_unreadNum.ToString();
		m_Gold.text = (p.m_gold1 + p.m_gold2).ToString();
		m_Siver.text = p.m_silver.ToString();

		// Level data is looked up by level minus one. If none is found, the energy and experience
		// displays and m_bCoolDown keep their previous values.
		LevelData data = Globals.Instance.LevelManager.GetLevelData(p.m_level - 1);
		if (data != null)
		{
			m_bCoolDown = (p.m_energy != data.maxEnergy);
			m_EnergyLabel.text = p.m_energy + "/" + data.maxEnergy;
			EnergySlider.sliderValue = (float)p.m_energy / data.maxEnergy;

			m_ExpLabel.text = p.m_exp + "/" + data.needExp;
			ExpSlider.sliderValue = (float)p.m_exp / data.needExp;
		}

		ShowToken(pp.m_Token);

		if (!m_bCoolDown)
		{
			m_BtnAddEnergy.isEnabled = false;
		}
		else
		{
			m_BtnAddEnergy.isEnabled = true;
		}

		// Starting a coroutine needs an active object, so otherwise the fade is deferred through
		// the flag.
		if (gameObject.active)
		{
			OnEnergyAndCoolDownTwinkle();
		}
		else
		{
			isNeedShowCoolDownTwinkleinUpdate = true;
		}

		m_TalkNum.text = Globals.Instance.TalkMsgManager.getUnreadNum().ToString();

		//refresh icon
		bool isActivated = false;
		if (p.m_VipInfo.exp > 0 || p.m_VipInfo.level > 0)
			isActivated = true;

		if (isActivated)
		{
			if (IAPBtnSprite != null)
			{
				IAPBtnSprite.spriteName = "chongzhi";
				IAPBtnSprite.MakePixelPerfect();
			}
		}
		else
		{
			if (IAPBtnSprite != null)
			{
				IAPBtnSprite.spriteName = "chongzhishuangbei";
				IAPBtnSprite.MakePixelPerfect();
			}
		}
	}

	void ClearTokenSlot()
	{
		// Assumes at least three slots. DestroyImmediate empties each slot at once, so ShowToken
		// can add fresh sprites in the same frame.
		for (int i = 0; i < 3; ++i)
		{
			Transform t = TokenSlots[i].transform.Find("Token");
			if (t)
			{
				DestroyImmediate(t.gameObject);
			}
		}
	}

	void ShowToken(int tokenpoint)
	{
		ClearTokenSlot();

		// Adds one sprite per token point, using entry 21 of the PvP atlas. The point count must
		// not exceed the number of slots.
		for (int i = 0; i < tokenpoint; ++i)
		{
			UISprite Token = NGUITools.AddSprite(TokenSlots[i].gameObject, PvPAtlas, PvPAtlas.spriteList[21].name);
			if (Token != null)
			{
				Token.name = "Token";
				Token.MakePixelPerfect();
			}
		}
	}

	public void OnDestroy()
	{
		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer();
		actor.Unregister(this);
	}

	void OnEnergyAndCoolDownTwinkle()
	{
		if (m_bCoolDown)
		{
			// Stopping and then starting by name restarts the fade from its initial 2-second wait.
			StopCoroutine("DoEnergyAndCoolDownTwinkle");
			StartCoroutine("DoEnergyAndCoolDownTwinkle");
		}
		else
		{
			StopCoroutine("DoEnergyAndCoolDownTwinkle");
			CooldownLabel.alpha = 0;
			m_EnergyLabel.alpha = 1;
		}
	}

	/// <summary>
	/// Alpha changes by about 1 per second. On the first pass the energy label fades out from 1,
	/// then after 0.5 s the countdown label fades in and out. bFlag ends false, so each later pass
	/// fades the energy label in and back out before the countdown label's turn.
	/// </summary>
	private IEnumerator DoEnergyAndCoolDownTwinkle()
	{
		yield return new WaitForSeconds(2);

		CooldownLabel.alpha = 0;
		m_EnergyLabel.alpha = 1;
		float alpha = 1;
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

				m_EnergyLabel.alpha = alpha;
				if (bFlag && alpha <= 0)
				{
					bFlag = true;
					break;
				}
				else if (!bFlag && alpha >= 1)
				{
					bFlag = true;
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

				CooldownLabel.alpha = alpha;
				if (!bFlag && alpha <= 0)
				{
					bFlag = false;
					break;
				}
				else if (bFlag && alpha >= 1)
				{
					bFlag = false;
				}

				yield return 0;
			}

			yield return 0;
		}
	}

	public void OnTalkBtnClick()
	{
		// -1 means no unread private message, so world chat opens; otherwise private chat opens
		// with the unread sender's id and name.
		if (Globals.Instance.TalkMsgManager.getUnreadID() == -1)
		{
			Globals.Instance.GUIListener.OnTalkUIShow(TalkUI.UIType.WorldTalk, -1, string.Empty);
		}
		else
		{
			Globals.Instance.GUIListener.OnTalkUIShow(TalkUI.UIType.PrivateTalk, Globals.Instance.TalkMsgManager.getUnreadID(), Globals.Instance.TalkMsgManager.getUnreadName());
		}
	}

	public void updateWorldTalkBar(string msg)
	{
		worldTalkLabel.text = msg;
	}

	//金手
	public void onGoldenHandBtn()
	{
		Globals.Instance.GUIListener.OnGoldenHandUIShow();
	}

	//争霸排行榜
	public void onMainRankBtn()
	{
		NetSender.Instance.SendHegemonyRefresh(-3);
	}

	public void onIAPBtn()
	{
		Globals.Instance.GUIListener.OnShopUIShow();
	}
}
