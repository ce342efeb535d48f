using UnityEngine;

/// <summary>
/// Owns the main player's object: an Actor with its PropertyManager and the PlayerProperty*
/// components that hold everything the server tells about the player.
/// </summary>
public class PlayerManager
{
	private Actor m_MainPlayer;

	public Actor GetMainPlayer()
	{
		// Only a player never made is created here: a destroyed one is handed back as it is, so
		// screens unregistering while the scene is torn down make no new object.
		if ((object)m_MainPlayer == null)
		{
			m_MainPlayer = CreateMainPlayer();
		}
		return m_MainPlayer;
	}

	/// <summary>
	/// Drops the current player (logout) and starts a fresh one.
	/// </summary>
	public void ResetMainPlayer()
	{
		if (m_MainPlayer != null)
		{
			Object.Destroy(m_MainPlayer.gameObject);
		}
		m_MainPlayer = CreateMainPlayer();
	}

	private Actor CreateMainPlayer()
	{
		GameObject go = new GameObject("MainPlayer");
		go.AddComponent<PropertyManager>();
		go.AddComponent<SkillSystem>();
		go.AddComponent<MyAnimController>();
		Actor actor = go.GetComponent<Actor>();
		if (actor == null)
		{
			actor = go.AddComponent<Actor>();
		}
		Utility.DebugLog("Main player created");
		return actor;
	}
}
