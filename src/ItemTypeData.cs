/*
 * Copies one itemsTypeConfig row's type, two integer properties and extended property string into
 * fields.
 */
using m;

public class ItemTypeData
{
    public int m_itemType;
    public int m_itemProp1;
    public int m_itemProp2;
    public string m_itemExtenProp;
    public ItemTypeData()
    {
    }
    public void Parse(m.itemsTypeConfig info)
    {
        m_itemType = info.itemType;
        m_itemProp1 = info.prop1;
        m_itemProp2 = info.prop2;
        m_itemExtenProp = info.extendProp;
    }
}
