using System.IO;
using UnityEngine;

/// <summary>
/// Loads what the device build kept in asset bundles. Here every bundle is a folder of Resources:
/// "ClientProto/<table>.protodata" config tables (TextAsset), "Skill/<id>" skill prefabs; the actor
/// prefab and card icons are prefabs of the prefab table.
/// </summary>
public class BundleManager
{
	public Object LoadResource(string bundle, string name)
	{
		string path = bundle + "/" + name;
		Object obj = Resources.Load(path);
		// Resources paths may also name a file without its extension.
		if (obj == null && Path.HasExtension(name))
		{
			obj = Resources.Load(bundle + "/" + Path.GetFileNameWithoutExtension(name));
		}
		if (obj == null)
		{
			Utility.DebugLog("BundleManager: no resource " + path);
		}
		return obj;
	}

	public Object LoadActorProto()
	{
		return LoadResource("Common", "ActorProto");
	}

	// A bundle named by a card icon: its icon prefab.
	public Object LoadBundle(string name)
	{
		Object obj = Resources.Load(name);
		if (obj == null)
		{
			obj = Resources.Load("Common/CardIcon/" + name);
		}
		return obj;
	}

	// Nothing is downloaded here: a bundle exists when it loads.
	public bool CheckBundleExist(string name)
	{
		return LoadBundle(name) != null;
	}
}
