/*
 * Builds client-side game data from config tables and drives a few UI rows, an observable actor
 * and an auto-battle toggle. The manager classes (ActiveManager, HelpManager, CardManager) load
 * each table in their constructors through Globals.Instance.BundleManager.LoadResource and
 * ProtoData, then create one holder per record through its SetData or Parse and keep it in a list,
 * array or dictionary for lookups. ItemRank and ItemTalkMsg turn given values into label text and
 * spawned icons. Actor queues notices in mNotifyInfo and sends them in LateUpdate, and starts
 * skills as child objects under a "RunningSkills" container that FindRunningSkill later searches.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------
public class ItemRank : MonoBehaviour
{
	/// <summary>
	/// One row of a ranking list; SetData sets all of these labels and fills the slots below with
	/// spawned objects.
	/// </summary>
	public UILabel m_userLV;
	public UILabel m_pvpLV;
	public UILabel m_name;
	public UILabel m_PVPLVTitle;
	public UILabel m_rankLabel;
	
	/// <summary>
	/// Holds the star icons built by ShowRankIcon; ClearRankIcon empties it before each rebuild.
	/// </summary>
	public GameObject m_rankSlot;           // 名次
	public GameObject m_iconSlot;
	/// <summary>
	/// Receives a copy of m_rankTitleSp1, Sp2 or Sp3 when the rank is 1, 2 or 3.
	/// </summary>
	public GameObject m_rankTitleSlot;      // 榜首
	
	public GameObject m_rankTitleSp1;
	public GameObject m_rankTitleSp2;
	public GameObject m_rankTitleSp3;
	
	/// <summary>
	/// m_vip1 shows VIP levels below 10 and m_vip2 shows 10 and above; SetData activates exactly
	/// one of them.
	/// </summary>
	public ImageNumSprite m_vip1;
	public ImageNumGroup m_vip2;
	
	public UISprite m_nameBk;
	// EVENTS -----------------------------
	void Start()
	{
		
	}

	void Update()
	{
		
	}
	
	/// <summary>
	/// rankType picks the title layout, and rank picks between a title prefab and text. cd must not
	/// be null because its icon and star level are read at once. Head icon and title copies are
	/// added on every call and are not removed here; only the rank icon slot is cleared first.
	/// </summary>
	public void SetData(int rankType, int vipLv, int userLV, int pvpLV, string name, CardData cd, bool bNewGuide, int rank, int leaderCardLevel = 1, int leaderCardDiamond = 0)
	{
		m_userLV.text = userLV.ToString();
		m_name.text = name;
		
		// The icon is parented to m_iconSlot and placed at z -0.5 so it draws in front of the
		// slot.
		GameObject obj = Globals.Instance.IconManager.GetHeadIcon(cd.m_CardIcon, cd.m_StarLevel, leaderCardDiamond);
		if (obj){
			obj.transform.parent = m_iconSlot.transform;
			obj.transform.localPosition = new Vector3(0,0,-0.5f);
		}

		// pvpLV is 1-based and GetPvpData takes a 0-based index, so pvpLV 3 reads entry 2. The
		// title set here stays for rankType 0 and unknown types, and is overwritten for -2, -3 and
		// -4.
		PVPData pdata = Globals.Instance.PVPManager.GetPvpData(pvpLV-1);
		if (pdata != null){
			m_PVPLVTitle.text = pdata.m_title;
		}
		// Type 0 draws ladder stars from pvpLV. Types -2 and -3 show string 294 followed by
		// userLV. Type -4 shows VIP text. All three negative types also centre the name on its
		// background.
		switch(rankType)
		{
		case 0: // 天梯榜
			ShowRankIcon(pvpLV);
			break;
		case -2: // 玩家等级
			m_PVPLVTitle.text = Globals.Instance.LangManager.GetString(294) + userLV;
			m_PVPLVTitle.transform.localPosition = new Vector3(-100, -25, -1);
			m_name.pivot = UIWidget.Pivot.Center;
			m_name.transform.localPosition = m_nameBk.transform.localPosition;
			break;
			
		case -3:       // 钱
			m_PVPLVTitle.text = Globals.Instance.LangManager.GetString(294) + userLV;
			m_PVPLVTitle.transform.localPosition = new Vector3(-100, -25, -1);
			m_name.pivot = UIWidget.Pivot.Center;
			m_name.transform.localPosition = m_nameBk.transform.localPosition;
			break;
		case -4:
			// Here pvpLV supplies the number shown, so pvpLV 7 gives "VIP" + string 26 + ":7".
			m_PVPLVTitle.text = "VIP" + Globals.Instance.LangManager.GetString(26) + ":" + pvpLV.ToString();
			m_PVPLVTitle.transform.localPosition = new Vector3(-144, -23, -1);
			m_name.pivot = UIWidget.Pivot.Center;
			m_name.transform.localPosition = m_nameBk.transform.localPosition;
			
			break;
		}

		// Ranks 1 to 3 get a title copy at the slot origin with z -1. Every other value, including
		// 0 or a negative rank, is written into m_rankLabel through format string 214.
		if (rank == 1){
			GameObject o = Instantiate(m_rankTitleSp1) as GameObject;
			o.transform.parent = m_rankTitleSlot.transform;
			o.transform.localPosition = new Vector3(0,0,-1);

		}else if (rank == 2){
			GameObject o = Instantiate(m_rankTitleSp2) as GameObject;
			o.transform.parent = m_rankTitleSlot.transform;
			o.transform.localPosition = new Vector3(0,0,-1);
		}else if(rank == 3){
			GameObject o = Instantiate(m_rankTitleSp3) as GameObject;
			o.transform.parent = m_rankTitleSlot.transform;
			o.transform.localPosition = new Vector3(0,0,-1);
		}else{
			m_rankLabel.text = Globals.Instance.LangManager.GetStringWithArgs(214, new string[1]{ rank.ToString()});
		}
		
		// vipLv 9 shows 9 on m_vip1, and vipLv 12 shows 12 on m_vip2. Negative values also land on
		// m_vip1.
		if (vipLv < 10)
		{
			m_vip1.gameObject.SetActiveRecursively(true);
			m_vip1.m_Num = vipLv;
			m_vip2.gameObject.SetActiveRecursively(false);
		}
		else
		{
			m_vip1.gameObject.SetActiveRecursively(false);
			m_vip2.gameObject.SetActiveRecursively(true);
			m_vip2.m_Num = vipLv;
		}
	}
	
	/// <summary>
	/// Capturing childCount first and indexing by i works because Destroy is deferred until the end
	/// of the frame, so the children keep their positions during the loop.
	/// </summary>
	void ClearRankIcon()
	{
		int childCount = 0;
		childCount = m_rankSlot.transform.childCount;
			
		for (int i=0; i<childCount; ++i)
		{
			Transform child = null;
			child = m_rankSlot.transform.GetChild(i);
			if (child){
				GameObject.Destroy(child.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Builds a row of up to five icons loaded from Resources under Common/RankIcon/, spaced 34
	/// units apart starting at x 20 with z -2. Ranks of 0 or below leave the slot empty.
	/// </summary>
	void ShowRankIcon(int rank)
	{
		ClearRankIcon();
		
		if (rank <= 0){
			return;
		}
		
		string str = "Common/RankIcon/";
		// Rank 151 is handled alone: it shows one icon, "30", at x 60.
		if (rank == 151){
			GameObject obj = Instantiate(Resources.Load(str+"30")) as GameObject;
			if (obj){
				obj.transform.parent = m_rankSlot.transform;
				obj.transform.localPosition = new Vector3(60,0,-2);
			}
			return ;
		}
		// Ranks 1 to 5 repeat icon "0" rank times, so rank 3 gives icons at x 20, 54 and 88.
		if (rank <= 5){
			for (int i=0; i<rank; ++i)
			{
				GameObject obj = Instantiate(Resources.Load(str+"0")) as GameObject;
				if (obj){
					obj.name = i.ToString();
					obj.transform.parent = m_rankSlot.transform;
					obj.transform.localPosition = new Vector3(i*34+20,0,-2);
				}
			}
		}
		else
		{
			// Above 5 the row always has five icons. The first rank%5 icons use prefab rank/5 and
			// the rest use rank/5 - 1. For example, rank 12 gives two "2" icons and three "1"
			// icons, and rank 10 gives five "1" icons.
			int level = rank/5;
			int levelc = rank%5;
			for (int i=0; i<levelc; ++i)
			{
				GameObject obj = Instantiate(Resources.Load(str+level)) as GameObject;
				if (obj){
					obj.name = i.ToString();
					obj.transform.parent = m_rankSlot.transform;
					obj.transform.localPosition = new Vector3(i*34+20,0,-2);
				}
			}
			for (int i=levelc; i<5; ++i)
			{
				GameObject obj = Instantiate(Resources.Load(str+(level-1))) as GameObject;
				if (obj){
					obj.name = i.ToString();
					obj.transform.parent = m_rankSlot.transform;
					obj.transform.localPosition = new Vector3(i*34+20,0,-2);
				}
			}
		}
	}
	
	public void OnClick()
	{
		 
	}
}
//--------------------------------------

public class ItemTalkMsg : MonoBehaviour
{
	/// <summary>
	/// Tags a chat row as world or private; setData stores it in itemType.
	/// </summary>
	public enum ItemTalkType
	{
		WorldTalkItem = 0,
		PrivateTalkItem = 1,
	}
	
	public UILabel MsgLabel;
	public UILabel NameLabel;
	
	public int playerID;
	public string playerName;
	public string talkMsg;
	public ItemTalkType itemType;

	// EVENTS -----------------------------
	void Start()
	{
		
	}

	void Update()
	{
		
	}
	
	/// <summary>
	/// Stores the sender id, message and type, then builds coloured NGUI label text. The name is
	/// red when id matches the main player's id and [07f2d4] otherwise, and the message is always
	/// white.
	/// </summary>
	public void setData(int id, string msg, string name, ItemTalkType type)
	{
		playerID = id;
		talkMsg = msg;
		itemType = type;
		
		string str = " [FFD700]VIP";
		// Replace acts on every occurrence and drops the leading space, so "Bob [FFD700]VIP3"
		// becomes "Bob\n[FFD700]VIP3", which puts the VIP tag on a second line.
		if (name.Contains(str))
		{
			name = name.Replace(str, "\n[FFD700]VIP");
		}

		// Needs the main player and its property data to exist when the row is filled.
		PlayerPropertyMain mainPro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro;
		string namecolor = (mainPro.m_id == id)?"[ff0000]":"[07f2d4]";
		NameLabel.text = namecolor+name;
		
		MsgLabel.text = "[ffffff]" + msg;
	}
}
//--------------------------------------

public class ContSignData
{
	/// <summary>
	/// Holds signTarget unchanged as a string; no number is parsed from it here.
	/// </summary>
	public string days;
	public string m_rewardIcon;
	public int m_rewardSilver;
	public int m_rewardGold;
	public int m_rewardEnergy;
	public int m_rewardExp;
	
	//"roleType:id:level:num\nroleType:id:level:num"
	public string m_rewardCard;
	
	/// <summary>
	/// Copies the config fields one for one. m_rewardCard keeps the raw multi-line text, unlike
	/// VipGiftData, which parses it.
	/// </summary>
	public void SetData(m.loginGiftConfig info)
	{
		days = info.signTarget;
		m_rewardIcon = info.rewardIcon;
		m_rewardSilver = info.rewardSilver;
		m_rewardGold = info.rewardGold;
		m_rewardEnergy = info.rewardEnergy;
		m_rewardExp = info.rewardExp;
		m_rewardCard = info.rewardCard;
	}
}
//--------------------------------------

public class VipGiftData
{
	public int m_money;
	public string m_RewardIcon;
	public int m_RewardSilver;
	public int m_RewardGold;
	public int m_rewardEnergy;
	public int m_RewardExp;
	/// <summary>
	/// Has one slot per newline-separated line of rewardCard. A line without exactly four
	/// colon-separated parts leaves its slot null.
	/// </summary>
	public RewardData[] m_rewardCard;
	
	public class RewardData{
		public int type;
		public int id;
		public int level;
		public int num;
	}
	
	public void SetData(m.vipGiftConfig info)
	{
		m_money = info.money;
		m_RewardIcon = info.rewardIcon;
		m_RewardSilver = info.rewardSilver;
		m_RewardGold = info.rewardGold;
		m_rewardEnergy = info.rewardEnergy;
		m_RewardExp = info.rewardExp;
		
		// Split always returns at least one part, so an empty rewardCard yields an array of length
		// 1 holding null. "1:200:5:1\n2:300:1:2" yields two entries. A part that is not numeric
		// makes int.Parse throw FormatException.
		string[] arr = info.rewardCard.Split('\n');
		int count = arr.Length;
		if (count > 0)
		{
			m_rewardCard = new RewardData[count];
			for (int i=0; i<count; ++i)
			{
				string[] arr1 = arr[i].Split(':');
				if (arr1.Length == 4){
					RewardData rd = new RewardData();
					rd.type = int.Parse(arr1[0]);
					rd.id = int.Parse(arr1[1]);
					rd.level = int.Parse(arr1[2]);
					rd.num = int.Parse(arr1[3]);
					m_rewardCard[i] = rd;
				}
			}		
		}
	}
}
//--------------------------------------

public class AccumulateLoginGiftData
{
	public int days;
	public string rewardIcon;
	public int silver;
	public int gold;
	/// <summary>
	/// A single reused object: each valid line overwrites its fields, so only the last well-formed
	/// line of rewardCard remains. Missing or malformed data leaves all four values at 0.
	/// </summary>
	public VipGiftData.RewardData rewardCard = new VipGiftData.RewardData();	
	
	public void SetData(m.adduploginGiftConfig info)
	{
		days = info.days;
		rewardIcon = info.rewardIcon;
		silver = info.rewardSilver;
		gold = info.rewardGold;
		
		string[] arr = info.rewardCard.Split('\n');
		int count = arr.Length;
		if (count > 0)
		{
			for (int i=0; i<count; ++i)
			{
				string[] arr1 = arr[i].Split(':');
				if (arr1.Length == 4){
					rewardCard.type = int.Parse(arr1[0]);
					rewardCard.id = int.Parse(arr1[1]);
					rewardCard.level = int.Parse(arr1[2]);
					rewardCard.num = int.Parse(arr1[3]);
				}
			}		
		}
	}
}
public class ActiveManager
{
	/// <summary>
	/// Login-sign rewards in table order, one per record.
	/// </summary>
	public List<ContSignData> m_ContSignData = new List<ContSignData>();
	public List<VipGiftData> m_VipGiftData = new List<VipGiftData>();
	/// <summary>
	/// Sized to the record count in InitAccumulateLoginGiftData, so index i matches record i.
	/// </summary>
	public AccumulateLoginGiftData[] m_AccuLoginGiftData;
	
	/// <summary>
	/// Loads the three reward tables in turn; Globals.Instance.BundleManager must already be usable
	/// when this runs.
	/// </summary>
	public ActiveManager()
	{
		InitContSign();
		InitVipGift();
		InitAccumulateLoginGiftData();
	}
	
	private void InitContSign()
	{
		TextAsset txt = Globals.Instance.BundleManager.LoadResource("ClientProto", "loginGiftConfig.protodata") as TextAsset;
		ProtoData<m.loginGiftConfig> protodata = new ProtoData<m.loginGiftConfig>(txt.bytes);
		
		for (int i=0; i<protodata.Count; ++ i)
		{
			m.loginGiftConfig data = protodata[i];
			ContSignData tmp = new ContSignData();
			tmp.SetData(data);
			m_ContSignData.Add(tmp);
		}
	}
	
	private void InitVipGift()
	{
		TextAsset txt = Globals.Instance.BundleManager.LoadResource("ClientProto", "vipGiftConfig.protodata") as TextAsset;
		ProtoData<m.vipGiftConfig> protodata = new ProtoData<m.vipGiftConfig>(txt.bytes);
		
		for (int i=0; i<protodata.Count; ++ i)
		{
			m.vipGiftConfig data = protodata[i];
			VipGiftData tmp = new VipGiftData();
			tmp.SetData(data);
			m_VipGiftData.Add(tmp);
		}
	}
	
	private void InitAccumulateLoginGiftData()
	{
		TextAsset txt = Globals.Instance.BundleManager.LoadResource("ClientProto", "adduploginGiftConfig.protodata") as TextAsset;
		ProtoData<m.adduploginGiftConfig> protodata = new ProtoData<m.adduploginGiftConfig>(txt.bytes);
		m_AccuLoginGiftData = new AccumulateLoginGiftData[protodata.Count];
		for (int i=0; i<protodata.Count; ++ i)
		{
			m.adduploginGiftConfig data = protodata[i];
			AccumulateLoginGiftData tmp = new AccumulateLoginGiftData();
			tmp.SetData(data);
			m_AccuLoginGiftData[i] = tmp;
		}
	}
}
//--------------------------------------

public class HelpData
{
	public int m_id;
	public string m_icon;
	public string m_title;
	public string m_content;
	
	public void SetData(m.StrategyConfig info)
	{
		m_id = info.id;
		m_icon = info.icon;
		m_title = info.title;
		m_content = info.content;
	}
}
//--------------------------------------

public class HelpManager
{
	/// <summary>
	/// Filled in table order, so GetHelpData indexes by position rather than by m_id.
	/// </summary>
	public HelpData[] m_HelpDatas;
	
	public HelpManager()
	{
		TextAsset txt = Globals.Instance.BundleManager.LoadResource("ClientProto", "StrategyConfig.protodata") as TextAsset;
		ProtoData<m.StrategyConfig> protodata = new ProtoData<m.StrategyConfig>(txt.bytes);
		m_HelpDatas = new HelpData[protodata.Count];
		for (int i=0; i<protodata.Count; ++ i)
		{
			m.StrategyConfig data = protodata[i];
			HelpData tmp = new HelpData();
			tmp.SetData(data);
			m_HelpDatas[i] = tmp;
		}
	}
	
	/// <summary>
	/// Returns null for an index at or past the end. Only the upper bound is checked, so callers
	/// must pass a non-negative index.
	/// </summary>
	public HelpData GetHelpData(int index)
	{
		if(index < m_HelpDatas.Length)
		{
			return m_HelpDatas[index];
		}
		return null;
	}
}
//--------------------------------------


[RequireComponent(typeof(PropertyManager))]
[RequireComponent(typeof(SkillSystem))]
public class Actor : MonoBehaviour, IObservable
{
	/// <summary>
	/// A pending notice. reset clears mNotify after sending, which makes LateUpdate drop the entry.
	/// </summary>
	public class NotifyInfo
	{
		public bool mNotify;
		public ObserverType type;
		public int mEvent;
		public void reset()
		{
			mNotify = false;
			type = ObserverType.OT_None;
			mEvent = 0;
		}
	}
	
	public EffectSystem m_effectSystem;
	public SkillSystem m_SkillSystem;
	public PropertyManager m_property;
	public MyAnimController m_animController;
	
	/// <summary>
	/// Registered observers; Register skips an object that is already present, so each one appears
	/// at most once.
	/// </summary>
	private List<IObserver> m_Container = new List<IObserver>();
	
	public List<NotifyInfo> mNotifyInfo = new List<NotifyInfo>();
	
	#region IObservable implement
	public void Register (IObserver obj)
	{
		if(!m_Container.Contains(obj))
		{
			m_Container.Add(obj);
		}
	}
	
	public void Unregister (IObserver obj)
	{
		if (m_Container.Contains (obj))
		{
			m_Container.Remove (obj);
		}
	}
	
	/// <summary>
	/// Refreshes only the first registered observer whose GetType() equals type, then stops. Null
	/// entries are skipped, and for Unity objects Equals(null) also skips destroyed ones.
	/// </summary>
	public virtual void Notify (int refreshEvent, ObserverType type)
	{
		foreach(IObserver obj in m_Container)
		{
			if (obj == null || obj.Equals (null)){
				continue;
			}		
			if (obj.GetType () == type){
				obj.Refresh(this, refreshEvent);
				break;
			}
		}
	}
	
	/// <summary>
	/// Ignores a notice identical in all three fields to one already queued. A notice with bNoti
	/// true is sent in the next LateUpdate; one with bNoti false is removed there without being
	/// sent.
	/// </summary>
	public void SetNotifyInfo(bool bNoti, ObserverType t, int eve = 0)
	{
		foreach (NotifyInfo info in mNotifyInfo) // don't add same notice
		{
			if (info.mNotify == bNoti && info.type == t && info.mEvent == eve)
				return;
		}
		NotifyInfo notice = new NotifyInfo();
		notice.mNotify = bNoti;
		notice.type = t;
		notice.mEvent = eve;
		mNotifyInfo.Add (notice);
	}
	#endregion
	
	#region MonoBehaviour interface
	/// <summary>
	/// Caches sibling components. Only PropertyManager and SkillSystem are guaranteed by
	/// RequireComponent, and Start and Init both need MyAnimController.
	/// </summary>
	void Awake()
	{
		m_effectSystem = GetComponent<EffectSystem>();
		m_SkillSystem = GetComponent<SkillSystem>();
		m_property = GetComponent<PropertyManager>();
		m_animController = GetComponent<MyAnimController>();
	}
	
	void Start ()
	{	
		m_animController.InitAnim ();
	}
	
	/// <summary>
	/// Runs the same animation setup as Start for callers that need it at another time.
	/// </summary>
	public void Init()
	{	
		m_animController.InitAnim ();
	}
	
	/// <summary>
	/// First sends and resets every active notice, then removes every inactive one. Removal goes
	/// through a separate list because changing mNotifyInfo inside its own foreach would throw
	/// InvalidOperationException.
	/// </summary>
	void LateUpdate ()
	{
		foreach (NotifyInfo info in mNotifyInfo){ // send notice
			if(info.mNotify){
				Notify (info.mEvent, info.type);
				info.reset ();
			}
		}
		
		List<NotifyInfo> noti = new List<NotifyInfo>();
		foreach (NotifyInfo info in mNotifyInfo){
			if(!info.mNotify){
				noti.Add (info);
			}
		}
		foreach (NotifyInfo info in noti){
			if(!info.mNotify){
				mNotifyInfo.Remove (info);
			}
		}
	}
	
	void Update ()
	{
	
	}
	#endregion
	
	/// <summary>
	/// Transform.Find checks direct children of parent first. Otherwise the search recurses
	/// depth-first through each child in order and returns the first match. parent itself is never
	/// matched.
	/// </summary>
	public static GameObject FindChildInObject(GameObject parent, string name)
	{
		Transform childTransform = parent.transform.Find (name);
		if (childTransform != null)
			return childTransform.gameObject;
		
		for (int i=0; i<parent.transform.childCount; ++i)
		{
			GameObject obj = FindChildInObject (parent.transform.GetChild (i).gameObject, name);
			if (obj != null)
				return obj;
		}
		return null;
	}
	public GameObject FindChild (string name)
	{
		return FindChildInObject (this.gameObject, name);
	}
	
	// interface for skill systen ///////////////////
	/// <summary>
	/// 释放技能
	/// </summary>
	/// <param name='id'>
	/// Id.
	/// </param>
	/// <param name='data'>
	/// Data.
	/// </param>
	/// <param name='target'>
	/// Target.
	/// </param>
	/// <param name='arg'>
	/// Argument.
	/// </param>
	public void StartSkill(int id, SkillDataBase data, Actor target, BattleArgs arg)
	{
		// Creates the "RunningSkills" container under this actor the first time it is needed. Each
		// call then adds a new child named after data's GameObject and lets data attach its runner
		// to it.
		GameObject RootObj = FindChild("RunningSkills");
		if (!RootObj) {
			RootObj = new GameObject("RunningSkills");
			RootObj.isStatic = true;
			RootObj.transform.parent = this.transform;
		}
		// data must be a Component; otherwise the as cast yields null and reading gameObject
		// throws.
		GameObject skill = new GameObject ((data as Component).gameObject.name);
		skill.isStatic = true;
		skill.transform.parent = RootObj.transform;
		SkillRunner skillRunner = data.CreateRunner (skill);
		skillRunner.m_data = data;
		skillRunner.m_actor = this;
		skillRunner.m_target = target;
		skillRunner.m_id = id;
		skillRunner.m_BattleArgs = arg;
	}
	
	/// <summary>
	/// Overload without target or battle args. NotifyStartSkill is called only after m_data,
	/// m_actor and m_id are set, so the runner has them when notified.
	/// </summary>
	public void StartSkill (int id,SkillDataBase data, bool bBottom)
	{
		GameObject RootObj = FindChild("RunningSkills");
		if (!RootObj) {
			RootObj = new GameObject("RunningSkills");
			RootObj.isStatic = true;
			RootObj.transform.parent = this.transform;
		}
		GameObject skill = new GameObject ((data as Component).gameObject.name);
		skill.isStatic = true;
		skill.transform.parent = RootObj.transform;
		SkillRunner skillRunner = data.CreateRunner (skill);
		skillRunner.m_data = data;
		skillRunner.m_actor = this;
		skillRunner.m_target = null;
		skillRunner.m_id = id;
		skillRunner.NotifyStartSkill (bBottom);
	}
	
	/// <summary>
	/// Returns the first child runner with a matching id, or null if the container is missing.
	/// Every child of the container must carry a SkillRunner, because runner is read without a null
	/// check.
	/// </summary>
	public SkillRunner FindRunningSkill (int id)
	{
		GameObject RootObj = FindChild("RunningSkills");
		if (!RootObj) {
			return null;
		}
		for (int i=0; i<RootObj.transform.childCount; ++i)
		{
			SkillRunner runner = RootObj.transform.GetChild (i).GetComponent<SkillRunner> ();
			if (runner.m_id == id)
				return runner;
		}
		return null;
	}
}
//--------------------------------------

public class AutoBattleManager : MonoBehaviour
{
	/// <summary>
	/// m_bOpenAutoBattle is the switch that enableAutoBattle sets; the other two flags are only
	/// stored here.
	/// </summary>
	public bool m_bOpenAutoBattle = false;
	public bool m_bInBattle = false;
	public bool m_bPVPBattle = false;

	/// <summary>
	/// Rows whose OnClick the select methods replay. Each select call does nothing while its
	/// reference is null.
	/// </summary>
	public ItemMu itemmu = null;
	public ItemBattle itembattle = null;
	public ItemSelectFriend itemfriend = null;
	public BattleBalanceUI battleBalanceUI = null;

	public int sectionID = -1;
	public int battleStageID = -1;
	public int friendID = -1;

	// EVENTS -----------------------------	
	// turn the auto battle on or off
	public void enableAutoBattle( bool bflag)
	{
		m_bOpenAutoBattle = bflag;
		if(m_bOpenAutoBattle)
		{
			Utility.DebugLog(">>>>>> Auto Battle turn on", this);
		}
		else
		{
			Utility.DebugLog(">>>>>> Auto Battle turn off", this);
			// close the battle balance UI as well if the auto battle is turned off during the battle
			showoffBattleBalanceUI();
		}
	}

	public bool isEnableAutoBattle()
	{
		return m_bOpenAutoBattle;
	}

	public void selectSection()
	{
		if(itemmu != null)
		{
			itemmu.OnClick();
		}
	}

	public void selectStage()
	{
		if(itembattle != null)
		{
			itembattle.OnClick();
		}
	}

	public void selectFriend()
	{
		if(itemfriend != null)
		{
			itemfriend.OnClick();
		}
	}

	// close the battle balance UI

	public void showoffBattleBalanceUI()
	{
		// GameObject.Find only finds active objects and returns one of them, so at most one object
		// named BattleBalanceUI is destroyed per call.
		GameObject balanceObj = GameObject.Find("BattleBalanceUI");
		if(balanceObj != null)
		{
			GameObject.Destroy(balanceObj);
		}
	}
}
//--------------------------------------

public class CardData
{
	/// <summary>
	/// Static card definition filled by Parse from one CardDataConfig record.
	/// </summary>
	public int m_CardID;
	public string m_CardName;
	public string m_CardIcon;
	public int m_GroupID;
	public int m_StarLevel;
	public int m_MaxStarLevel;              // 转之后，的最大星级
	public int m_ZhuanVal;                  // 转的类型
	public int m_MaxLevel;
	public int m_LeaderShip;
	public string m_CardTypeName;
	public int m_CardTypeID;
	public string m_CardTypeDesc;
	public string m_Title;
	public int m_Wu;                        // 武
	public int m_Int;                       // 智
	public int m_Ti;                        // 体
	public int m_BaseAttack;                // 攻击基数
	public int m_AttackFactor;              // 攻击成长
	public int m_LifeFactor;                // 生命成长
	public int m_BaseLife;                  // 生命基数
	/// <summary>
	/// These four rates are stored as fractions: a config value of 15 becomes 0.15f.
	/// </summary>
	public float m_Cri;
	public float m_Ten;
	public float m_Hit;
	public float m_Dod;
	public string m_ZhanName;
	public string m_ZhanDesc;
	public int m_ZhanPrepare;
	public int m_ZhanPeriod;
	public string m_PersonSkillDesc;	
	public int m_MainSkillID;
	public string m_MainSkillName;
	public string m_MainSkillDesc;
	
    public int m_ZhuanTargetID;
	public int m_BasePrice;
	public int m_PriceFactor;
	//---------------------------------
	public string m_OriginName1;
	//---------------------------------
	public int m_OriginType1;
	//---------------------------------
	public int m_OriginID1;
	//---------------------------------
	public string m_OriginName2;
	//---------------------------------
	public int m_OriginType2;
	//---------------------------------
	public int m_OriginID2;
	//---------------------------------
	public string m_CardExplain;
	//---------------------------------
	public Dictionary<int, int> m_NeedCards = new Dictionary<int, int>();
	//---------------------------------
	public Dictionary<int, int> m_NeedItems = new Dictionary<int, int>();
	
	/// <summary>
	/// Copies the record field by field, converts the four rates to fractions and parses the
	/// text-coded origin and requirement fields. Call it once per instance, because the
	/// dictionaries are only added to.
	/// </summary>
	public void Parse(m.CardDataConfig info)
	{
		m_CardID = info.id;	
		m_CardName = info.cardName;
		m_CardIcon = info.cardIcon;
		m_GroupID = info.group;
		m_StarLevel = info.starLvl;
		m_ZhuanVal = info.zhuanVal;
		m_MaxLevel = info.maxLvl;
		m_MaxStarLevel = info.maxstarLv;
		m_LeaderShip = info.leadership;
		m_CardTypeName = info.cardTypeName;
		m_CardTypeID = info.cardTypeid;
		m_CardTypeDesc= info.cardTypeDesc;
		m_Title = info.title;
		m_Wu = info.wu;
		m_Int = info.zhi;
		m_Ti = info.ti;
		m_BaseLife = info.baselife;
		m_AttackFactor = info.attackfactor;
		m_LifeFactor = info.lifefactor;
		m_BaseAttack = info.baseattack;
		m_Cri = info.cri * 0.01f;
		m_Ten = info.ten * 0.01f;
		m_Hit = info.hit * 0.01f;
		m_Dod = info.dod * 0.01f;	
		m_ZhanName = info.zhanName;
		m_ZhanDesc = info.zhanDesc;
		m_ZhanPeriod = info.zhanPeriod;	
		m_ZhanPrepare = info.zhanPrepare;
		m_PersonSkillDesc = info.personSkillDesc;	
		m_MainSkillID = info.mainSkillID;
		m_MainSkillName = info.mainSkillName;
		m_MainSkillDesc = info.mainSkillDesc;
		
       	m_ZhuanTargetID = info.zhuanTarget;
		m_BasePrice = info.basePrice;
		m_PriceFactor = info.priceFactor;
		m_OriginName1 = info.originName1;
		m_CardExplain = info.cardExplain;
		
		// Origin type and id stay 0 when their text is empty. Non-empty text must be numeric or
		// int.Parse throws FormatException.
		if (info.originType1.Length > 0)
			m_OriginType1 = int.Parse(info.originType1);
		if (info.originId1.Length > 0)
			m_OriginID1 = int.Parse(info.originId1);

		m_OriginName2 = info.originName2;
		if (info.originType2.Length > 0)
			m_OriginType2 = int.Parse(info.originType2);
		if (info.originId2.Length > 0)
			m_OriginID2 = int.Parse(info.originId2);

		// "12:3" adds key 12 with value 3. Any other shape, such as empty text or a third part,
		// adds nothing. Parsing again on the same instance with the same key makes Dictionary.Add
		// throw ArgumentException.
		string[] arr = info.needCard.Split(':');
		if (arr.Length == 2){
			m_NeedCards.Add(int.Parse(arr[0]), int.Parse(arr[1]));
		}
		arr = info.needItem.Split(':');
		if (arr.Length == 2){
			m_NeedItems.Add(int.Parse(arr[0]), int.Parse(arr[1]));
		}
	}
}
//--------------------------------------

public class CardBagData
{
	public int m_ID;
	public string m_Name;
	public string m_Desc;
	public string m_Icon;
	
	public int m_Silver;
	public int m_Gold;
	public int m_SixContSilver;
	public int m_SixContGold;
	/// <summary>
	/// True when the config show value is 0; this is the same test InitCardBagData uses to keep a
	/// bag.
	/// </summary>
	public bool m_bShow = false;
	public int m_priority;
	
	public void SetData(m.CardbagConfig info)
	{
		m_ID = info.id;	
		m_Name = info.name;	
		m_Desc = info.desc;	
		m_Icon = info.icon;	
		
		m_Silver = info.silver;	
		m_Gold = info.gold;
		m_SixContSilver = info.continusSilver;
		m_SixContGold = info.continusGold;
		// The mapping is inverted: 0 means shown and any other value means hidden.
		if (info.show == 0){
			m_bShow = true;
		}
		else{
			m_bShow = false;
		}
		m_priority = info.priority;
	}
}
//--------------------------------------

public class CardSlotData
{
	public int m_ID;
	public string m_Name;
	
	/// <summary>
	/// Six colour tiers of four values each, filled in config order by SetData.
	/// </summary>
	public EquipSlotData m_WhiteSlot = new EquipSlotData();
	public EquipSlotData m_GreenSlot = new EquipSlotData();
	public EquipSlotData m_BlueSlot = new EquipSlotData();
	public EquipSlotData m_OrangeSlot = new EquipSlotData();
	public EquipSlotData m_RedSlot = new EquipSlotData();
	public EquipSlotData m_PurpleSlot = new EquipSlotData();
	
	public void SetData(m.CardSlotConfig info)
	{
		m_ID = info.id;	
		m_Name = info.cardName;
		
		m_WhiteSlot.SetData(info.White1Slot, info.White2Slot, info.White3Slot, info.White4Slot);
		m_GreenSlot.SetData(info.Green1Slot, info.Green2Slot, info.Green3Slot, info.Green4Slot);
		m_BlueSlot.SetData(info.Blue1Slot, info.Blue2Slot, info.Blue3Slot, info.Blue4Slot);
		m_OrangeSlot.SetData(info.Orange1Slot, info.Orange2Slot, info.Orange3Slot, info.Orange4Slot);
		m_RedSlot.SetData(info.Red1Slot, info.Red2Slot, info.Red3Slot, info.Red4Slot);
		m_PurpleSlot.SetData(info.Purple1Slot, info.Purple2Slot, info.Purple3Slot, info.Purple4Slot);
	}
}
//--------------------------------------

public class EquipSlotData
{
	public List<int> slot = new List<int>();
	
	/// <summary>
	/// Appends rather than replaces, so each call adds four more entries.
	/// </summary>
	public void SetData(int s1, int s2, int s3, int s4)
	{
		slot.Add(s1);	
		slot.Add(s2);
		slot.Add(s3);
		slot.Add(s4);
	}
}
//--------------------------------------

public class CardManager
{
	public List<CardBagData> m_CardBagDatas;
	/// <summary>
	/// Keyed by card id with room for 2100 entries preset. Add throws ArgumentException if the
	/// table holds a duplicate id.
	/// </summary>
	private Dictionary<int, CardData> m_CardData = new Dictionary<int, CardData>(2100);
	private Dictionary<int, CardSlotData> m_CardSlotData = new Dictionary<int, CardSlotData>(2100);
	public List<CardData> m_CollectableCards = new List<CardData>();
	
	public CardManager()
	{
		// The three loads read separate tables and do not depend on each other's results.
		InitCardSlotData();
		InitCardData();
		InitCardBagData();
	}
	
	private void InitCardSlotData()
	{
		TextAsset txt = Globals.Instance.BundleManager.LoadResource("ClientProto", "CardSlotConfig.protodata") as TextAsset;
		ProtoData<m.CardSlotConfig> protodata = new ProtoData<m.CardSlotConfig>(txt.bytes);
		
		for (int i=0; i<protodata.Count; ++ i)
		{
			m.CardSlotConfig data = protodata[i];
			CardSlotData tmp = new CardSlotData();
			tmp.SetData(data);
			m_CardSlotData.Add(tmp.m_ID, tmp);
		}
	}
	
	private void InitCardData()
	{
		TextAsset txt = Globals.Instance.BundleManager.LoadResource("ClientProto", "CardDataConfig.protodata") as TextAsset;
		ProtoData<m.CardDataConfig> protodata = new ProtoData<m.CardDataConfig>(txt.bytes);
		for (int i=0; i<protodata.Count; ++ i)
		{
			m.CardDataConfig data = protodata[i];
			CardData tmp = new CardData();
			tmp.Parse(data);
			// m_CardData gets every card, and only some are also copied into m_CollectableCards.
			m_CardData.Add(tmp.m_CardID, tmp);
			// m_CollectableCards only holds cards with an id under 100000, a ZhuanVal of 0, and a
			// non-empty first origin name.
			if(tmp.m_CardID < 100000 && tmp.m_ZhuanVal == 0 && tmp.m_OriginName1.Length > 0)
			{
				m_CollectableCards.Add (tmp);
			}
		}
	}
	
	private void InitCardBagData()
	{
		TextAsset txt = Globals.Instance.BundleManager.LoadResource("ClientProto", "CardbagConfig.protodata") as TextAsset;
		ProtoData<m.CardbagConfig> protodata = new ProtoData<m.CardbagConfig>(txt.bytes);
		// Capacity matches the full record count even though hidden bags are skipped below.
		m_CardBagDatas = new List<CardBagData>(protodata.Count);
		for (int i=0; i<protodata.Count; ++ i)
		{
			m.CardbagConfig data = protodata[i];
			CardBagData tmp = new CardBagData();
			tmp.SetData(data);
			// Only bags with show == 0 are kept, so every entry in m_CardBagDatas has m_bShow
			// true.
			if(data.show == 0)
			{
				m_CardBagDatas.Add(tmp);
			}
		}
	}
	
	public CardData GetCardData(int cardID)
	{
		if(m_CardData.ContainsKey(cardID))
		{
			return m_CardData[cardID];
		}
		return null;
	}
	
	/// <summary>
	/// Linear scan over all cards. Dictionary enumeration order is not defined, so if several cards
	/// share an icon, any of them may be returned.
	/// </summary>
	public CardData GetCardData(string headIcon)
	{
		foreach(KeyValuePair<int, CardData> li in m_CardData)
		{
			if (li.Value.m_CardIcon == headIcon)
				return li.Value;
		}
		return null;
	}
	
	/// <summary>
	/// Linear scan by id. Hidden bags were never added, so they return null.
	/// </summary>
	public CardBagData GetCardBagData(int id)
	{
		if (m_CardBagDatas == null)
			return null;
		
		foreach(CardBagData cbd in m_CardBagDatas)
		{
			if(cbd.m_ID == id)
				return cbd;
		}
		return null;
	}
	
	/// <summary>
	/// The key is the CardSlotConfig id that InitCardSlotData stored in m_ID.
	/// </summary>
	public CardSlotData GetCardSlotData(int cardid)
	{
		if(m_CardSlotData.ContainsKey(cardid))
		{
			return m_CardSlotData[cardid];
		}
		return null;
	}
}
//--------------------------------------

public class CardExpData
{
	/// <summary>
	/// One level row of the card experience table, copied as is from CardExpConfig.
	/// </summary>
	public int m_Level;
	public int m_LevelupExp;
	public int m_TotalExp;
	
	public void SetData(m.CardExpConfig info)
	{
		m_Level = info.level;
		m_LevelupExp = info.levelupExp;
		m_TotalExp = info.totalExp;
	}
}
//--------------------------------------
