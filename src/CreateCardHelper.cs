/*
 * Builds NGUI icon objects for cards, card heads and equipment from Resources prefabs and atlases.
 * Each builder maps a 1..7 colour or star level to a frame, falls back to a "null" asset when the
 * named art is missing, and lays out a row or column of diamond or star sprites. CreateCardIcon
 * names its diamonds "diamondIcon1".."diamondIconN" under the "Sprite" child.
 * UpdateCardIconDiamondCount relies on those names to count, remove and rebuild them.
 * CreateEquipIcon reads m_Font, so that field must be assigned before it is called.
 */
using UnityEngine;

public class CreateCardHelper : MonoBehaviour {

    /// <summary>
    /// Font given to the display-name label in CreateEquipIcon.
    /// </summary>
    public UIFont m_Font;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Instantiates the "Common/ActorCard" prefab and stacks frame, portrait, optional type icon
    /// and diamonds under its "Sprite" child, which must exist.
    /// </summary>
    public GameObject CreateCardIcon(string name, int starLevel, string cardType, int diamondLevel = 0)
    {
        string str = name;
        // Names shorter than three characters are compared whole, so they never match "NPC".
        string subStr = str.Length >= 3 ? str.Substring(0, 3) : str;
        if (subStr == "NPC")
        {
            int startLen = 3;

            // NPC names must look like "NPC_<name>_<suffix>". For "NPC_Guard_2" the last
            // underscore is at 9, the length is 9 - 3 - 1 = 5, and Substring(4, 5) gives "Guard".
            // Without an underscore the length goes negative and Substring throws.
            int lastIndex = str.LastIndexOf("_");

            int npcNameLen = lastIndex - startLen - 1;
            int countLen = str.Length - 1 - lastIndex;

            string npcName = str.Substring(4, npcNameLen);

            string count = str.Substring(lastIndex + 1, countLen);
            name = npcName;
        }

        // The frame, portrait, type icon and diamonds below are all parented to this "Sprite"
        // transform.
        GameObject card = Object.Instantiate(Resources.Load("Common/ActorCard")) as GameObject;
        Transform sprite = card.transform.Find("Sprite");

        string starName = "";
        // Star levels outside 1..7 leave starName empty, so the load path becomes just
        // "Common/CardFrame/".
        switch (starLevel)
        {
            case 1:
                starName = "GrayFrame";
                break;
            case 2:
                starName = "WhiteFrame";
                break;
            case 3:
                starName = "GreenFrame";
                break;
            case 4:
                starName = "BlueFrame";
                break;
            case 5:
                starName = "PurPleFrame";
                break;
            case 6:
                starName = "OrangeFrame";
                break;
            case 7:
                starName = "RedFrame";
                break;
            default:
                break;
        }
        GameObject frame = Object.Instantiate(Resources.Load("Common/CardFrame/" + starName)) as GameObject;
        frame.name = "frame";
        frame.transform.parent = sprite.transform;
        // Each layer gets its own z: frame 0, portrait -1, type icon and diamonds -2.
        frame.transform.localPosition = new Vector3(0, 0, 0);
        UISprite frameSprite = frame.GetComponent<UISprite>();
        frameSprite.depth = 1;

        // A missing portrait is logged and replaced by the asset named "null", so the Instantiate
        // below gets a loaded object when that asset exists.
        if (Resources.Load("Common/Card/" + name) == null)
        {
            Utility.DebugLogWarning("Create not null:" + name, null);
            name = "null";
        }
        
        GameObject cardChar = Object.Instantiate(Resources.Load("Common/Card/" + name)) as GameObject;
        if (cardChar != null)
        {
            cardChar.name = "card";
            cardChar.transform.parent = sprite.transform;
            cardChar.transform.localPosition = new Vector3(0, 0, -1);
            UISprite cardSprite = cardChar.GetComponent<UISprite>();
            cardSprite.depth = 1;
        }

        // "0" means no type icon. Values other than "1", "2" and "3" leave the icon name empty and
        // load the bare "Common/CardTypeIcon/" path.
        if (cardType != "0")
        {
            string cardTypeIconName = string.Empty;
            if (cardType == "1")
            {
                cardTypeIconName = "Att";
            }
            else if (cardType == "2")
            {
                cardTypeIconName = "Def";
            }
            else if (cardType == "3")
            {
                cardTypeIconName = "Cure";
            }
            GameObject cardIconType = Object.Instantiate(Resources.Load("Common/CardTypeIcon/" + cardTypeIconName)) as GameObject;
            cardIconType.name = "typeIcon";
            cardIconType.transform.parent = sprite.transform;
            cardIconType.transform.localPosition = new Vector3(0, 0, -2);
        }

        float centerX = 0;
        float centerY = -101;

        float interval = 32;

        // This centres the row on centerX. With 3 diamonds and interval 32 it starts at -32,
        // giving x = -32, 0 and 32. A level of 0 or less adds none.
        float startDiamondX = centerX - (diamondLevel - 1) * interval / 2;
        float startDiamondY = centerY;

        for (int i = 0; i < diamondLevel; i++)
        {
            // The atlas is loaded on each pass. When it is missing, that diamond is skipped
            // without an error.
            UIAtlas atlas = Resources.Load("EquipUIAtlas/EquipUI Atlas", typeof(UIAtlas)) as UIAtlas;
            if (atlas != null)
            {
                // The sprite is created under the card root and then moved under "Sprite", where
                // UpdateCardIconDiamondCount looks for it.
                UISprite icon = NGUITools.AddSprite(card, atlas, "diamond_icon");
                // These one-based names are the lookup keys UpdateCardIconDiamondCount depends on.
                icon.name = "diamondIcon" + (i + 1);
                icon.transform.parent = sprite.transform;
                icon.MakePixelPerfect();
                icon.transform.localScale = new Vector3(28, 28, 1);
                icon.gameObject.transform.localPosition = new Vector3(startDiamondX + i * interval, startDiamondY, -2);
            }
        }
 

        return card;
    }

