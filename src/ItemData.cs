/*
 * Copies one itemsConfig row into fields and attaches the item's type data. It also parses the
 * needItems string into a dictionary of required item id to count.
 */
using System;
using System.Collections.Generic;
using m;
public class ItemData
{
    public int m_itemId;
    public string m_itemName;
    public string m_itemDesc;
    public string m_ItemIcon;

    public ItemTypeData m_typeData;
    public Dictionary<int, int> m_needItems = new Dictionary<int, int>();
    public ItemData()
    {

    }
    public void Parse(m.itemsConfig info, ItemTypeData td)
    {
        m_itemId = info.itemid;
        m_itemName = info.itemname;
        m_itemDesc = info.itemdesc;
        m_ItemIcon = info.icon;
        // Example: "101:2;102:5" gives {101: 2, 102: 5}. Segments without exactly one colon are
        // skipped, a repeated id throws ArgumentException, and non-numeric parts throw
        // FormatException.
        string[] str = info.needItems.Split(new char[] { ';' });
        for (int jj = 0; jj < str.Length; ++jj)
        {
            string[] reitem = str[jj].Split(new char[] { ':' });
            if (reitem.Length == 2)
            {
                m_needItems.Add(int.Parse(reitem[0]), int.Parse(reitem[1]));
            }
        }

        m_typeData = td;
    }
}
