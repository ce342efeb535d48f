/*
 * Runs the battle screen. It fills six bottom slots with the player's cards and six top slots with
 * enemy cards, scrolls the background between the battles of a stage, and turns server battle
 * events (skills, hits, cures, deaths, round counts, battle end) into animations on those slots.
 * The entry points OnShow, OnPVPBattleShow and OnBeachHeadBattleShow each restore the saved speed
 * and then start a coroutine that builds the slots and reports back through the public delegates.
 * Coroutines wait on one another through shared flags: DoOnShow spins while bMove is set, and
 * DoBattleOver spins while bEnemyDie is set. In server events, slot ids up to 5 address
 * bottleSlots and ids 6 to 11 address topSlots at index minus 6.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using myth;

/// <summary>
/// Every slot loop indexes positions 0 to 5 directly, so bottleSlots and topSlots must each hold at
/// least six entries.
/// </summary>
public class BattleSceneUI : MonoBehaviour
{
	/// <summary>
	/// Every call site in this class invokes m_OnBattleOver, m_OnChangeCardFinish and
	/// m_OnPVPStimulateFinish with true.
	/// </summary>
	public delegate void OnBattleOver(bool bEnd);
	public delegate void OnChangeCardFinish(bool bFinish);
	public delegate void OnNewGuideStep();
	public delegate void OnPVPStimulateFinish(bool bFinish);

	/// <summary>
	/// Applied to the Sprite child and the shadow of normal cards. Boss cards keep full size, so
	/// for example a 200-unit sprite shows as 140 units on a normal card.
	/// </summary>
	private const float SCALE_FACTOR = 0.7f;
	public UISprite background;
	public GameObject[] bottleSlots;
	public GameObject[] topSlots;
	public UISprite speedupSprite;
	public GameObject BloodProgressBarPrefab;
	public GameObject LongBloodProgressBarPrefab;
	public GameObject BattleSandboxFramePrefab;
	public GameObject CardShadowPrefab;
	public GameObject OnePointFivePrefab;

	public UIButton StartBattleBtn;
	public UIButton LeaveBtn;
	public UIButton SpeedBtn;
	public GameObject InfoPanelWnd;
	public UILabel m_num1;
	public UILabel m_RoundCount;

	public UIButton m_autoBattleBtn;
	public UIButton m_autoStartBattleBtn;
	public UISprite m_autoBattleSprite;
	public UISprite m_autoStartBattleSprite;
	/// <summary>
	/// Reward counter shown in m_num1. SetRewardItem(RewardProto) resets it to the item count, and
	/// each enemy death that carries a reward adds one.
	/// </summary>
	private int m_num1Val = 0;

	public UIAtlas BattleAtlas;
	public UIAtlas PVPAtlas;
	public UIAtlas BattleSceneAtlas;
	
	/// <summary>
	/// Vertical texture offset of the background while DoMove runs. Each move adds one 0.23 step,
	/// so after battle 1 it sits near 0.23 and after battle 2 near 0.46.
	/// </summary>
	private float yPos;
	/// <summary>
	/// Set by BeginMove and cleared by OnStop. DoOnShow holds enemy creation until it is false, so
	/// enemies appear only after the scroll ends.
	/// </summary>
	private bool bMove;
	/// <summary>
	/// Loop condition for every DoFrameTwinkle coroutine. It is one shared flag, so clearing it
	/// stops the twinkle on all six frames at once.
	/// </summary>
	private bool bSandboxFrameTwinkle;
	/// <summary>
	/// Set when an enemy's hp reaches zero and cleared at the end of DoEnemyDie. DoBattleOver waits
	/// on it before it collects reward boxes.
	/// </summary>
	private bool bEnemyDie = false;
	/// <summary>
	/// Set by DoOwnDie. Once true, ShowOwnSandbox no longer takes its refill-only shortcut and
	/// rebuilds the player's cards on every later show.
	/// </summary>
	private bool bHasOwnDie = false;
	/// <summary>
	/// Becomes true after the first full build of the player's slots. It is one of the conditions
	/// for the refill-only shortcut in ShowOwnSandbox.
	/// </summary>
	private bool bOwnSandboxShow = false;
	/// <summary>
	/// Loop condition for DoStartBtnTwinkle. AjustLayout sets it while the start button is shown
	/// and clears it when the button is hidden.
	/// </summary>
	private bool bStartBtnTwinkle = false;
	public int m_iLeaveStageType;
	/// <summary>
	/// Revive price computed by CalculateReviveCost. OnShow passes it to the battle result UI and
	/// the balance UI, so it holds whatever value was last computed.
	/// </summary>
	public int m_totalPrice = 0;
	public string m_BackgroundBundleName;
	/// <summary>
	/// Stage state from the latest DoOnShow. StageRevive, ShowRound, CalculateReviveCost and
	/// initAutoBattle read it, and it stays null until a stage has been shown.
	/// </summary>
	private StageStateProto m_StageStateProto = null;

	public int m_CurrrentBattleID = -1;
	public int m_StageID = -1;
	/// <summary>
	/// Filled by SetFighterInfo. IsBoss and SetBloodbar search it linearly by id, so fighter ids
	/// must match the server slot ids used in battle events.
	/// </summary>
	private List<FighterInfo> m_FighterInfoList = new List<FighterInfo>();
	/// <summary>
	/// Kept so that OnPVPCompareSandboxShow can rebuild the enemy side later. OnPVPBattleShow must
	/// therefore run before the compare view is opened.
	/// </summary>
	private List<TargetSandboxSlotInfo> m_PvpSandbox;

	public OnBattleOver m_OnBattleOver = null;
	public OnChangeCardFinish m_OnChangeCardFinish = null;
	public OnNewGuideStep m_OnNewGuideStep = null;
	public OnPVPStimulateFinish m_OnPVPStimulateFinish = null;

	/// <summary>
	/// OnShow overwrites this on every call. Until then, initAutoBattle treats the screen as a
	/// guide and hides both auto buttons.
	/// </summary>
	public bool isNewGuide = true;
	/// <summary>
	/// When true, PrepareBattle starts the battle at once even with auto battle off.
	/// onAutoStartBattleClick toggles it.
	/// </summary>
	public bool autoStartBattle = true;
	/// <summary>
	/// Set when PrepareBattle did not start on its own. Turning auto battle or auto start on while
	/// it is set starts the battle right away.
	/// </summary>
	private bool m_bWait2StartBattle = false;
	
	private void Awake()
	{
		// With all three flags false, the start button is hidden, its twinkle stops and any
		// restraint markers are removed before the screen is first shown.
		AjustLayout (false, false, false);

		LeaveBtn.gameObject.SetActiveRecursively (false);
	}
	
	private void Start ()
	{
		// Only the x axis is stretched, by the global width scale. The y and z scales stay at 1.
		transform.localScale = new Vector3 (Globals.Instance.WidthScale, 1, 1);
		initAutoBattle ();
	}

	public void BeginMove(int times)
	{
		StartCoroutine (DoAnim ());

		// times is the battle id. Battle 1 scrolls from 0 and battle 2 from 0.23, so each move
		// covers one 0.23 step. Any other value keeps the previous yPos.
		if (times == 1) {
						yPos = 0;
				} else if (times == 2) {
						yPos = 0.23f;
				}

		bMove = true;

		// Hides the start button, the blood bars and the slot frames, and turns off dragging while
		// the background scrolls.
		BattleOnMoving ();

		StartCoroutine (DoMove (times));
	}

	/// <summary>
	/// Every actor is initialised first. After 0.2 s each slot starts its looping Move animation
	/// 0.1 s after the previous one, so the staggered start spans about 0.8 s of scaled time. Empty
	/// slots still take their 0.1 s turn.
	/// </summary>
	private IEnumerator DoAnim()
	{
		for (int i = 0; i<6; i++) {
			Actor a = bottleSlots[i].GetComponentInChildren<Actor>();
			if (a) {
				a.Init ();
			}
		}

		yield return new WaitForSeconds(0.2f);

		for (int i = 0; i<6; i++) {
			Actor a = bottleSlots[i].GetComponentInChildren<Actor>();
			if (a) {
				a.m_animController.PlayAnim("Move", WrapMode.Loop);
			}
			yield return new WaitForSeconds (0.1f);
		}
	}

	/// <summary>
	/// Polls each frame until the background has a material, then raises the offset by 0.1 per
	/// second of scaled time. One 0.23 step takes 2.3 s at time scale 1 and 1.15 s at time scale 2.
	/// </summary>
	private IEnumerator DoMove(int times)
	{
		while (background.material == null) {
			yield return 0;
		}
		while (true) {
			yPos += Time.deltaTime * 0.1f;
			// The stop point is 0.23 times the battle number. For times 2 that is 0.46, the same
			// offset DoOnShow sets directly for battle 3.
			if (yPos >= 0.23f*times) {
				// OnStop runs before this frame's offset is written, so the background rests at
				// the last offset below the threshold.
				OnStop();
				break;
			}

			background.material.mainTextureOffset = new Vector2(0, yPos);
			yield return 0;
		}
		yield return 0;
	}

	/// <summary>
	/// Ends the movement: it stops each actor's animation, re-centres any CardIcon the animation
	/// may have moved, and clears bMove so that DoOnShow can continue.
	/// </summary>
	private void OnStop()
	{
		for (int i = 0; i<6; i++) {
			Actor a = bottleSlots[i].GetComponentInChildren<Actor>();
			if (a) {
				a.m_animController.Stop();
			}
			Transform t = bottleSlots[i].transform.Find("ActorProto");
			if (t) {
				t = t.Find("CardIcon");
				if (t) {
					t.localPosition = new Vector3(0f, 0f, 0f);
				}
			}
		}
		bMove = false;
	}

	/// <summary>
	/// Replaces the whole fighter list with one entry per proto. When bHpCal is set, it also
	/// recomputes the revive price from the stage state stored at that moment.
	/// </summary>
	public void SetFighterInfo(List<FighterProto> info, bool bHpCal)
	{
		m_FighterInfoList.Clear ();
		for (int i=0, n = info.Count; i<n; i++) {
			FighterInfo fi = new FighterInfo();
			fi.SetData(info[i]);
			m_FighterInfoList.Add(fi);
		}

		if (bHpCal) {
						CalculateReviveCost ();
				}
	}

	/// <summary>
	/// Adds base price plus level times price factor for each sandbox card, adds the helper's
	/// leader card the same way, then scales by the value stored under key 8 in OtherDataManager.
	/// Example: cards with base 100 and factor 10 at levels 3 and 5 give 130 + 150 = 280, and a
	/// value of 0.5 makes the price 140. A card missing from the player's list or from CardManager
	/// adds nothing.
	/// </summary>
	private void CalculateReviveCost()
	{
		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer ();
		PlayerPropertyMain pm = actor.m_property.m_mainPro;
		PlayerPropertyCard pc = actor.m_property.m_CardPro;

		m_totalPrice = 0;
		foreach (var slot in pm.m_SandboxInfo.slots) {
			
			CardInfo cardInfo = pc.GetCard((int)slot.Value);
			if (cardInfo != null) {
				CardData cd = Globals.Instance.CardManager.GetCardData(cardInfo.id);
				if (cd != null) {
					m_totalPrice += cd.m_BasePrice + cardInfo.level*cd.m_PriceFactor;
				}
			}
		}

		if (m_StageStateProto != null && m_StageStateProto.helper != null) {
			CardData cd = Globals.Instance.CardManager.GetCardData(m_StageStateProto.helper.leaderCardId);
			if (cd != null) {
				m_totalPrice += cd.m_BasePrice + m_StageStateProto.helper.leaderCardLevel*cd.m_PriceFactor;	
			}		
		}

		OthersData od = Globals.Instance.OtherDataManager.GetOtherData (8);
		// The cast truncates toward zero, so 140.9 becomes 140.
		m_totalPrice = (int)(od.m_Value * m_totalPrice);
	}

	/// <summary>
	/// Removes only the ActorProto under each top slot. DestroyImmediate makes sure a Find later in
	/// the same frame no longer sees the old card.
	/// </summary>
	public void ClearEenemySlots()
	{
		for (int i = 0; i < 6; i++) {
			Transform t = topSlots[i].transform.FindChild("ActorProto");
			if (t) {
				DestroyImmediate(t.gameObject);
			}
		}
	}

	/// <summary>
	/// Removes the card, and also any BloodBar or BattleFrame placed directly under the slot, so
	/// ShowOwnSandbox can rebuild each slot from nothing.
	/// </summary>
	public void ClearOwnSlots()
	{
		for (int i = 0; i<6; i++) {
			Transform t = bottleSlots[i].transform.FindChild("ActorProto");
			if (t) {
				DestroyImmediate(t.gameObject);
			}
			t = bottleSlots[i].transform.FindChild("BloodBar");
			if (t) {
				DestroyImmediate(t.gameObject);
			}
			t = bottleSlots[i].transform.FindChild("BattleFrame");
			if (t) {
				DestroyImmediate(t.gameObject);
			}
		}
	}

	/// <summary>
	/// Removes the result and tips windows, clears needRevive on the stored state and shows the
	/// stage again. With needRevive now false, DoOnShow can scroll and prepare the battle. Without
	/// a stored state, only the windows are removed.
	/// </summary>
	public void StageRevive()
	{
		Globals.Instance.DataAnalysisManager.CollectBattleReviveTimes ();
		BattleResultUI battleResultUI = Globals.Instance.GUIListener.battleResultUI;
		if(battleResultUI != null) {
			Destroy (battleResultUI.gameObject);
		}
		TipsUI tipsUI = Globals.Instance.GUIListener.tipsUI;
		if(tipsUI != null) {
			Destroy (tipsUI.gameObject);
		}
		
		if (m_StageStateProto != null) {
			m_StageStateProto.needRevive = false;
			OnShow (m_StageStateProto, false);
		}
	}

	/// <summary>
	/// Builds the six player slots from the actor prototype obj. If bCheckCard is true, the view is
	/// read-only: no drag component, slot collider, frame or blood bar is added, and the card icons
	/// instead get a collider and CardHeadInfo carrying card id and level.
	/// </summary>
	private void ShowOwnSandbox(Object obj, StageStateProto info, bool bCheckCard)
	{
		if (info != null) {
			// Shortcut for later battles of a stage: if the cards are already shown and none has
			// died, it only refills every slider to full and keeps the existing objects. Calls
			// without stage info always rebuild.
			if (info.currentBattleId != 0 && bOwnSandboxShow && !bHasOwnDie) {
				for (int i = 0; i < 6; i++) {
					UISlider us = bottleSlots[i].GetComponentInChildren<UISlider>();
					if (us != null) {
						us.sliderValue = 1.0f;
					}
				}
				return;
			}
		}

		ClearOwnSlots();

		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer ();
		PlayerPropertyMain pm = actor.m_property.m_mainPro;
		PlayerPropertyCard pc = actor.m_property.m_CardPro;
		PlayerPropertyFriend pf = actor.m_property.m_FriendPro;
		
		// The friend slot comes from the stored sandbox, and the helper card is later put into
		// that slot.
		int friendSlot = pm.m_SandboxInfo.friend;
		for (int i = 0; i < 6; i++) {
			GameObject bgGO = Instantiate(obj) as GameObject;
			if (bgGO) {
				bgGO.name = "ActorProto";
				bgGO.transform.parent = bottleSlots[i].transform;
				bgGO.transform.localPosition = new Vector3(0f, 0f, 0f);
				BattleSandboxSlotInfo ssi = bgGO.AddComponent<BattleSandboxSlotInfo>();
				// This is only a first mark. The sandbox loop below sets bFriend to false for
				// every occupied slot, and the helper block sets it again for the helper.
				if (i == friendSlot) {
					ssi.bFriend = true;
				}
				if (!bCheckCard) {
					bgGO.AddComponent<DragAndDrop>();
					BoxCollider bc = bgGO.AddComponent<BoxCollider>();
					// Gives even an empty slot a 130 by 150 collider, so cards can be dropped onto
					// it while dragging is enabled.
					bc.size = new Vector3(130, 150, 2);
				}
			}

			if (!bCheckCard) {
				GameObject bsfGO = Instantiate(BattleSandboxFramePrefab) as GameObject;
				bsfGO.name = "BattleFrame";
				bsfGO.transform.parent = bottleSlots[i].transform;
				bsfGO.transform.localPosition = new Vector3(0f, -10f, 0f);
			}
		}

		string atlasPath = "Common/CardIcon/";
		// Sandbox keys index bottleSlots directly, so they must be 0 to 5. The value is the card
		// instance id, looked up in the player's card list.
		foreach (var slot in pm.m_SandboxInfo.slots) {
			Transform t = bottleSlots[slot.Key].transform.Find("ActorProto");
			if (t) {
				BattleSandboxSlotInfo scs = t.GetComponent<BattleSandboxSlotInfo>();
				if(scs == null) {
					scs = t.gameObject.AddComponent<BattleSandboxSlotInfo>();
				}
				scs.m_InstID = (int)slot.Value;
				// Exactly one slot, the stored leader, is marked bLeader. ProcessSandbox reads
				// that mark back when it sends the arrangement.
				if (slot.Key == pm.m_SandboxInfo.leader) {
					scs.bLeader = true;
					scs.bFriend = false;
				} else  {
					scs.bFriend = false;
					scs.bLeader = false;
				}

				int cardID = -1;
				CardInfo cardInfo = pc.GetCard((int)slot.Value);
				if (cardInfo != null) {
					cardID = cardInfo.id;
				}

				// If the instance is no longer in the card list, the slot keeps its m_InstID but
				// gets no icon.
				if (cardID == -1) {
					continue;
				}

				CardData cd = Globals.Instance.CardManager.GetCardData(cardInfo.id);
				if (cd != null) {
					scs.m_armID = cd.m_CardTypeID;
					GameObject childGO = Globals.Instance.CreateCardHelper.CreateCardIcon(cd.m_CardIcon, cd.m_StarLevel, cd.m_CardTypeName, cardInfo.diamondLevel);
					if (childGO != null) {
						GameObject nameobj = Instantiate(Resources.Load("Common/CardNameLabel")) as GameObject;
						nameobj.name = "cardname";
						nameobj.transform.parent = childGO.transform.Find("Sprite");
						nameobj.transform.localPosition = new Vector3(-115, 0, -2);
						UILabel label = nameobj.GetComponentInChildren<UILabel>();
						label.text = cd.m_CardName;

						childGO.name = "CardIcon";
						childGO.transform.parent = t;
						childGO.transform.localPosition = new Vector3(0, 0, -1);
						Transform tchild = childGO.transform.Find("Sprite");
						if(tchild) {
							// Only the Sprite child is scaled. The blood bar and shadow hang from
							// the unscaled CardIcon, and the shadow is scaled on its own below.
							tchild.localScale *= SCALE_FACTOR;
							if (bCheckCard) {
								BoxCollider bc = childGO.GetComponent<BoxCollider>();
								if(bc == null) {
									bc = childGO.AddComponent<BoxCollider>();
								}
								// The collider takes the Sprite child's scaled localScale as its
								// size, so taps hit the card as drawn.
								bc.size = tchild.localScale;
								CardHeadInfo chi = childGO.GetComponent<CardHeadInfo>();
								if(chi == null) {
									chi = childGO.AddComponent<CardHeadInfo>();
								}
								chi.m_CardID = cardInfo.id;
								chi.m_Level = cardInfo.level;
							}
						}

						if (!bCheckCard) {
							GameObject bloodbarGo = Instantiate(BloodProgressBarPrefab) as GameObject;
							bloodbarGo.name = "BloodBar";
							bloodbarGo.transform.parent = childGO.transform;
							bloodbarGo.transform.localPosition = new Vector3(-52, -96, 0);
							// Blood bars start inactive. StartBattle, through AjustLayout with
							// bProgressBarShow true, activates them when the fight begins.
							bloodbarGo.active = false;				
							bloodbarGo.SetActiveRecursively(false);
						}

						
						// The player's shadows are loaded from Resources, while enemy cards use
						// the CardShadowPrefab field.
						GameObject shadowGo = Instantiate(Resources.Load(atlasPath+"CardShadow")) as GameObject;
						if (shadowGo != null) {
							shadowGo.name = "CardShadow";
							shadowGo.transform.parent = childGO.transform;
							shadowGo.transform.localPosition = new Vector3(8, -8, 1);
							shadowGo.transform.localScale *= SCALE_FACTOR;
						}
					}
				}
			}
		}

		// Marked before the helper is added, so a stage without a helper still counts as shown.
		bOwnSandboxShow = true;
		// The helper card goes into the friend slot's existing ActorProto, with the helper id as
		// m_InstID. Its blood bar is always added, because the only caller that passes stage info
		// also passes bCheckCard false.
		if (info != null && info.helper != null) {
			Transform t = bottleSlots[friendSlot].transform.Find("ActorProto");
			if (t) {
				BattleSandboxSlotInfo scs = t.GetComponent<BattleSandboxSlotInfo>();
				if(scs == null) {
					scs = t.gameObject.AddComponent<BattleSandboxSlotInfo>();
				}
				scs.m_InstID = info.helper.id;
				scs.bFriend = true;
				scs.bLeader = false;
				
				CardData cd = Globals.Instance.CardManager.GetCardData(info.helper.leaderCardId);
				if (cd != null) {
					scs.m_armID = cd.m_CardTypeID;
					GameObject childGO = Globals.Instance.CreateCardHelper.CreateCardIcon(cd.m_CardIcon, cd.m_StarLevel, cd.m_CardTypeName, info.helper.leaderCardDiamond);
					if (childGO != null) {
						GameObject nameobj = Instantiate(Resources.Load("Common/CardNameLabel")) as GameObject;
						nameobj.name = "cardname";
						nameobj.transform.parent = childGO.transform.Find("Sprite");
						nameobj.transform.localPosition = new Vector3(-115, 0, -2);
						UILabel label = nameobj.GetComponentInChildren<UILabel>();
						label.text = cd.m_CardName;

						childGO.name = "CardIcon";
						childGO.transform.parent = t;
						childGO.transform.localPosition = new Vector3(0, 0, -1);
						Transform tchild = childGO.transform.Find("Sprite");
						if(tchild) {
							tchild.localScale *= SCALE_FACTOR;
						}

						GameObject bloodbarGo = Instantiate(BloodProgressBarPrefab) as GameObject;
						bloodbarGo.name = "BloodBar";
						bloodbarGo.transform.parent = childGO.transform;
						bloodbarGo.transform.localPosition = new Vector3(-52, -96, 0);
						bloodbarGo.active = false;				
						bloodbarGo.SetActiveRecursively(false);
					}

					GameObject shadowGo = Instantiate(Resources.Load(atlasPath+"CardShadow")) as GameObject;
					if (shadowGo != null) {
						shadowGo.name = "CardShadow";
						shadowGo.transform.parent = childGO.transform;
						shadowGo.transform.localPosition = new Vector3(8, -8, 1);
						shadowGo.transform.localScale *= SCALE_FACTOR;
					}
				}
			}
		}
	}

	private void OnBattleBackgroundShow(int stageid, int stageType)
	{
		StartCoroutine (DoOnBattleBackgroundShow(stageid, stageType));
	}

	/// <summary>
	/// stageType 0, 1 and 2 read the normal, big and act stage tables. Any other type leaves sd
	/// null, and the background stays as it is.
	/// </summary>
	private IEnumerator DoOnBattleBackgroundShow(int stageid, int stageType)
	{
		BundleManager bMgr = Globals.Instance.BundleManager;
		bool bEnd = false;
		StageData sd = null;

		if (stageType == 0) {
			sd = Globals.Instance.StageManager.GetStageData(stageid, out bEnd);
		} else if (stageType == 1) {
			sd = Globals.Instance.StageManager.GetBigStageData(stageid, out bEnd);
		} else if (stageType == 2) {
			sd = Globals.Instance.StageManager.GetActStageData(stageid);
		}

		if (sd != null) {
			// Scene ids such as "BG_7" lose the prefix and are grouped by three: 7 / 3 + 1 = 3
			// gives bundle "BattleBackground3", while BG_0 to BG_2 give bundle 1.
			string scenestr = sd.sceneID.Replace("BG_", string.Empty);
			int sceneID = 0;
			// A scene id that does not parse ends the coroutine without changing the background or
			// m_BackgroundBundleName.
			if(!int.TryParse(scenestr, out sceneID)) {
				yield break;
			}
			sceneID = sceneID/3+1;
			m_BackgroundBundleName = "BattleBackground"+sceneID;
			Object obj = Resources.Load("Atlases/"+m_BackgroundBundleName, typeof(GameObject));
			if (obj) {
				GameObject bgGo = Instantiate(obj) as GameObject;
				// The instantiated atlas object is parented here, so it stays alive as long as
				// this UI and the sprite can keep using it.
				bgGo.transform.parent = transform;
				
				UIAtlas backAtlas = bgGo.GetComponent<UIAtlas>();
				if (backAtlas != null) {
					Utility.DebugLogWarning(">>>>>> DoOnBattleBackgroundShow:"+backAtlas.spriteList.Count+" stageid:"+stageid+" sd.sceneID:"+sd.sceneID, this);
					UISprite sp = background.GetComponent<UISprite>();
					if(sp != null) {
						sp.atlas = backAtlas;
						// Inside the selected atlas, the sprite is picked by the full scene id,
						// prefix included.
						sp.spriteName = backAtlas.GetSprite(sd.sceneID).name;
					}
				}
			}
			
			obj = null;
		}
	}

	/// <summary>
	/// Polls each frame until the background material exists, sets the offset once and ends. Unlike
	/// DoMove, it does not animate.
	/// </summary>
	private IEnumerator DoSetBackgroundTextureOffest(float offset)
	{
		while (true) {
			if (background.material != null) {
				background.material.mainTextureOffset = new Vector2(0, offset);
				break;
			}
			yield return 0;
		}
	}

	/// <summary>
	/// Shows a stage battle in a fixed order: the background loads first, then the player's cards,
	/// the scroll or final layout, any revive prompt, the wait for the scroll, the enemy banner,
	/// enemy cards, and finally preparation for the start.
	/// </summary>
	private IEnumerator DoOnShow(StageStateProto info, bool bNewGuide)
	{
		m_StageStateProto = info;
		// Waiting here means the background sprite is set before any card is built.
		yield return StartCoroutine (DoOnBattleBackgroundShow (info.stageId, info.stageType));

		Object obj = Globals.Instance.BundleManager.LoadActorProto ();
		ClearEenemySlots();
		ShowOwnSandbox(obj, info, false);
		// Battle 3 jumps to offset 0.46, the end of two scroll steps, and shows the frames.
		// Battles 1 and 2 scroll unless a revive is pending. Battle 0 resets the offset to 0.
		if (info.currentBattleId > 0) {
			if (info.currentBattleId == 3) {
				StartCoroutine (DoSetBackgroundTextureOffest (0.46f));
				AjustLayout(false, false, true);
			} else if (info.needRevive != true) {
				BeginMove (info.currentBattleId);
			}
		} else {
			StartCoroutine (DoSetBackgroundTextureOffest (0.0f));
		}

		// A pending revive computes the price and opens the result UI with it. DoOnShow still goes
		// on to build the enemies underneath.
		if (info.needRevive) {
			CalculateReviveCost();
			Globals.Instance.GUIListener.OnBattleResultUIShow (false, m_totalPrice);
		}

		m_RoundCount.text = "0/30";

		// Continues only after OnStop, so the enemy banner and cards appear once the background
		// has stopped.
		while (bMove) {
			yield return 0;
		}

		// Only battle 2 plays the incoming-enemy banner, and not while a revive is pending.
		if (info.currentBattleId == 2 && info.needRevive != true) {
			yield return StartCoroutine (DoEnemyComing (false));
		}

		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer ();
		PlayerPropertyMain pm = actor.m_property.m_mainPro;
		PlayerPropertyCard pc = actor.m_property.m_CardPro;
		PlayerPropertyFriend pf = actor.m_property.m_FriendPro;

		foreach (var enemy in info.currentBattleEnemies) {
			int slot = enemy.slotId;
			// Stage enemies use server slot ids 6 to 11, turned into top-slot indexes 0 to 5.
			// Diamond level is always 0 for them.
			EnemyCardCreate(obj, slot-6, enemy.cardId, enemy.level, enemy.isBoss, false, 0);
		}

		// Outside the guide, restraint markers are drawn for battles 0 to 2. In the guide, the
		// guide step callback runs instead.
		if (bNewGuide != true) {
			if (info.currentBattleId != 3) {
				SandboxRestraintShow ();
			}
			// In battle 2, a screenshot for sharing is taken 2 s after the enemies appear, then a
			// further 0.5 s passes before preparation.
			if(info.currentBattleId == 2) {
				yield return new WaitForSeconds(2.0f);
				Globals.Instance.ShareManager.isNeedShare = true;
				Globals.Instance.ShareManager.CaptureScreenshot(ShareManager.ShareStage.STAGE_DEFEAT_BOSS);
				yield return new WaitForSeconds(0.5f);
			}
		} else {
			if(m_OnNewGuideStep != null) {
				m_OnNewGuideStep();
			}
		}

		if (bNewGuide != true) {
			// Only battles 0-2 are prepared for a start, and not under the revive prompt; battle 3
			// just refreshes the reward count.
			if (info.currentBattleId >= 0 && info.currentBattleId < 3 && !info.needRevive) {
				PrepareBattle ();
			}
			// Resets the reward counter to the number of items in the stage box, for every battle
			// id.
			SetRewardItem (info.box);
		} else {
			// In the guide, everything is hidden and dragging stays off. The guide drives the next
			// steps through m_OnNewGuideStep.
			AjustLayout(false, false, false);
		}
		yield return 0;
	}
	
	/// <summary>
	/// slot is a top-slot index, 0 to 5. A boss card stays full size and gets the long blood bar. A
	/// normal card is scaled by SCALE_FACTOR. bCheckCard works as in ShowOwnSandbox.
	/// </summary>
	private void EnemyCardCreate(Object obj, int slot, int cardID, int level, bool isBoss, bool bCheckCard, int diamondLevel)
	{
		GameObject bgGO = Instantiate(obj) as GameObject;
		if (bgGO) {
			BattleSandboxSlotInfo ssi = bgGO.GetComponent<BattleSandboxSlotInfo>();
			if(ssi == null) {
				ssi = bgGO.AddComponent<BattleSandboxSlotInfo>();
			}
			bgGO.name = "ActorProto";
			bgGO.transform.parent = topSlots[slot].transform;
			// A boss in indexes 3 to 5 sits 60 units lower, and one in 0 to 2 sits 60 units
			// higher. Normal cards stay centred.
			if(!isBoss) {
				bgGO.transform.localPosition = new Vector3(0f, 0f, 0f);
			} else {
				if (slot > 2 && slot < 6) {
					bgGO.transform.localPosition = new Vector3(0f, -60f, 0f);
				} else if (slot >= 0 && slot < 3) {
					bgGO.transform.localPosition = new Vector3(0f, 60f, 0f);
				}
			}

			string atlasPath = "Common/CardIcon/";
			CardData cd = Globals.Instance.CardManager.GetCardData(cardID);
			if (cd != null) {
				ssi.m_armID = cd.m_CardTypeID;
				Utility.DebugLog(cd.m_CardIcon, this);
				GameObject childGO = Globals.Instance.CreateCardHelper.CreateCardIcon(cd.m_CardIcon, cd.m_StarLevel, cd.m_CardTypeName, diamondLevel);
				if (childGO != null) {
					GameObject nameobj = Instantiate(Resources.Load("Common/CardNameLabel")) as GameObject;
					nameobj.name = "cardname";
					nameobj.transform.parent = childGO.transform.Find("Sprite");
					nameobj.transform.localPosition = new Vector3(-115, 0, -2);
					UILabel label = nameobj.GetComponentInChildren<UILabel>();
					label.text = cd.m_CardName;

					childGO.name = "CardIcon";
					childGO.transform.parent = bgGO.transform;
					childGO.transform.localPosition = new Vector3(0, 0, 0);
					UISprite cardIconSprite = childGO.GetComponentInChildren<UISprite>();
					if (cardIconSprite)
					{
						cardIconSprite.MakePixelPerfect();
					}

					// The icon must have a Sprite child with card, frame and typeIcon children.
					// Each fades in at 0.5 per second, which takes about 2 s.
					Transform tchild = childGO.transform.Find("Sprite");
					Transform card = tchild.Find("card");
					Transform frame = tchild.Find("frame");
					Transform typeIcon = tchild.Find("typeIcon");

					UISprite spcard = card.GetComponent<UISprite>();
					UISprite spframe = frame.GetComponent<UISprite>();
					UISprite spicon = typeIcon.GetComponent<UISprite>();
					GameObject cardgo = spcard.gameObject;
					GameObject framego = spframe.gameObject;
					GameObject iconngo = spicon.gameObject;
					StartCoroutine(DoSpriteFadeInOut(cardgo, 0.5f, true));
					StartCoroutine(DoSpriteFadeInOut(framego, 0.5f, true));
					StartCoroutine(DoSpriteFadeInOut(iconngo, 0.5f, true));

					if(!isBoss) {
						if(tchild) {
							tchild.localScale *= SCALE_FACTOR;
							if (bCheckCard) {
								BoxCollider bc = childGO.GetComponent<BoxCollider>();
								if(bc == null) {
									bc = childGO.AddComponent<BoxCollider>();
								}
								bc.size = tchild.localScale;
								CardHeadInfo chi = childGO.GetComponent<CardHeadInfo>();
								if(chi == null) {
									chi = childGO.AddComponent<CardHeadInfo>();
								}
								chi.m_CardID = cardID;
								chi.m_Level = level;
							}
						}
					}

					// Normal bars go to (-52, -96) and boss bars to (-95, -125). Their background
					// fades in at 0.8 per second (1.25 s), and their foreground at 0.5 per second
					// (2 s).
					if (!bCheckCard) {
						GameObject bloodbarGo = null;
						if(!isBoss) {
							bloodbarGo = Instantiate(BloodProgressBarPrefab) as GameObject;
							bloodbarGo.name = "BloodBar";
							bloodbarGo.transform.parent = childGO.transform;
							bloodbarGo.transform.localPosition = new Vector3(-52, -96, 0);
						} else {
							bloodbarGo = Instantiate(LongBloodProgressBarPrefab) as GameObject;
							bloodbarGo.name = "BloodBar";
							bloodbarGo.transform.parent = childGO.transform;
							bloodbarGo.transform.localPosition = new Vector3(-95, -125, 0);
						}

						Transform pro = bloodbarGo.transform.Find("Background");
						StartCoroutine(DoSpriteFadeInOut(pro.gameObject, 0.8f, true));
						pro = bloodbarGo.transform.Find("Foreground");
						StartCoroutine(DoSpriteFadeInOut(pro.gameObject, 0.5f, true));
					}

					
					// At z 2 the shadow sits behind the icon, one unit further back than the
					// player's shadows.
					GameObject shadowGo = Instantiate(CardShadowPrefab) as GameObject;
					if (shadowGo != null) {
						shadowGo.name = "CardShadow";
						shadowGo.transform.parent = childGO.transform;
						shadowGo.transform.localPosition = new Vector3(8, -8, 2);
						if(!isBoss) {
							shadowGo.transform.localScale *= SCALE_FACTOR;
						}
						StartCoroutine(DoSpriteFadeInOut(shadowGo, 0.5f, true));
					}

					// The actor is initialised again after the icon is attached, so it picks up
					// the new children.
					Actor actor = bgGO.transform.GetComponent<Actor>();
					if(actor != null) {
						actor.Init();
					}
				}
			}
		}
	}

	/// <summary>
	/// Slides a banner from x -600 to 0, then pops and fades in a title, shakes the camera, and
	/// after 1.5 s slides the two out to opposite sides, fades and destroys them. bChangeCard only
	/// picks a different title sprite. The whole run takes about 3.2 s of scaled time.
	/// </summary>
	private IEnumerator DoEnemyComing(bool bChangeCard)
	{
		yield return new WaitForSeconds(0.2f);
		int bannerIndex = 2;
		int titleIndex = 1;
		if (bChangeCard) {
			bannerIndex = 2;
			titleIndex = 0;
		}
		UISprite sp = NGUITools.AddSprite (gameObject, BattleSceneAtlas, BattleSceneAtlas.spriteList[bannerIndex].name);
		UISprite sp1 = NGUITools.AddSprite (gameObject, BattleSceneAtlas, BattleSceneAtlas.spriteList[titleIndex].name);
		
		if (sp != null) {
			sp.MakePixelPerfect ();
			sp.depth = 1;
			sp.transform.localPosition = new Vector3(-600, 200, -3);
			iTween.MoveTo(sp.gameObject, iTween.Hash("position", new Vector3(0, 200, -3), "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.4f));
		}
		
		if (sp1 != null) {
			sp1.MakePixelPerfect ();
			sp1.depth = 2;
			// The title starts invisible, so DoSpriteFadeInOut can raise it from zero.
			sp1.alpha = 0.0f;
			sp1.transform.localPosition = new Vector3(0, 200, -3);
			yield return new WaitForSeconds(0.4f);
			StartCoroutine(DoSpriteFadeInOut(sp1.gameObject, 4.0f, true));
			// ScaleFrom starts the title at a large scale and shrinks it back to the pixel-perfect
			// scale set above.
			iTween.ScaleFrom(sp1.gameObject, iTween.Hash("scale", new Vector3(798, 272, -3), "islocal", true, "easetype", iTween.EaseType.easeInBounce, "time", 0.4f));
			
			yield return new WaitForSeconds(0.2f);
			// The camera is looked up by its object name, "Camera". If none is found, the shake is
			// skipped.
			GameObject camObj = GameObject.Find ("Camera");
			if (camObj != null) {
				iTween.ShakePosition (camObj, new Vector3 (10, 10, 1), 0.5f);
			}
		}
		
		yield return new WaitForSeconds (1.5f);
		
		iTween.MoveTo (sp.gameObject, 
		               iTween.Hash ("position", new Vector3 (550, 200, -3), "islocal", true, "easetype", iTween.EaseType.easeOutBounce, "time", 0.6f));
		iTween.MoveTo (sp1.gameObject, 
		               iTween.Hash ("position", new Vector3 (-550, 200, -3), "islocal", true, "easetype", iTween.EaseType.easeOutBounce, "time", 0.6f));
		
		yield return new WaitForSeconds (0.3f);
		// At 4 per second, the fades finish in 0.25 s, well inside the 0.6 s wait before
		// destruction.
		StartCoroutine(DoSpriteFadeInOut(sp.gameObject, 4.0f, false));
		StartCoroutine(DoSpriteFadeInOut(sp1.gameObject, 4.0f, false));
		
		yield return new WaitForSeconds (0.6f);
		Destroy (sp.gameObject);
		Destroy (sp1.gameObject);
	}

	/// <summary>
	/// Uses the first UISprite, UISlicedSprite or UIFilledSprite under go, checked in that order.
	/// Alpha changes linearly by speed per second: from 0 up to 1 when bIn is true, from 1 down to
	/// 0 otherwise. At speed 4 the fade takes 0.25 s. The last value written can pass 1 or drop
	/// below 0 by one frame's step.
	/// </summary>
	private IEnumerator DoSpriteFadeInOut(GameObject go, float speed, bool bIn)
	{
		if (go == null) 
			yield break;

		UIWidget sp = null;
		if(go.GetComponentInChildren<UISprite>()) {
			sp = go.GetComponentInChildren<UISprite>();
		}
		else if(go.GetComponentInChildren<UISlicedSprite>()) {
			sp = go.GetComponentInChildren<UISlicedSprite>();
		}
		else if(go.GetComponentInChildren<UIFilledSprite>()) {
			sp = go.GetComponentInChildren<UIFilledSprite>();
		}
		float alpha = 1.0f;
		if (bIn) {
			alpha = 0.0f;
		}

		while (true) {
			if (bIn) {
				alpha += Time.deltaTime*speed;
			} else {
				alpha -= Time.deltaTime*speed;
			}

			// If no widget was found, or it was destroyed mid-fade, the coroutine ends without
			// touching anything further.
			if(sp) {
				sp.alpha = alpha;
				if (bIn) {
					if(alpha >= 1.0f) {
						break;
					}
				} else {
					if(alpha <= 0.0f) {
						break;
					}
				}
			}
			else {
				yield break;
			}
			
			yield return 0;
		}
		yield return 0;
	}

	/// <summary>
	/// Each shown restraint marker gets its own RestraintSlot name, so removal looks up all three
	/// names.
	/// </summary>
	private void ClearSandboxRestraint()
	{
		for (int i = 0; i<3; i++) {
			Transform t = transform.Find("RestraintSlot"+i);
			if(t) {
				DestroyImmediate(t.gameObject);
			}
		}
	}

	/// <summary>
	/// For each of the three front positions, the own card in slot i is compared with the enemy
	/// card in top slot i. OtherDataManager returns a state for the two arm ids, and states 0 and 1
	/// each show a different marker sprite that fades in over 2 s.
	/// </summary>
	public void SandboxRestraintShow()
	{
		ClearSandboxRestraint();
		OtherDataManager odm = Globals.Instance.OtherDataManager;
		
		for (int i = 0; i<3; i++) {
			BattleSandboxSlotInfo ownssi = bottleSlots[i].GetComponentInChildren<BattleSandboxSlotInfo>();
			int ownarmID = -1;
			int enemyarmID = -1;
			if (ownssi != null) {
				ownarmID = ownssi.m_armID ;
			}
			
			BattleSandboxSlotInfo enemyssi = topSlots[i].GetComponentInChildren<BattleSandboxSlotInfo>();
			if (enemyssi != null) {
				enemyarmID = enemyssi.m_armID;
			}
			
			// If either side of a position has no card, or the card had no card data, no marker is
			// drawn there.
			if (ownarmID == -1 || enemyarmID == -1) {
				continue;
			}
			
			// State -1 means no marker. Any state other than -1, 0 or 1 still creates an empty
			// RestraintSlot object, which the next clear removes.
			int state = odm.GetRestraintState(ownarmID , enemyarmID);
			if (state == -1) {
				continue;
			}
			
			
			GameObject go = new GameObject();
			go.name = "RestraintSlot"+i;
			go.transform.parent = transform;
			// Markers sit at x -180, 0 and 180 for positions 0, 1 and 2.
			go.transform.localPosition = new Vector3(-180+i*180, 0, 0);
			int atlasindex = -1;
			if (state == 0) {
				atlasindex = 39;
			} else if (state == 1) {
				atlasindex = 38;
			}
			
			if (atlasindex != -1) {
				UISprite sp = NGUITools.AddSprite (go, BattleAtlas, BattleAtlas.spriteList[atlasindex].name);
				StartCoroutine(DoSpriteFadeInOut(go, 0.5f, true));
			}
		}
	}

	/// <summary>
	/// Restores the saved speed level and checks it against the player's current level and VIP. A
	/// speed the player no longer qualifies for drops to 0. It then sets the button icon and the
	/// global time scale.
	/// </summary>
	private void OnSpeedupShow()
	{
		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer ();
		PlayerPropertyMain pm = actor.m_property.m_mainPro;

		string lastserviceid = PlayerPrefs.GetString ("LastServiceID");
		// The key joins the last service id, "SAVE_GAME_SPEED" and the player id, the same key
		// OnSpeedupBtnClick writes. A missing key reads as 0.
		int speed = PlayerPrefs.GetInt(lastserviceid + "SAVE_GAME_SPEED" + pm.m_id.ToString ());
		switch (speed) {
		case 2:
			// Example: a saved speed 2 with level 25 and VIP 0 drops to 0, which gives time scale
			// 1.
			if (pm.m_level < 30 && pm.m_VipInfo.level < 1) {
				speed = 0;
			}
			break;
		case 3:
			// Both tests together reduce to VIP below 1, which is the same rule getMaxSpeedup uses
			// for speed 3.
			if(pm.m_VipInfo.level < 6 && pm.m_VipInfo.level < 1) {
				speed = 0;
			}
			break;
		case 4:
			if(pm.m_VipInfo.level < 6) {
				speed = 0;
			}
			break;
		default:
			break;
		}

		pm.m_Speedup = speed;
		switch (pm.m_Speedup) {
		case 0:
			speedupSprite.spriteName = BattleAtlas.spriteList[42].name;
			break;
		case 1:
			speedupSprite.spriteName = BattleAtlas.spriteList[25].name;
			break;
		case 2:
			speedupSprite.spriteName = BattleAtlas.spriteList[43].name;
			break;
		case 3:
			speedupSprite.spriteName = BattleAtlas.spriteList[61].name;
			break;
		case 4:
			speedupSprite.spriteName = BattleAtlas.spriteList[62].name;
			break;
		default:
			break;
		}
		// Speeds 0 to 4 give time scales 1 to 5. This scales Time.deltaTime, so every
		// WaitForSeconds and fade on this screen runs faster too.
		Time.timeScale = pm.m_Speedup + 1;
	}

	public void BattleChangeCard(List<ChangeCardProto> changeCards)
	{
		StartCoroutine (DoBattleChangeCard(changeCards));
	}

	/// <summary>
	/// Plays the banner first, then swaps each listed enemy card in place, waits 0.5 s and fires
	/// m_OnChangeCardFinish. Slot ids are server ids 6 to 11.
	/// </summary>
	private IEnumerator DoBattleChangeCard(List<ChangeCardProto> changeCards)
	{
		yield return StartCoroutine (DoEnemyComing (true));

		string pathstr = "Common/CardIcon/";
		int count = changeCards.Count;
		for (int i = 0; i<count; i++) {
			int slotid = changeCards[i].slotId;
			Transform t = topSlots[slotid-6].transform.FindChild("ActorProto");
			if (t) {
				Transform t1 = t.Find("CardIcon");
				if(t1) {
					CardData cd = Globals.Instance.CardManager.GetCardData(changeCards[i].toCardId);
					if(cd != null) {
						GameObject cardIcon = Globals.Instance.CreateCardHelper.CreateCardIcon(cd.m_CardIcon, cd.m_StarLevel, cd.m_CardTypeName, 0);
						if (cardIcon != null) {
							GameObject nameLabel = Instantiate(Resources.Load("Common/CardNameLabel")) as GameObject;
							nameLabel.name = "cardname";
							nameLabel.transform.parent = cardIcon.transform.Find("Sprite");
							nameLabel.transform.localPosition = new Vector3(-115, 0, -2);
							UILabel label = nameLabel.GetComponentInChildren<UILabel>();
							label.text = cd.m_CardName;

							cardIcon.name = "CardIcon";
							cardIcon.transform.parent = t;
							cardIcon.transform.localPosition = new Vector3(0f, 0f, 0f);

							// IsBoss reads m_FighterInfoList, so SetFighterInfo must have run for
							// the new boss layout to apply.
							bool isBoss = IsBoss(slotid);
							Transform tt = cardIcon.transform.Find("Sprite");
							if (tt) {
								if (!isBoss) {
									tt.localScale *= SCALE_FACTOR;
								} else {
									// Server ids 9 to 11 move down 60 and ids 6 to 8 move up 60,
									// the same rows as indexes 3 to 5 and 0 to 2 in
									// EnemyCardCreate.
									if (slotid > 8 && slotid < 12) {
										t.localPosition = new Vector3(0f, -60f, 0f);
									} else if (slotid >= 6 && slotid < 9) {
										t.localPosition = new Vector3(0f, 60f, 0f);
									}
								}
							}

							Actor actor = topSlots[slotid-6].GetComponentInChildren<Actor>();
							if(actor) {
								StartCoroutine(DoChangeCardAnim(cardIcon, t1.gameObject, actor, isBoss));
							}
						}
					}
				}
			}
		}

		yield return new WaitForSeconds (0.5f);
		if(m_OnChangeCardFinish != null) {
			m_OnChangeCardFinish(true);
		}
	}

	/// <summary>
	/// The old BloodBar moves to the new icon with its current fill kept, so the hp shown is not
	/// reset. The old icon is then destroyed, and the new one fades in over 0.25 s while scaling
	/// down from 2. After 0.1 s, the actor is initialised again.
	/// </summary>
	private IEnumerator DoChangeCardAnim(GameObject tocard, GameObject fromCard, Actor actor, bool isBoss)
	{
		Transform blood = fromCard.transform.Find("BloodBar");
		if (blood) {
			blood.parent = tocard.transform;
			if(!isBoss) {
				blood.localPosition = new Vector3(-52, -96, 0);
			} else {
				blood.localPosition = new Vector3(-95, -125, 0);
			}
		}
		// The old icon is removed right away, after its bar has been moved, so the slot holds a
		// single CardIcon from here on.
		DestroyImmediate (fromCard);

		UISprite sp = tocard.GetComponentInChildren<UISprite>();
		Vector3 fromVec3 = new Vector3 (2, 2, 0);
		StartCoroutine (DoSpriteFadeInOut (tocard, 4, true));
		iTween.ScaleFrom (tocard, iTween.Hash ("scale", fromVec3, "islocal", true, "easetype", iTween.EaseType.easeInBounce, "time", 0.4f));
		
		yield return new WaitForSeconds (0.1f);
		actor.Init ();
	}

	/// <summary>
	/// num 1-3 picks the round sprite directly. The default -1 picks it from the current battle id.
	/// Without a stored stage state the first round's number is shown.
	/// </summary>
	public void ShowRound(int num = -1)
	{
		UISprite totalSprite = null;
		UISprite sepSprite = null;
		UISprite roundSprite = null;
		int roundIndex = 12;
		if (m_StageStateProto != null) {
			if (num == -1) {
				if (m_StageStateProto.currentBattleId == 1) {
					roundIndex = 13;
				} else if (m_StageStateProto.currentBattleId == 2) {
					roundIndex = 15;
				}
			} else {
				if(num == 1) {
					roundIndex = 12;
				} else if(num == 2) {
					roundIndex = 13;
				} else if(num == 3) {
					roundIndex = 15;
				}
			}
		}
		
		roundSprite = NGUITools.AddSprite (gameObject, BattleSceneAtlas, BattleSceneAtlas.spriteList[roundIndex].name);
		if(roundSprite) {
			roundSprite.name = "num1";
			roundSprite.MakePixelPerfect();
			roundSprite.transform.localPosition = new Vector3(-50, 20, -1);
		}
		
		sepSprite = NGUITools.AddSprite (gameObject, BattleSceneAtlas, BattleSceneAtlas.spriteList[14].name);
		if(sepSprite) {
			sepSprite.name = "sep";
			sepSprite.MakePixelPerfect();
			sepSprite.transform.localPosition = new Vector3(0, 0, -1);
		}
		
		// The total always uses index 15, the same sprite as the round-3 number.
		totalSprite = NGUITools.AddSprite (gameObject, BattleSceneAtlas, BattleSceneAtlas.spriteList[15].name);
		if(totalSprite) {
			totalSprite.name = "num2";
			totalSprite.MakePixelPerfect();
			totalSprite.transform.localPosition = new Vector3(30, -20, -1);
		}

		// The separator is placed at the centre, the round number above left and the total below
		// right, before the slide-in starts.
		StartCoroutine (DoRoundShow(roundSprite.gameObject, sepSprite.gameObject, totalSprite.gameObject));
	}

	/// <summary>
	/// Both numbers slide in from x -600 and x 600, the separator fades in, all three hold for
	/// about 1 s, then fade out and are destroyed about 1.6 s after the start. At the end,
	/// m_OnChangeCardFinish fires.
	/// </summary>
	private IEnumerator DoRoundShow(GameObject roundNum, GameObject separator, GameObject total)
	{
		iTween.MoveFrom (roundNum, iTween.Hash ("position", new Vector3 (-600, 0, -1), "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.4f));
		iTween.MoveFrom (total, iTween.Hash ("position", new Vector3 (600, 0, -1), "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.4f));

		yield return new WaitForSeconds (0.2f);
		StartCoroutine (DoSpriteFadeInOut (separator, 4.0f, true));

		yield return new WaitForSeconds (1.0f);
		StartCoroutine (DoSpriteFadeInOut(roundNum, 4.0f, false));
		StartCoroutine (DoSpriteFadeInOut (separator, 4.0f, false));
		StartCoroutine (DoSpriteFadeInOut (total, 4.0f, false));

		yield return new WaitForSeconds (0.4f);
		Destroy(roundNum);
		Destroy (separator);
		Destroy (total);
		if (m_OnChangeCardFinish != null) {
			m_OnChangeCardFinish(true);
		}
	}

	/// <summary>
	/// Records analytics, restores the speed and, for battle 3, opens the balance screen, then
	/// starts DoOnShow. A start is recorded when battle 0 begins for the auto battle stage or any
	/// act stage, or when battle 2 is shown for another stage.
	/// </summary>
	public void OnShow(StageStateProto info, bool bNewGuide)
	{
		if (((info.stageId == Globals.Instance.AutoBattleManager.battleStageID) || (info.stageType == 2))
		    && info.currentBattleId == 0) {
			Utility.DebugLogWarning("start from select stageid:"+info.stageId+" stageType:"+info.stageType+" curBattleId:"+info.currentBattleId, null);
			// The key joins stage type and stage id. Example: type 1, stage 42 gives 2 * 10000 +
			// 42 = 20042.
			int statkey = (info.stageType + 1) * 10000 + info.stageId;
			string[] statvalues = new string[1]{statkey+""};
			Globals.Instance.DataAnalysisManager.CollectData (DataAnalysisManager.DataAnalysisType.StartLevel, statvalues);
		} else if((info.stageId != Globals.Instance.AutoBattleManager.battleStageID) && info.currentBattleId == 2) {
			Utility.DebugLogWarning("start from login stageid:"+info.stageId+" stageType:"+info.stageType+" curBattleId:"+info.currentBattleId, null);
			int statkey = (info.stageType + 1) * 10000 + info.stageId;
			string[] statvalues = new string[1]{statkey+""};
			Globals.Instance.DataAnalysisManager.CollectData (DataAnalysisManager.DataAnalysisType.StartLevel, statvalues);
		}

		Utility.DebugLog ("########### myth stage type:" + info.stageType, this);

		isNewGuide = bNewGuide;

		// Speed is restored on every show, so a value changed elsewhere is checked and applied
		// again.
		OnSpeedupShow ();

		// Battle 3 is the end of the stage. The balance UI gets the box, the helper's brief info
		// if there is a helper, the player's level, exp and energy, and the last revive price. The
		// finish event uses the same key as the start event.
		if (info.currentBattleId == 3) {
			Actor actor = Globals.Instance.PlayerManager.GetMainPlayer ();
			PlayerPropertyMain ppm = actor.m_property.m_mainPro;
			PlayerPropertyFriend pf = actor.m_property.m_FriendPro;
			BriefPlayersInfo bpi = null;
			if(info.helper != null) {
				bpi = pf.GetPlayerInfo(info.helper.id);
			}
			Utility.DebugLog("EnterBattleBalance", this);
			Globals.Instance.GUIListener.EnterBattleBalance(info.box, bpi, ppm.m_level, ppm.m_exp, ppm.m_energy, m_totalPrice);
			
			int statkey = (info.stageType + 1) * 10000 + info.stageId;
			string[] statvalues = new string[1]{statkey+""};
			Globals.Instance.DataAnalysisManager.CollectData (DataAnalysisManager.DataAnalysisType.FinishLevel, statvalues);
		}
		StartCoroutine (DoOnShow (info, bNewGuide));
	}

	/// <summary>
	/// Hides the stage background, puts up the PVP background, builds the player's side without
	/// stage info, optionally plays the stimulate animation, adds enemies, shows the blood bars and
	/// reports through m_OnChangeCardFinish.
	/// </summary>
	private IEnumerator DoOnBeachHeadBattleShow(List<FighterProto> cards, bool stimulated)
	{
		background.gameObject.active = false;

		LoadPvpBackground ();
		
		Object obj = Globals.Instance.BundleManager.LoadActorProto ();
		ClearEenemySlots();
		ShowOwnSandbox(obj, null, false);

		if (stimulated) {
			yield return StartCoroutine(DoShowStimulate());
		}

		foreach (var enemy in cards) {
			int slot = enemy.id;
			// Fighter ids 0 to 5 are the player's own side and are skipped. Ids 6 to 11 become top
			// indexes, always at level 1.
			if(slot <= 5) {
				continue;
			}
			EnemyCardCreate(obj, slot-6, enemy.cardId, 1, enemy.isBoss, false, 0);
		}

		// No start button, blood bars visible, frames hidden and dragging off: the fight follows
		// without a preparation step.
		AjustLayout(false, true, false);

		m_RoundCount.text = "0/30";
		if(m_OnChangeCardFinish != null) {
			m_OnChangeCardFinish(true);
		}

		yield return 0;
	}

	public void OnBeachHeadBattleShow(List<FighterProto> cards, bool stimulated)
	{
		OnSpeedupShow ();
		StartCoroutine (DoOnBeachHeadBattleShow (cards, stimulated));
		Globals.Instance.SoundManager.NotifySoundSwitch (SoundManager.SoundType.BattleSound);
	}

	/// <summary>
	/// Shows the first sprite of the PVP atlas at z 3, behind the slot contents.
	/// </summary>
	private void LoadPvpBackground()
	{
		Object obj = Resources.Load("Atlases/PVPBackground", typeof(GameObject));
		if (obj != null) {
			GameObject bgGo = Instantiate(obj) as GameObject;
			bgGo.transform.parent = transform;
			
			UIAtlas backAtlas = bgGo.GetComponent<UIAtlas>();
			if (backAtlas != null) {
				UISprite sp = NGUITools.AddSprite(gameObject, backAtlas, backAtlas.spriteList[0].name);
				if(sp != null) {
					sp.MakePixelPerfect();
					sp.transform.localPosition = new Vector3(0, 0, 3);
				}
			}
		}
		
		obj = null;
	}

	/// <summary>
	/// PVP sandbox slot ids are used as top indexes directly, so they must be 0 to 5. The banner
	/// plays only when stimulate is false. After a 0.2 s pause, m_OnChangeCardFinish fires.
	/// </summary>
	private IEnumerator DoOnPVPBattleShow(List<TargetSandboxSlotInfo> sandbox, bool stimulate)
	{
		background.gameObject.active = false;
		LoadPvpBackground ();
		
		Object obj = Globals.Instance.BundleManager.LoadActorProto ();
		ClearEenemySlots();
		ShowOwnSandbox(obj, null, false);

		AjustLayout(false, true, false);

		m_RoundCount.text = "0/30";
		if (stimulate != true) {
			yield return StartCoroutine(DoEnemyComing(false));
		} 

		foreach (var enemy in sandbox) {
			int slot = enemy.slotId;
			EnemyCardCreate(obj, slot, enemy.cardID, enemy.cardLevel, false, false, enemy.diamondLevel);
		}

		yield return new WaitForSeconds(0.2f);

		if(m_OnChangeCardFinish != null) {
			m_OnChangeCardFinish(true);
		}

		yield return 0;
	}

	public void OnPVPBattleShow(List<TargetSandboxSlotInfo> sandbox, bool stimulate)
	{
		OnSpeedupShow ();

		m_PvpSandbox = sandbox;
		StartCoroutine (DoOnPVPBattleShow (sandbox, stimulate));
		Globals.Instance.SoundManager.NotifySoundSwitch (SoundManager.SoundType.BattleSound);
	}

	/// <summary>
	/// Rebuilds both sides as a read-only comparison, with card colliders and head info, then draws
	/// restraint markers, shows the leave button and hides the info panel.
	/// </summary>
	public void OnPVPCompareSandboxShow()
	{
		Object obj = Globals.Instance.BundleManager.LoadActorProto ();
		ClearEenemySlots();
		ShowOwnSandbox(obj, null, true);
		foreach (var enemy in m_PvpSandbox) {
			int slot = enemy.slotId;
			EnemyCardCreate(obj, slot, enemy.cardID, enemy.cardLevel, false, true, enemy.diamondLevel);
		}

		SandboxRestraintShow ();

		LeaveBtn.gameObject.SetActiveRecursively (true);
		InfoPanelWnd.SetActiveRecursively (false);
	}

	public void ShowStimulate()
	{
		StartCoroutine (DoShowStimulate ());
	}

	/// <summary>
	/// A banner and a PVP title pop in, the camera shakes, and both fade out over 1 s and are
	/// destroyed. A marker prefab then rises from each filled sandbox slot to local y 100 over 2 s,
	/// is removed, and m_OnPVPStimulateFinish fires.
	/// </summary>
	private IEnumerator DoShowStimulate()
	{
		int bannerIndex = 2;
		int titleIndex = 13;
		UISprite sp = NGUITools.AddSprite (gameObject, BattleSceneAtlas, BattleSceneAtlas.spriteList[bannerIndex].name);
		
		if (sp) {
			sp.depth = 0;
			sp.transform.localPosition = new Vector3(0, 0, -1);
			sp.MakePixelPerfect ();
		}
		
		UISprite sp1 = NGUITools.AddSprite (gameObject, PVPAtlas, PVPAtlas.spriteList[titleIndex].name);
		
		if (sp1) {
			sp1.depth = 1;
			sp1.alpha = 0.0f;
			sp1.transform.localPosition = new Vector3(0, 0, -2);
			sp1.MakePixelPerfect ();
		}			
		
		iTween.MoveFrom(sp.gameObject, iTween.Hash("position", new Vector3(-620, 0, -1), "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.4f));
		yield return new WaitForSeconds(0.4f);
		
		StartCoroutine(DoSpriteFadeInOut(sp1.gameObject, 4.0f, true));
		iTween.ScaleFrom(sp1.gameObject, iTween.Hash("scale", new Vector3(560, 154, -1), "islocal", true, "easetype", iTween.EaseType.easeInBounce, "time", 0.4f));
		yield return new WaitForSeconds(0.2f);

		GameObject camObj = GameObject.Find ("Camera");
		if (camObj != null) {
			iTween.ShakePosition (camObj, new Vector3(10, 10, 1), 0.5f);
		}

		yield return new WaitForSeconds (0.5f);
		
		StartCoroutine(DoSpriteFadeInOut(sp.gameObject, 1.0f, false));
		StartCoroutine(DoSpriteFadeInOut(sp1.gameObject, 1.0f, false));
		yield return new WaitForSeconds(1.0f);
		
		Destroy (sp.gameObject);
		Destroy (sp1.gameObject);

		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer ();
		PlayerPropertyMain pm = actor.m_property.m_mainPro;
		int i=0;
		int iSlot = -1;
		foreach (var slot in pm.m_SandboxInfo.slots) {
			GameObject go = Instantiate(OnePointFivePrefab) as GameObject;
			go.name = "mark";
			go.transform.parent = bottleSlots[slot.Key].transform;
			go.transform.localPosition = new Vector3 (0, 0, -2);
			iTween.MoveTo(go, iTween.Hash("y", 100, "time", 2, "islocal", true, "easetype", iTween.EaseType.linear));
		}

		yield return new WaitForSeconds (2.0f);

		// Each filled slot got exactly one "mark" child, so one Find per slot removes them all.
		for (int j = 0; j<6; j++) {
			Transform t = bottleSlots[j].transform.Find("mark");
			if(t) {
				Destroy(t.gameObject);
			}
		}

		if (m_OnPVPStimulateFinish != null) {
			m_OnPVPStimulateFinish(true);
		}
	}

	public void OnLeaveBtnClick()
	{
		Globals.Instance.GUIListener.EnterMainUI (false);
		Globals.Instance.GUIListener.OnPvpUIShow (false);
		Globals.Instance.SoundManager.NotifySoundSwitch (SoundManager.SoundType.MainPageSound);
	}

	/// <summary>
	/// Counts items by enumerating them, so a box with three items sets the counter and the label
	/// to 3.
	/// </summary>
	private void SetRewardItem(RewardProto info)
	{
		m_num1Val = 0;
		foreach (var reItem in info.items) {
			m_num1Val++;
		}

		m_num1.text = m_num1Val.ToString();
	}

	/// <summary>
	/// Enemy cards are cleared before the request is sent, so the next DoOnShow builds the new
	/// enemies on empty top slots.
	/// </summary>
	public void BattleContinue()
	{
		ClearEenemySlots ();
		NetSender.Instance.SendStageContinueCmd();
	}

	/// <summary>
	/// The three flags control the start button and its twinkle, the player's blood bars, and the
	/// slot frames. Dragging is enabled exactly when frames are shown, so cards can be rearranged
	/// only in the preparation layout.
	/// </summary>
	private void AjustLayout(bool bStartBtnShow, bool bProgressBarShow, bool bSandboxFrameShow)
	{
		StartBattleBtn.gameObject.active = bStartBtnShow;
		StartBattleBtn.gameObject.SetActiveRecursively(bStartBtnShow);
		if (!bStartBtnShow) {
			// Hiding the start button also removes the restraint markers, so they only show during
			// preparation.
			ClearSandboxRestraint();
			bStartBtnTwinkle = false;
		} else {
			bStartBtnTwinkle = true;
			StartCoroutine(DoStartBtnTwinkle());
		}

		for(int i = 0; i<6; i++) {
			Transform t = bottleSlots[i].transform.FindChild("ActorProto");
			if(t) {
				t = t.Find("CardIcon");
				if(t) {
					// Player blood bars sit at ActorProto/CardIcon/BloodBar, where ShowOwnSandbox
					// attaches them.
					t = t.Find("BloodBar");
					if(t) {
						t.gameObject.active = bProgressBarShow;
						t.gameObject.SetActiveRecursively(bProgressBarShow);
					}
				}
			}
			t = bottleSlots[i].transform.FindChild("BattleFrame");
			if(t) {
				t.gameObject.active = bSandboxFrameShow;
				t.gameObject.SetActiveRecursively(bSandboxFrameShow);
				if (bSandboxFrameShow) {
					bSandboxFrameTwinkle = true;
					UISprite us = t.GetComponent<UISprite>();
					StartCoroutine(DoFrameTwinkle(us.transform));
				} else {
					bSandboxFrameTwinkle = false;
				}
			}
			// The first DragAndDrop found under the slot is the one on the ActorProto built with
			// bCheckCard false.
			DragAndDrop dd = bottleSlots[i].GetComponentInChildren<DragAndDrop>();
			if(bSandboxFrameShow) {
				if(dd != null) {
					dd.enabled = true;
				}
			} else {
				if(dd != null) {
					dd.enabled = false;
				}
			}

		}
	}

	/// <summary>
	/// Background and text alpha bounce between about 0 and 1 at 1 per second, so one full pulse
	/// takes about 2 s. It stops after the frame in which bStartBtnTwinkle is cleared.
	/// </summary>
	private IEnumerator DoStartBtnTwinkle()
	{
		Transform t = StartBattleBtn.transform.Find("Background");
		UISlicedSprite sp = t.GetComponent<UISlicedSprite>();

		t = StartBattleBtn.transform.Find("Text");
		UISlicedSprite sp1 = t.GetComponent<UISlicedSprite>();

		float f = 1.0f;
		bool bFlag = true;
		while (bStartBtnTwinkle) {
			if (bFlag) {
				f += Time.deltaTime;
			} else {
				f -= Time.deltaTime;
			}

			// The direction flips once alpha passes 1 or reaches 0, so values can go one frame's
			// step beyond either end.
			if(f > 1.0f) {
				bFlag = false;
			} else if (f <= 0.0f) {
				bFlag = true;
			}

			if(sp != null) {
				sp.alpha = f;
			}
			if(sp1 != null) {
				sp1.alpha = f;
			}

			yield return 0;
		}

		yield return 0;
	}
	
	/// <summary>
	/// Same bounce as the start button, for one frame sprite. Alpha starts at full and the loop
	/// stops when the shared frame flag is cleared.
	/// </summary>
	private IEnumerator DoFrameTwinkle(Transform t)
	{
		UISprite sp = t.GetComponent<UISprite>();
		sp.alpha = 1.0f;
		float f = 1.0f;
		bool bFlag = true;
		while (bSandboxFrameTwinkle) {
			if (bFlag) {
				f += Time.deltaTime;
			} else {
				f -= Time.deltaTime;
			}
			
			if(f > 1.0f) {
				bFlag = false;
			} else if (f <= 0.0f) {
				bFlag = true;
			}
			
			sp.alpha = f;
			yield return 0;
		}
		
		yield return 0;
	}

	public void BattleOnMoving()
	{
		AjustLayout (false, false, false);
	}

	/// <summary>
	/// Shows the start button and frames and enables dragging. The battle starts at once if auto
	/// battle or auto start is on. Otherwise it waits for a click or for one of those toggles.
	/// </summary>
	public void PrepareBattle()
	{
		AjustLayout (true, false, true);
		Utility.DebugLog (">>>>>>>> start battle!!", this);
		if (Globals.Instance.AutoBattleManager.isEnableAutoBattle () || autoStartBattle) {
			OnStartBattleClick ();
		} else {
			m_bWait2StartBattle = true;
		}
	}

	/// <summary>
	/// Switches to the fighting layout: button and frames hidden, dragging off, blood bars visible.
	/// </summary>
	public void StartBattle()
	{
		AjustLayout (false, true, false);
	}

	/// <summary>
	/// Finds the actor for the server slot and starts the skill on it. A skill already running is
	/// told to start, and otherwise the skill system starts a new one. The flag passed tells
	/// whether the actor is on the player's side, slot 5 or below.
	/// </summary>
	public void ActBattleStartSkill(StartSkillProto ss)
	{
		Utility.DebugLogWarning ("ActBattleStartSkill", null);
		int slot = ss.actorId;

		Actor a = null;
		
		if (slot <= 5) {
			a = bottleSlots [slot].GetComponentInChildren<Actor> ();
		} else if (slot > 5 && slot < 12) {
			a = topSlots [slot - 6].GetComponentInChildren<Actor> ();
		}
		
		if (a == null) {
			return;
		}
		
		Utility.DebugLog ("SkilliD:" + ss.skillId, this);
		SkillRunner sr = a.FindRunningSkill (ss.skillId);
		if (sr != null) {
			sr.NotifyStartSkill (slot <= 5 ? true : false);
		} else {
			a.m_SkillSystem.SkillStart (ss.skillId, slot <= 5 ? true : false);
		}
	}

	public void ActBeAttack(BeEffectProto info)
	{
		BeEffect (info, false);
	}

	public void ActBeCure(BeEffectProto info)
	{
		BeEffect (info, true);
	}

	/// <summary>
	/// Turns a hit or cure event into a skill run from the caster to the target. Nothing happens
	/// unless both slots resolve to an actor.
	/// </summary>
	private void BeEffect(BeEffectProto info, bool bCure)
	{
		Utility.DebugLogWarning ("BeEffect", null);

		int slot = info.actorId;
		int casterslot = info.casterId;
		
		Actor target = null;
		
		if (slot <= 5) {
			target = bottleSlots [slot].GetComponentInChildren<Actor> ();
		} else if (slot > 5 && slot < 12) {
			target = topSlots [slot - 6].GetComponentInChildren<Actor> ();
		}
		
		Actor caster = null;
		
		if (casterslot <= 5) {
			caster = bottleSlots [casterslot].GetComponentInChildren<Actor> ();
		} else if (casterslot > 5 && casterslot < 12) {
			caster = topSlots [casterslot - 6].GetComponentInChildren<Actor> ();
		}
		
		if (caster == null || target == null) {
			return;
		}
		
		BattleArgs ba = new BattleArgs();
		// Cures keep changeHp positive and hits negate it: a hit of 30 becomes -30.
		ba.changeHp = bCure?(int)info.changeHp:-(int)info.changeHp;
		ba.type = info.type;
		ba.slot = slot;
		ba.hp = (int)info.curHp;
		ba.reward = info.reward;
		ba.bCure = bCure;
		ba.hitPoint = info.hitPoint;
		Utility.DebugLog ("SkilliD:" + info.skillId, this);
		caster.m_SkillSystem.SkillStart (info.skillId, target, ba);
	}

	/// <summary>
	/// Returns false when no fighter has this id.
	/// </summary>
	private bool IsBoss(int slot)
	{
		bool isBoss = false;
		for (int i = 0, n = m_FighterInfoList.Count; i < n; i++) {
			if(slot == m_FighterInfoList[i].id) {
				isBoss = m_FighterInfoList[i].isBoss;
				break;
			}
		}
		return isBoss;
	}

	/// <summary>
	/// Sets the slot's slider to hp / maxhp, for example 45 / 60 = 0.75. maxhp comes from the
	/// fighter list. At zero hp, an enemy fades out and drops a box, and an own card is replaced by
	/// death sprites.
	/// </summary>
	public void SetBloodbar(int slot, int hp, RewardItemProto reward)
	{
		// The flag is set before anything else, so a BattleOver arriving now waits for the death
		// fade.
		if (hp <= 0 && slot > 5) {
			bEnemyDie = true;
		}
		int maxhp = 0;

		bool bgold = false;
		for (int i = 0, n = m_FighterInfoList.Count; i < n; i++) {
			if(slot == m_FighterInfoList[i].id) {
				maxhp = m_FighterInfoList[i].maxhp;
				CardData cd = Globals.Instance.CardManager.GetCardData(m_FighterInfoList[i].cardID);
				if(cd != null) {
					// Cards of 4 stars or more drop the gold box variant.
					bgold = cd.m_StarLevel >= 4?true:false;
				}
				break;
			}
		}

		GameObject slotGo = null;
		if (slot <= 5) {
			slotGo = bottleSlots[slot];
		} else if (slot > 5 && slot < 12) {
			slotGo = topSlots[slot-6];
		}
		UISlider slider = slotGo.GetComponentInChildren<UISlider> ();

		if (slider != null) {
			slider.sliderValue = (float)hp / (float)maxhp;
		}

		if (hp <= 0) {
			if (slot > 5 && slot < 12) {//enemy
				Transform t = slotGo.transform.Find ("ActorProto");
				if (t) {
					StartCoroutine (DoEnemyDie (t, reward, bgold));
				}
				SetRewardItem (reward);
			} else if (slot <= 5) {//own
				Transform t = slotGo.transform.Find ("ActorProto");
				if (t) {
					Transform t1 = t.Find ("CardIcon");
					if(t1) {
						Destroy(t1.gameObject);
					}
					StartCoroutine (DoOwnDie (t));
				} 
				t = slotGo.transform.Find ("BloodBar");
				if (t) {
					Destroy (t.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Marks that an own card died, so the next ShowOwnSandbox rebuilds. It adds three sprites;
	/// after 0.2 s two of them pop in, and 1.5 s later they fade out over 1 s. All three stay on
	/// the ActorProto until the slot is cleared.
	/// </summary>
	private IEnumerator DoOwnDie(Transform t)
	{
		bHasOwnDie = true;
		UISprite sp = NGUITools.AddSprite (t.gameObject, BattleSceneAtlas, BattleSceneAtlas.spriteList[11].name);
		if (sp) {
			sp.name = "sprite0";
			sp.MakePixelPerfect ();
			sp.transform.localPosition = new Vector3 (0, 0, 0);
			sp.transform.localScale *= SCALE_FACTOR;
		}
		UISprite sp1 = NGUITools.AddSprite (t.gameObject, BattleSceneAtlas, BattleSceneAtlas.spriteList[10].name);
		if (sp1) {
			sp1.name = "sprite0";
			sp1.MakePixelPerfect ();
			sp1.transform.localPosition = new Vector3 (-24, 54, 0);
			sp1.alpha = 0f;
		}

		UISprite sp2 = NGUITools.AddSprite (t.gameObject, BattleSceneAtlas, BattleSceneAtlas.spriteList[9].name);
		if (sp2) {
			sp2.name = "sprite0";
			sp2.MakePixelPerfect ();
			sp2.transform.localPosition = new Vector3 (33, 50, 0);
			sp2.alpha = 0f;
		}

		yield return new WaitForSeconds (0.2f);
		StartCoroutine(DoSpriteFadeInOut(sp1.gameObject, 4.0f, true));
		iTween.ScaleFrom(sp1.gameObject, iTween.Hash("scale", new Vector3(144, 172, 1), "islocal", true, "easetype", iTween.EaseType.easeInBounce, "time", 0.4f));

		StartCoroutine (DoSpriteFadeInOut (sp2.gameObject, 4.0f, true));
		iTween.ScaleFrom (sp2.gameObject, iTween.Hash ("scale", new Vector3 (132, 120, 1), "islocal", true, "easetype", iTween.EaseType.easeInBounce, "time", 0.4f));
		
		yield return new WaitForSeconds (1.5f);

		StartCoroutine (DoSpriteFadeInOut (sp1.gameObject, 1.0f, false));
		StartCoroutine (DoSpriteFadeInOut (sp2.gameObject, 1.0f, false));

		yield return 0;
	}

	public void SetRoundCound(int round)
	{
		m_RoundCount.text = round.ToString() + "/30";
	}

	/// <summary>
	/// Adds one to the counter only for a real reward. The label is updated later in DoBattleOver.
	/// </summary>
	private void SetRewardItem(RewardItemProto proto)
	{
		if (proto == null) {
						return;
				}
		m_num1Val++;
	}

	/// <summary>
	/// Removes the shadow, then fades the card, frame, type icon, name label and background, any
	/// diamond icons and the blood bar background at 1 per second, about 1 s. When there is a
	/// reward, it adds a box sprite to the ActorProto. At the end it clears bEnemyDie.
	/// </summary>
	private IEnumerator DoEnemyDie(Transform t, RewardItemProto proto, bool goldBox)
	{
		if(t == null)
			yield break;
		Transform t1 = t.Find ("CardIcon");
		if (t1) {
			Transform t3 = t1.Find ("CardShadow");
			if (t3) {
				Destroy(t3.gameObject);
			}
			t3 = t1.Find ("BloodBar");
			UISprite sp1 = null;
			if (t3){
				t3 = t3.Find("Background");
				if(t3) {
					sp1 = t3.GetComponent<UISlicedSprite>();
				}
			}
			t3 = t1.Find("Sprite");
			if(t3) {
				Transform tcard = t3.Find("card");
				Transform tframe = t3.Find("frame");
				Transform ticon= t3.Find("typeIcon");
				Transform tname= t3.Find("cardname");

				List<Transform> diamondList = new List<Transform>();
				// Diamond icons are looked up as diamondIcon1 to diamondIcon5 and the search stops
				// at the first gap, so they must be numbered without holes.
				for (int i=0; i<5; ++i)
				{
					Transform diamond = t3.Find("diamondIcon" + (i+1));
					if (diamond != null)
					{
						diamondList.Add (diamond);
					}
					else
					{
						break;
					}
				}

				UISprite spcard = tcard.GetComponent<UISprite>();
				UISprite spframe = tframe.GetComponent<UISprite>();
				UISprite spicon= ticon.GetComponent<UISprite>();
				UILabel lbname = tname.GetComponentInChildren<UILabel>();
				UISprite spnamebk = tname.GetComponentInChildren<UISprite>();
				// The fade runs only when both the card and frame sprites exist.
				if(spcard != null  && spframe != null) {
					float alpha = 1.0f;
					while(true) {
						alpha -= Time.deltaTime;
						if(alpha <= 0.0f) {
							spcard.alpha = 0f;
							spframe.alpha = 0f;
							spicon.alpha = 0f;
							lbname.alpha = 0f;
							spnamebk.alpha = 0f;
							foreach (Transform diamond in diamondList)
							{
								UISprite diamondicon = diamond.GetComponent<UISprite>();
								diamondicon.alpha = 0f;
							}
							
							if (sp1) {
								sp1.alpha = 0f;
							}
							break;
						} else {
							spcard.alpha = alpha;
							spframe.alpha = alpha;
							spicon.alpha = alpha;
							lbname.alpha = alpha;
							spnamebk.alpha = alpha;
							foreach (Transform diamond in diamondList)
							{
								UISprite diamondicon = diamond.GetComponent<UISprite>();
								diamondicon.alpha = alpha;
							}

							if(sp1) {
								sp1.alpha = alpha;
							}
						}

						yield return 0;
					}
				}
			}
		}

		// The box is named BoxReward on the ActorProto, which is where DoBattleOver looks for it.
		if (proto != null && t != null) {
			UISprite box = null;
			if(goldBox) {
				box = NGUITools.AddSprite (t.gameObject, BattleAtlas, BattleAtlas.spriteList[26].name);
			} else {
				box = NGUITools.AddSprite (t.gameObject, BattleAtlas, BattleAtlas.spriteList[40].name);
			}
			if (box) {
				box.name = "BoxReward";
				box.MakePixelPerfect ();
			}
		}

		bEnemyDie = false;
		yield return 0;
	}

	/// <summary>
	/// For winner 1, m_OnBattleOver fires at once. Any other value first collects the reward boxes.
	/// </summary>
	public void BattleOver(int winner)
	{
		if (winner == 1) {
						if(m_OnBattleOver != null) {
							m_OnBattleOver(true);
						}
				} else {
						StartCoroutine (DoBattleOver ());
				}
	}

	/// <summary>
	/// Waits for the enemy death fade, flies each BoxReward to the reward label's world position
	/// while shrinking it over 1.5 s, then updates the label and fires m_OnBattleOver.
	/// </summary>
	private IEnumerator DoBattleOver()
	{
		while (bEnemyDie) {
			yield return 0;
		}

		int num = 0;
		for (int i=0; i<6; i++) {
			Transform t = topSlots[i].transform.Find("ActorProto");
			if(t) {
				t = t.Find("BoxReward");
				if(t) {
					num ++;
					iTween.MoveTo(t.gameObject, m_num1.transform.position, 1.5f);
					iTween.ScaleTo(t.gameObject, new Vector3(0, 0, 0), 1.5f);
				}
			}
		}

		// The 1.2 s wait runs only when some box flew, and the callback fires before the 1.5 s
		// tweens end.
		if (num > 0) {
						yield return new WaitForSeconds (1.2f);
				}
		
		m_num1.text = m_num1Val.ToString ();

		if(m_OnBattleOver != null) {
			m_OnBattleOver(true);
		}
	}

	/// <summary>
	/// Reads the arrangement on screen and sends a sandbox change when it differs from the stored
	/// one, or whenever a friend card is present. It returns whether it sent one. The map contains
	/// only own cards with an instance id, plus the leader and friend slot positions.
	/// </summary>
	private bool ProcessSandbox()
	{
		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer ();
		PlayerPropertyMain pm = actor.m_property.m_mainPro;
		bool bNeedChange = false;
		Dictionary<int, long> slots = new Dictionary<int, long> ();
		int leaderSlot = pm.m_SandboxInfo.leader;
		int friendSlot = pm.m_SandboxInfo.friend;
		for(int i = 0; i <6; i++) {
			BattleSandboxSlotInfo scs = bottleSlots[i].GetComponentInChildren<BattleSandboxSlotInfo>();
			if(scs != null) {
				if(scs.bFriend != true && scs.m_InstID != -1) {
					// A change is found when an own card sits in a slot that the stored map lacks
					// or assigns to another instance.
					if (!pm.m_SandboxInfo.slots.ContainsKey(i) || (pm.m_SandboxInfo.slots.ContainsKey(i) && pm.m_SandboxInfo.slots[i] != scs.m_InstID)) {
						bNeedChange = true;
					}
				} 
				// A friend card always counts as a change. Its slot becomes the friend slot, and
				// it is left out of the map.
				if(scs.bFriend) {
					bNeedChange = true;
					friendSlot = i;
				} else {
					if(scs.bLeader) {
						leaderSlot = i;
					}
					if(scs.m_InstID != -1) {
						// i is unique in this loop, so Add never meets a duplicate key.
						slots.Add(i, scs.m_InstID);
					}
				}
			}
		}
		
		if (bNeedChange) {
			NetSender.Instance.SendSandboxChangeCmd(slots, leaderSlot, friendSlot, false);
		}

		return bNeedChange;
	}

	public void OnStartBattleClick()
	{
		m_bWait2StartBattle = false;
		StartCoroutine (DoSendStartBattleCmd ());
	}

	/// <summary>
	/// The start command carries a flag that is true exactly when a sandbox change was sent first.
	/// </summary>
	private IEnumerator DoSendStartBattleCmd()
	{
		bool bIgnore = false;
		if (ProcessSandbox()) {
			bIgnore = true;
		}

		NetSender.Instance.SendStartPveBattleCmd(bIgnore);
		yield return 0;
	}

	/// <summary>
	/// Moves the speed one level up, wrapping 4 to 0 through % 5. If the next level is not allowed,
	/// the speed falls to 0 and a tip names the requirement. Example: at speed 1 with level 20 and
	/// VIP 0, speed 2 is refused, so the result is 0.
	/// </summary>
	public void OnSpeedupBtnClick()
	{
		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer ();
		PlayerPropertyMain pm = actor.m_property.m_mainPro;

		int speed = (pm.m_Speedup + 1) % 5;
		switch (speed) {
		case 1:
			// Speed 1 is refused only when level is below 0 and VIP is below 1.
			if(pm.m_level < 0 && pm.m_VipInfo.level < 1) {
				speed = 0;
			}
			break;
		case 2:
			if (pm.m_level < 30 && pm.m_VipInfo.level < 1) {
				speed = 0;
				Globals.Instance.GUIListener.OnTipSpeedUpIShow(TipSpeedUp.TipSpeedupType.SpeedupNeedUsrLv30);
			}
			break;
		case 3:
			if(pm.m_VipInfo.level < 6 && pm.m_VipInfo.level < 1) {
				speed = 0;
				Globals.Instance.GUIListener.OnTipSpeedUpIShow(TipSpeedUp.TipSpeedupType.SpeedupNeedVip1);
			}
			break;
		case 4:
			if(pm.m_VipInfo.level < 6) {
				speed = 0;
				Globals.Instance.GUIListener.OnTipSpeedUpIShow(TipSpeedUp.TipSpeedupType.SpeedupNeedVip6);
			}
			break;
		default:
			break;
		}

		pm.m_Speedup = speed;

		string lastserviceid = PlayerPrefs.GetString("LastServiceID");
		// Saved under the same key that OnSpeedupShow reads. OnSpeedupShow then checks the value
		// again and sets the icon.
		PlayerPrefs.SetInt (lastserviceid + "SAVE_GAME_SPEED" + pm.m_id.ToString (), speed);
		Time.timeScale = pm.m_Speedup + 1;
		OnSpeedupShow ();
		Utility.DebugLogWarning ("pm.m_Speedup:" + pm.m_Speedup, this);
		Utility.DebugLogWarning ("time.timescale:" + Time.timeScale, this);
	}

	/// <summary>
	/// Swaps the cards of two own slots by reparenting their ActorProto objects. Both slots must
	/// hold one. The sprites are marked as changed so that they are drawn again under their new
	/// parents.
	/// </summary>
	private void CardChangeEachother(int srcSlot, int dstSlot)
	{
		Transform src = bottleSlots[srcSlot].transform.Find("ActorProto");
		Transform dst = bottleSlots[dstSlot].transform.Find("ActorProto");
		src.parent = bottleSlots[dstSlot].transform;
		dst.parent = bottleSlots[srcSlot].transform;
		src.localPosition = new Vector3(0f, 0f, 0f);
		dst.localPosition = new Vector3(0f, 0f, 0f);
		
		Transform t = src.Find("CardIcon");
		if (t) {
			UISprite[] ls = t.GetComponentsInChildren<UISprite>();
			for (int i=0; i<ls.Length; i++) {
				ls[i].MarkAsChanged();
			}
		}
		t = dst.Find("CardIcon");
		if (t) {
			UISprite us = t.GetComponentInChildren<UISprite>();
			us.MarkAsChanged();
		}
	}

	/// <summary>
	/// Used by the guide to swap the cards in slots 4 and 5.
	/// </summary>
	public void NewGuideSandboxChange()
	{
		CardChangeEachother (4, 5);
	}

	/// <summary>
	/// Speedup changes the global time scale, so leaving this screen resets it to 1. The load also
	/// drops assets no longer referenced, such as the background atlases.
	/// </summary>
	public void OnDestroy() {
		Time.timeScale = 1.0f;
		Resources.UnloadUnusedAssets ();
	}

	/// <summary>
	/// Marks that a battle is running and sets the auto battle icon to the current state. The auto
	/// battle button shows only for stage type 0 with a stored stage state. The guide hides both
	/// auto buttons.
	/// </summary>
	private void initAutoBattle(){
		Globals.Instance.AutoBattleManager.m_bInBattle = true;

		if(Globals.Instance.AutoBattleManager.isEnableAutoBattle()){
			m_autoBattleSprite.spriteName = "lianshua";
			m_autoBattleSprite.MakePixelPerfect();
		} else {
			m_autoBattleSprite.spriteName = "guanbi";
			m_autoBattleSprite.MakePixelPerfect();
		}

		//只有普通關卡才可以開始自動挑戰
		if (m_StageStateProto != null){
			if( m_StageStateProto.stageType == 0){
				m_autoBattleBtn.gameObject.SetActiveRecursively(true);
			} else {
				m_autoBattleBtn.gameObject.SetActiveRecursively(false);
			}
		} else {
			m_autoBattleBtn.gameObject.SetActiveRecursively(false);
		}

		if(isNewGuide == true){
			m_autoBattleBtn.gameObject.SetActiveRecursively(false);
			m_autoStartBattleBtn.gameObject.SetActiveRecursively(false);
		}

		Globals.Instance.AutoBattleManager.showoffBattleBalanceUI();
	}

	/// <summary>
	/// Players below level 15 only get a tip. Turning auto battle on while a battle is waiting to
	/// start starts it right away.
	/// </summary>
	public void onAutoBattleClick(){
		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer ();
		PlayerPropertyMain pm = actor.m_property.m_mainPro;
		if(pm.m_level >= 15) {
			if (Globals.Instance.AutoBattleManager.isEnableAutoBattle ()) {
				Globals.Instance.AutoBattleManager.enableAutoBattle(false);
				m_autoBattleSprite.spriteName = "guanbi";
				m_autoBattleSprite.MakePixelPerfect ();
			} else {
				Globals.Instance.AutoBattleManager.enableAutoBattle(true);
				m_autoBattleSprite.spriteName = "lianshua";
				m_autoBattleSprite.MakePixelPerfect ();

				if (m_bWait2StartBattle == true) {
					OnStartBattleClick ();
				}
			}
		} else {
			Globals.Instance.GUIListener.OnMyTipsUIShow(TipsUI.TipType.AutoBattleNeedVip, null);
		}
	}

	public StageStateProto getStageStateProto(){
		return m_StageStateProto;
	}

	/// <summary>
	/// Toggles auto start and its icon. Turning it on while a battle waits starts that battle.
	/// </summary>
	public void onAutoStartBattleClick(){
		if (autoStartBattle) {
			autoStartBattle = false;
			m_autoStartBattleSprite.spriteName = "shoudong";
			m_autoStartBattleSprite.MakePixelPerfect();
		} else {
			autoStartBattle = true;
			m_autoStartBattleSprite.spriteName = "zidong";
			m_autoStartBattleSprite.MakePixelPerfect();

			if(m_bWait2StartBattle) {
				OnStartBattleClick();
			}
		}
	}

	/// <summary>
	/// VIP 6 or more gives 4, VIP 1 or more gives 3, level 30 or more gives 2, and anything else
	/// gives 1. These are the same limits OnSpeedupBtnClick applies.
	/// </summary>
	public int getMaxSpeedup(){
		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer ();
		PlayerPropertyMain pm = actor.m_property.m_mainPro;

		int speed = 1;
		if (pm.m_VipInfo.level >= 6) {
			speed = 4;
		} else if (pm.m_VipInfo.level >= 1) {
			speed = 3;
		} else if (pm.m_level >= 30 || pm.m_VipInfo.level >= 1) {
			speed = 2;
		} else if (pm.m_level >= 0 || pm.m_VipInfo.level >= 1) {
			speed = 1;
		}
		return speed;
	}

}
