/*
 * Drives one row of the settings list. init reads the saved audio preferences from PlayerPrefs
 * into SoundManager and NGUITools, then binds the row to one of five actions by its index. OnClick
 * runs that action. The two audio rows toggle their setting, update the check mark and write the
 * value back. The other rows open the CD-key gift window or call LoginUI statics.
 */
using UnityEngine;

public class ItemSettings : MonoBehaviour
{
	enum E_Settings_Type
	{
		E_NONE = 0,
		E_MUSIC,
		E_SE,
		E_CDKEY_GIFT,
		E_REAL_NAME_REGISTER,
		E_U_NEED_REST_SEARCH,
		_NUM,
	}

	public UILabel m_titleName;
	public UISprite m_imgMark;
	public UISprite m_imgSlot;
	/// <summary>
	/// Stays E_NONE when init gets an index outside 0 to 4, and OnClick then does nothing.
	/// </summary>
	private E_Settings_Type type = E_Settings_Type.E_NONE;
	private SoundManager m_soundMgr;
	
	// Use this for initialization
	void Start ()
	{		
	}
	
	// Update is called once per frame
	void Update ()
	{		
	}

	public void init(int index)
	{
		LangManager langMgr = Globals.Instance.LangManager;
		m_soundMgr = Globals.Instance.SoundManager;
						
		// music
		if(PlayerPrefs.HasKey("KDSG_MUSIC"))
			m_soundMgr.bSoundClosed = PlayerPrefs.GetInt("KDSG_MUSIC") == 0;
		else
			m_soundMgr.bSoundClosed = false;
		
		// se
		if(PlayerPrefs.HasKey("KDSG_SE"))
			NGUITools.soundVolume = PlayerPrefs.GetFloat("KDSG_SE");
		else
			NGUITools.soundVolume = 1.0f;
						
		// The music and sound-effect rows show the check mark when that sound is on. The other
		// three rows hide both the mark and its slot because they are plain buttons.
		if(index == 0)
		{
			type = E_Settings_Type.E_MUSIC;
			m_titleName.text = langMgr.GetString(139);
			m_imgMark.gameObject.SetActiveRecursively(m_soundMgr.bSoundClosed == false);
		}
		else if(index == 1)
		{
			type = E_Settings_Type.E_SE;
			m_titleName.text = langMgr.GetString(140);
			m_imgMark.gameObject.SetActiveRecursively(NGUITools.soundVolume>0f);
		}
		else if(index == 2)
		{
			type = E_Settings_Type.E_CDKEY_GIFT;
			m_titleName.text = Globals.Instance.LangManager.GetString(227);
			m_imgMark.gameObject.SetActiveRecursively(false);
			m_imgSlot.gameObject.SetActiveRecursively(false);
		}
		else if(index == 3)
		{
			type = E_Settings_Type.E_REAL_NAME_REGISTER;
			m_titleName.text = Globals.Instance.LangManager.GetString(239);
			m_imgMark.gameObject.SetActiveRecursively(false);
			m_imgSlot.gameObject.SetActiveRecursively(false);
		}
		else if(index == 4)
		{
			type = E_Settings_Type.E_U_NEED_REST_SEARCH;
			m_titleName.text = Globals.Instance.LangManager.GetString(240);
			m_imgMark.gameObject.SetActiveRecursively(false);
			m_imgSlot.gameObject.SetActiveRecursively(false);
		}
	}
	
	void OnClick()
	{
		if(type == E_Settings_Type.E_MUSIC)
		{
			// Toggles the flag, applies it through ControlBGM, and saves 1 for on and 0 for off,
			// the same encoding init reads.
			m_soundMgr.bSoundClosed = !m_soundMgr.bSoundClosed;
			m_soundMgr.ControlBGM();
			
			m_imgMark.gameObject.SetActiveRecursively(m_soundMgr.bSoundClosed == false);
			
			PlayerPrefs.SetInt("KDSG_MUSIC", m_soundMgr.bSoundClosed == false ? 1 : 0);
		}
		
		if(type == E_Settings_Type.E_SE)
		{
			// Any nonzero volume counts as on, so a saved 0.5 becomes 0 on the next click and then
			// 1, never back to 0.5.
			if(NGUITools.soundVolume == 0.0f)
				NGUITools.soundVolume = 1.0f;
			else
				NGUITools.soundVolume = 0.0f;
			
			m_imgMark.gameObject.SetActiveRecursively(NGUITools.soundVolume>0f);
			
			PlayerPrefs.SetFloat("KDSG_SE", NGUITools.soundVolume);
		}
		
		if(type == E_Settings_Type.E_CDKEY_GIFT)
		{
			// The window is loaded from Resources and parented under the scene object named
			// "Anchor". Its component is stored on GUIListener.getCouponUI before init is called.
			GameObject go = (GameObject)Instantiate( Resources.Load("GUI/GetCDKeyGiftUI") );
			go.transform.parent = GameObject.Find("Anchor").transform;				
			go.transform.localPosition = new Vector3(0f,18,0f);		
			Globals.Instance.GUIListener.getCouponUI = go.GetComponent<GetCDKeyGiftUI>();
			Globals.Instance.GUIListener.getCouponUI.init();
		}
		if (type == E_Settings_Type.E_REAL_NAME_REGISTER)
		{
			LoginUI.realNameRegister();
		}
		if (type == E_Settings_Type.E_U_NEED_REST_SEARCH)
		{
			LoginUI.antiAddictionQuery();
		}
	}
}
