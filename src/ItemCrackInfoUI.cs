/*
 * Shows a detail popup for a single item. ItemBox activates it and calls SetData, which writes
 * name and description and parents a new icon named item under m_CrackIconTrans. The return button
 * destroys that icon and deactivates the window 0.1 seconds later, so the next opening starts
 * without a leftover icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemCrackInfo
{
    /// <summary>
    /// SetData reads only this field; it does not use the name and description strings below.
    /// </summary>
    public ItemData m_ItemData;

    public string m_CrackName;
    public string m_CrackDesc;
}

public class ItemCrackInfoUI : MonoBehaviour
{
    public Transform m_CrackIconTrans;
    public UILabel m_CrackName;
    public UILabel m_CrackDesc;

    public void SetData( ItemCrackInfo data )
    {
        m_CrackName.text = data.m_ItemData.m_itemName;
        m_CrackDesc.text = data.m_ItemData.m_itemDesc;
        spawnCrackIcon( data.m_ItemData );
    }

    void spawnCrackIcon( ItemData data )
    {
        GameObject icon = Globals.Instance.IconManager.GetItemIcon( data.m_ItemIcon );
        if( icon )
        {
            // Named item so OnReturnBtnClick can find and destroy it.
            icon.name = "item";
            icon.transform.parent = m_CrackIconTrans;
            icon.transform.localPosition = Vector3.zero;
            UISprite sp = icon.GetComponent<UISprite>();
            if(sp != null)
            {
                sp.MakePixelPerfect();
            }
        }
    }

    public void OnReturnBtnClick()
    {
        // An item whose icon could not be made has none to remove.
        Transform child = m_CrackIconTrans.FindChild( "item" );
        if( child )
        {
            Destroy( child.gameObject );
        }
        StartCoroutine(CloseWnd());
    }

    IEnumerator CloseWnd()
    {
        yield return new WaitForSeconds(0.1f);
        gameObject.SetActiveRecursively(false);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