    /// <summary>
    /// Counts the existing diamond children. If the count differs, it destroys them and rebuilds
    /// newDiamondLevel diamonds with the same layout as CreateCardIcon.
    /// </summary>
    public static void UpdateCardIconDiamondCount(GameObject go, int newDiamondLevel)
    {
        Transform sprite = go.transform.Find("Sprite");

        int currentDiamondLevel = 0;
        // Only "diamondIcon1" to "diamondIcon5" are probed, so the counted level is at most 5.
        for (int i = 0; i < 5; i++)
        {
            Transform trans = sprite.Find("diamondIcon" + (i + 1));
            if (trans != null)
            {
                currentDiamondLevel++;
            }
        }

        // An unchanged count returns early and leaves the existing sprites in place.
        if (currentDiamondLevel == newDiamondLevel)
        {
            return;
        }

        for (int i = 0; i < currentDiamondLevel; i++)
        {
            Transform trans = sprite.Find("diamondIcon" + (i + 1));
            if (trans != null)
            {
                // Unity's Object.Destroy takes effect at the end of the frame, so the old children
                // still exist while the new ones with the same names are added.
                Destroy(trans.gameObject);
            }
        }

        float centerX = 0;
        float centerY = -101;

        float interval = 32;

        // Same centring as CreateCardIcon. For example, 2 diamonds start at -16, giving -16 and
        // 16.
        float startDiamondX = centerX - (newDiamondLevel - 1) * interval / 2;
        float startDiamondY = centerY;

        for (int i = 0; i < newDiamondLevel; i++)
        {
            UIAtlas atlas = Resources.Load("EquipUIAtlas/EquipUI Atlas", typeof(UIAtlas)) as UIAtlas;
            if (atlas != null)
            {
                UISprite icon = NGUITools.AddSprite(go, atlas, "diamond_icon");
                icon.name = "diamondIcon" + (i + 1);
                icon.transform.parent = sprite.transform;
                icon.MakePixelPerfect();
                icon.transform.localScale = new Vector3(28, 28, 1);
                icon.gameObject.transform.localPosition = new Vector3(startDiamondX + i * interval, startDiamondY, -2);
            }
        }
    }

