using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Background music and sound effects. Nothing is heard here: the manager keeps which music is
/// on, whether it plays (music off when bSoundClosed, saved as KDSG_MUSIC) and the effects
/// played (none when NGUITools.soundVolume is 0, saved as KDSG_SE).
/// </summary>
public class SoundManager : MonoBehaviour
{
	public enum SoundType
	{
		MainPageSound,
		BattleSound,
	}

	public bool bSoundClosed = false;
	public SoundType m_CurSoundType = SoundType.MainPageSound;
	public string m_CurMusic = string.Empty;
	public bool m_bMusicPlaying = false;
	public string m_LastEffect = string.Empty;
	public List<string> m_EffectAudios = new List<string>();

	public void NotifySoundSwitch(SoundType type)
	{
		m_CurSoundType = type;
		ControlBGM();
	}

	/// <summary>
	/// Plays the music of the current sound type, or stops it when music is switched off.
	/// </summary>
	public void ControlBGM()
	{
		if (bSoundClosed)
		{
			if (m_bMusicPlaying)
			{
				Utility.DebugLog("Music off: " + m_CurMusic);
			}
			m_bMusicPlaying = false;
			return;
		}
		string music = m_CurSoundType == SoundType.BattleSound ? "BattleMusic" : "MainPageMusic";
		if (!m_bMusicPlaying || music != m_CurMusic)
		{
			Utility.DebugLog("Music on: " + music);
		}
		m_CurMusic = music;
		m_bMusicPlaying = true;
	}

	public void StopBattleMusic()
	{
		if (m_CurSoundType == SoundType.BattleSound && m_bMusicPlaying)
		{
			Utility.DebugLog("Battle music stopped");
			m_bMusicPlaying = false;
		}
	}

	public void PlayAudio(string name)
	{
		if (NGUITools.soundVolume <= 0f)
		{
			return;
		}
		m_LastEffect = name;
		m_EffectAudios.Add(name);
	}

	public void ClearEffectAudio()
	{
		m_EffectAudios.Clear();
	}
}
