// Stands in for NGUI 2.x UIAtlas: a named list of sprite names (code picks sprites by index), no texture.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = "Unity Bug";
	}

	[SerializeField] List<Sprite> sprites = new List<Sprite>();
	Material mMat;

	public List<Sprite> spriteList { get { return sprites; } set { sprites = value ?? new List<Sprite>(); } }

	/// <summary>Never null: BattleSceneUI waits for a sprite's material before scrolling it.</summary>
	public Material spriteMaterial
	{
		get { if (mMat == null) { mMat = new Material(Shader.Find("Unlit/Transparent Colored")); mMat.name = name; } return mMat; }
		set { mMat = value; }
	}

	public Sprite GetSprite (string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (Sprite s in sprites) if (s.name == name) return s;
		return null;
	}

	/// <summary>Called by the engine's prefab loader (by reflection) for `atlas` lines of the prefab table.</summary>
	public void SetSpriteNames (string[] names)
	{
		sprites = new List<Sprite>();
		if (names == null) return;
		foreach (string n in names) { Sprite s = new Sprite(); s.name = n; sprites.Add(s); }
	}
}