    /// <summary>
    /// Builds a bare root named after the card and adds a frame sprite, a head sprite and optional
    /// diamonds straight onto it, with no prefab.
    /// </summary>
    public GameObject CreateCardHeadIcon(string name, int starLevel, int diamondLevel = 0)
    {
        GameObject go = new GameObject();
        Transform t = go.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.name = name;

        string frameName = string.Empty;
        // Levels outside 1..7 leave frameName empty, and AddSprite gets an empty sprite name.
        switch (starLevel)
        {
            case 1:
                frameName = "GrayFrame";
                break;
            case 2:
                frameName = "WhiteFrame";
                break;
            case 3:
                frameName = "GreenFrame";
                break;
            case 4:
                frameName = "BlueFrame";
                break;
            case 5:
                frameName = "PurPleFrame";
                break;
            case 6:
                frameName = "OrangeFrame";
                break;
            case 7:
                frameName = "RedFrame";
                break;
        }

        UIAtlas frameAtlas = Resources.Load("HeadIconAtlas/HeadIconFrame Atlas", typeof(UIAtlas)) as UIAtlas;
        if (frameAtlas != null)
        {
            UISprite frameSprite = NGUITools.AddSprite(go, frameAtlas, frameName);
        }

        // Each head has its own atlas under HeadIconAtlas. If it is missing, the "null" atlas is
        // used, but the sprite is still requested by the original name.
        string headIconPath = "HeadIconAtlas/" + name;

        if (Resources.Load(headIconPath) == null)
        {
            headIconPath = "HeadIconAtlas/null";
        }

        // The z of -0.1 places the head just in front of the frame sprite.
        UIAtlas headIconAtlas = Resources.Load(headIconPath, typeof(UIAtlas)) as UIAtlas;
        if (headIconAtlas != null)
        {
            UISprite headIconSprite = NGUITools.AddSprite(go, headIconAtlas, name);
            headIconSprite.gameObject.transform.localPosition = new Vector3(0, 0, -0.1f);
        }

        float startY = 46;
        float startX = 0;

        float interval = 18;

        // For 2 diamonds with interval 18, the spread starts at -9, giving -9 and 9.
        float startDiamondX = startX - (diamondLevel - 1) * interval / 2;
        float startDiamondY = startY;

        for (int i = 0; i < diamondLevel; i++)
        {
            UIAtlas atlas = Resources.Load("EquipUIAtlas/EquipUI Atlas", typeof(UIAtlas)) as UIAtlas;
            if (atlas != null)
            {
                UISprite icon = NGUITools.AddSprite(go, atlas, "diamond_icon");
                icon.transform.parent = go.transform;
                icon.transform.localScale = new Vector3(18, 18, 1);
                // The spread value goes into y and the fixed 46 into x, so the diamonds form a
                // vertical column at x = 46.
                icon.gameObject.transform.localPosition = new Vector3(startDiamondY, startDiamondX + i * interval, -1);
            }
        }

        // Destroys the root's UIPanel component, if one is present, before the icon is returned.
        UIPanel panel = go.GetComponent<UIPanel>();
        UnityEngine.Object.Destroy(panel);

        return go;
    }

