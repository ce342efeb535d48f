/*
 * Drives a single reward row. SetData fills the labels and stores the index. SetState changes the
 * state text and enables or disables the row's UIButton. OnClick passes m_Index to m_OnItemClick
 * only while that button is enabled. Two static helpers turn config data into row text: ParseCards
 * reads reward lines, and RewardText joins the amounts with the named rewards.
 */
using UnityEngine;

/// <summary>
/// One row of the activity screens (sign-in day, VIP gift, activity, activity item, cumulative
/// login reward): a name, a description and a state; clicking an enabled row reports its index.
/// </summary>
public class ItemReward : MonoBehaviour
{
    public UILabel m_NameLabel;
    public UILabel m_DescLabel;
    public UILabel m_StateLabel;

    public delegate void OnItemRewardClick(int index);
    /// <summary>
    /// The owning screen sets this callback; when it is null, clicks do nothing.
    /// </summary>
    public OnItemRewardClick m_OnItemClick;

    public int m_Index;

    public void SetData(int index, string name, string desc, string state, bool bEnable)
    {
        m_Index = index;
        m_NameLabel.text = name;
        m_DescLabel.text = desc;
        SetState(state, bEnable);
    }

    public void SetState(string state, bool bEnable)
    {
        m_StateLabel.text = state;
        GetComponent<UIButton>().isEnabled = bEnable;
    }

    public void OnClick()
    {
        // Checking isEnabled here means a row disabled by SetState never reports its index, even
        // if OnClick is still invoked.
        if (GetComponent<UIButton>().isEnabled && m_OnItemClick != null)
        {
            m_OnItemClick(m_Index);
        }
    }

    /// <summary>The reward text of a config row: "1000 silver, 10 energy, Card x1".</summary>
    public static string RewardText(int silver, int gold, int energy, int exp, VipGiftData.RewardData[] cards)
    {
        LangManager lang = Globals.Instance.LangManager;
        System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
        // Each currency appears only when above zero. With all four at zero and no cards, the
        // result is an empty string.
        if (silver > 0) parts.Add(lang.GetStringWithArgs(460, silver.ToString()));
        if (gold > 0) parts.Add(lang.GetStringWithArgs(461, gold.ToString()));
        if (energy > 0) parts.Add(lang.GetStringWithArgs(462, energy.ToString()));
        if (exp > 0) parts.Add(lang.GetStringWithArgs(463, exp.ToString()));
        foreach (VipGiftData.RewardData rd in cards ?? new VipGiftData.RewardData[0])
        {
            if (rd == null || rd.num <= 0)
            {
                continue;
            }
            string name = rd.id.ToString();
            // Type 0 is looked up as a card and any other type as an item. If the lookup fails,
            // the raw id is shown, for example "1001 x2".
            if (rd.type == 0)
            {
                CardData card = Globals.Instance.CardManager.GetCardData(rd.id);
                if (card != null) name = card.m_CardName;
            }
            else
            {
                ItemData item = Globals.Instance.ItemManager.GetItemData(rd.id);
                if (item != null) name = item.m_itemName;
            }
            parts.Add(name + " x" + rd.num);
        }
        return string.Join(", ", parts.ToArray());
    }

    /// <summary>Reward lines "type:id:level:num" (one a line); malformed lines are skipped.</summary>
    public static VipGiftData.RewardData[] ParseCards(string cards)
    {
        System.Collections.Generic.List<VipGiftData.RewardData> list = new System.Collections.Generic.List<VipGiftData.RewardData>();
        // A null string is treated as empty. An empty string yields one empty line with a single
        // field, which is skipped, so the result is an empty array.
        foreach (string line in (cards ?? "").Split('\n'))
        {
            string[] f = line.Split(':');
            // Only lines with exactly four colon-separated fields are kept: "0:1001:1:2" gives
            // type 0, id 1001, level 1 and num 2.
            if (f.Length == 4)
            {
                VipGiftData.RewardData rd = new VipGiftData.RewardData();
                rd.type = int.Parse(f[0]);
                rd.id = int.Parse(f[1]);
                rd.level = int.Parse(f[2]);
                rd.num = int.Parse(f[3]);
                list.Add(rd);
            }
        }
        return list.ToArray();
    }
}
