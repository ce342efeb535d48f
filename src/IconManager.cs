/*
 * Instantiates icon prefabs from fixed Resources folders by name or number. Head icons are routed
 * by prefix: names starting with "Item" come from a prefab, and all others are built by
 * CreateCardHelper.CreateCardHeadIcon.
 */
using UnityEngine;
using System.Collections.Generic;

public class IconManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public List<GameObject> GetAllHeadIconList()
    {
        List<GameObject> iconList = new List<GameObject>();

        // Returns a new, empty list on every call.
        return iconList;
    }

    public GameObject GetHeadIcon(string name, int starLv = -1, int diamondLevel = 0)
    {
        GameObject iconObj = null;
        string path = "Common/HeadIcon/" + name;

        // Names shorter than four characters are compared whole.
        string actorPatern = name.Length >= 4 ? name.Substring(0, 4) : name;

        if (actorPatern == "Item")
        {
            iconObj = GameObject.Instantiate(Resources.Load(path)) as GameObject;
        }
        else
        {
            if (starLv == -1)
            {
                // With no star level given, the last character is read as the level. For example,
                // "Hero5" becomes "Hero" at level 5, and a non-digit ending throws
                // FormatException.
                starLv = int.Parse(name.Substring(name.Length - 1));
                name = name.Substring(0, name.Length - 1);
            }
            iconObj = Globals.Instance.CreateCardHelper.CreateCardHeadIcon(name, starLv, diamondLevel);
        }

        return iconObj;
    }

    public GameObject GetItemIcon(string name)
    {
        string path = "Common/HeadIcon/" + name;
        return GameObject.Instantiate(Resources.Load(path)) as GameObject;
    }


    public GameObject GetBattleNumberIcon(int number)
    {
        // The number becomes the prefab name, so 7 loads "Common/BattleNumber/Red/7".
        string path = "Common/BattleNumber/Red/" + number;
        return GameObject.Instantiate(Resources.Load(path)) as GameObject;
    }

    public GameObject GetBattleGreenNumberIcon(int number)
    {
        string path = "Common/BattleNumber/Green/" + number;
        return GameObject.Instantiate(Resources.Load(path)) as GameObject;
    }

    public GameObject GetVipNumberIcon(int number)
    {
        string path = "Common/VipNumber/" + number;
        return GameObject.Instantiate(Resources.Load(path)) as GameObject;
    }

    public GameObject GetCardBagIcon(string name)
    {
        string path = "Common/CardBag/" + name;
        return GameObject.Instantiate(Resources.Load(path)) as GameObject;
    }
}