    /// <summary>
    /// The last character of itemIcon is the colour level 1..7 and the rest is the icon name. Example:
    /// "Sword3" gives name "Sword" and a green frame. A non-digit last character makes int.Parse
    /// throw.
    /// </summary>
    public GameObject CreateEquipIcon(string itemIcon, string displayName = null, int diamondStar = 0, int equipSubType = 4)
    {
        int colorLevel = int.Parse(itemIcon.Substring(itemIcon.Length - 1));
        string name = itemIcon.Substring(0, itemIcon.Length - 1);

        // The root is named after the icon with its colour digit removed, for example "Sword".
        GameObject go = new GameObject();
        Transform t = go.transform;

        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.name = name;

        string frameName = string.Empty;
        // Colour levels outside 1..7 leave frameName empty.
        switch (colorLevel)
        {
            case 1:
                frameName = "GrayFrame";
                break;
            case 2:
                frameName = "WhiteFrame";
                break;
            case 3:
                frameName = "GreenFrame";
                break;
            case 4:
                frameName = "BlueFrame";
                break;
            case 5:
                frameName = "PurPleFrame";
                break;
            case 6:
                frameName = "OrangeFrame";
                break;
            case 7:
                frameName = "RedFrame";
                break;
        }

        UIAtlas frameAtlas = Resources.Load("HeadIconAtlas/HeadIconFrame Atlas", typeof(UIAtlas)) as UIAtlas;
        if (frameAtlas != null)
        {
            UISprite frameSprite = NGUITools.AddSprite(go, frameAtlas, frameName);
            // The fixed child names "frame" and "icon" let callers find these sprites by name
            // later.
            frameSprite.name = "frame";
        }

        // Equipment art is looked up in EquipAtlas, but the fallback is the head-icon "null"
        // atlas.
        string headIconPath = "EquipAtlas/" + name;

        if (Resources.Load(headIconPath) == null)
        {
            headIconPath = "HeadIconAtlas/null";
        }

        UIAtlas equipAtlas = Resources.Load(headIconPath, typeof(UIAtlas)) as UIAtlas;
        if (equipAtlas != null)
        {
            UISprite equipSprite = NGUITools.AddSprite(go, equipAtlas, name);
            equipSprite.name = "icon";
            equipSprite.gameObject.transform.localPosition = new Vector3(0, 0, -0.1f);
        }

        //显示名称
        if (displayName != null)
        {
            UILabel label = NGUITools.AddWidget<UILabel>(go);
            if (label != null)
            {
                // The label needs m_Font to be set on this component.
                label.font = m_Font;
                label.color = Color.white;
                label.text = displayName;
                label.MakePixelPerfect();
                label.transform.parent = go.transform;
                // A y of -70 puts the name below the icon.
                label.transform.localPosition = new Vector3(0, -70, -1.5f);
            }
        }

        if (diamondStar > 0)
        {
            // The stars use the same vertical column as the head-icon diamonds: x = 46, spread
            // along y by 18, with the "star_icon" sprite.
            float startY = 46;
            float startX = 0;

            float interval = 18;

            float startDiamondX = startX - (diamondStar - 1) * interval / 2;
            float startDiamondY = startY;

            for (int i = 0; i < diamondStar; i++)
            {
                UIAtlas atlas = Resources.Load("EquipUIAtlas/EquipUI Atlas", typeof(UIAtlas)) as UIAtlas;
                if (atlas != null)
                {
                    UISprite icon = NGUITools.AddSprite(go, atlas, "star_icon");
                    icon.transform.parent = go.transform;
                    icon.transform.localScale = new Vector3(18, 18, 1);
                    icon.gameObject.transform.localPosition = new Vector3(startDiamondY, startDiamondX + i * interval, -1);
                }
            }
        }

        // 因为碎片颜色是统一的
        if (equipSubType == 2)
        {
            UIAtlas atlas = Resources.Load("Atlases/EquipUI", typeof(UIAtlas)) as UIAtlas;
            if (atlas != null)
            {
                UISprite icon = NGUITools.AddSprite(go, atlas, "debris_icon");
                icon.transform.parent = go.transform;
                icon.transform.localScale = new Vector3(24, 24, 1);
                icon.gameObject.transform.localPosition = new Vector3(-32, 32, -1);
            }
        }


        UIPanel panel = go.GetComponent<UIPanel>();
        UnityEngine.Object.Destroy(panel);

        return go;
    }
}
