/*
 * Shows the player's composed items as a scrolling list of ItemBox rows. It rebuilds the list
 * whenever the main player notifies it. Init starts DoInit, which first fades out the old rows
 * through ClearPanelList and then creates a row for each item, one every 0.03 seconds.
 * m_InitSerial makes sure that when refreshes overlap, only the newest one keeps adding rows. The
 * return button clears the list the same way before going back to the main page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class ItemUI : CommonUI, IObserver {

    public  GameObject PanelScrollList;
    public  GameObject ParentWnd;
    public  GameObject DraggablePanel;
    public  GameObject ItemBoxPrefab;

    public List<ImageButtonController> m_BtnGroup = new List<ImageButtonController>();
    private double initTime = 0;
    private int m_InitSerial = 0;	// only the latest refresh fills the list
    /// <summary>
    /// Init hides this panel, and each ItemBox gets it through SetData.
    /// </summary>
    public ItemCrackInfoUI m_ItemCrackInfoUI;
	// Use this for initialization
	void Start () 
    {
		Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
		mainPlayer.Register(this);

        // Stretches the window and list horizontally by WidthScale and widens the clip width
        // (clipRange.z) by the same amount. For example, with WidthScale 1.2 a clip width of 800
        // becomes 960.
        ParentWnd.transform.localScale = new Vector3(Globals.Instance.WidthScale , 1.0f, 1.0f);
        this.PanelScrollList.transform.localScale = new Vector3(Globals.Instance.WidthScale , 1.0f , 1.0f);
        UIPanel panel = this.DraggablePanel.GetComponent<UIPanel>();
        Vector4 vt = panel.clipRange;
        vt.z *= Globals.Instance.WidthScale;
        panel.clipRange = vt;
	}

	// Update is called once per frame
	void Update () 
    {
	}

    public ObserverType GetType(){
        return ObserverType.OT_ItemUI;
    }

    public void Refresh(IObservable obs, int id)
    {
        Init();
    }

    IEnumerator ClearPanelList ()
    {
        // The first pass only waits 0.03 seconds for each child to pace the animation. Destruction
        // comes later, after the children are counted again.
        int count = this.PanelScrollList.transform.GetChildCount();
        for ( int i = 0 ; i < count ; ++ i )
        {
            Transform t = this.PanelScrollList.transform.GetChild ( i ) ;
            if ( t )
            {  
                yield return new WaitForSeconds ( 0.03f ) ;
            }
        }
        // 给fixed添加延时 使动画效果与fixed同步
        yield return new WaitForSeconds(0.1f);
        // An earlier refresh may have removed rows meanwhile.
        count = this.PanelScrollList.transform.GetChildCount();
        for ( int i = 0 ; i < count ; ++ i )
        {
            Transform t = this.PanelScrollList.transform.GetChild ( i ) ;
            if ( t )
            {
                // Destroy takes effect at the end of the frame, so the child indexes stay valid
                // for the rest of this loop.
                GameObject.Destroy ( t.gameObject ) ;
            }
        }       
    }

    public void Init () 
    {        
        m_BtnGroup[0].isPressed = false;
        m_BtnGroup[1].isPressed = true;
        m_ItemCrackInfoUI.gameObject.SetActiveRecursively(false);         
        // The serial goes up before the coroutine starts, so any DoInit still running sees the
        // mismatch and stops. initTime then records when this refresh began, for OnTransBtnClick.
        StartCoroutine ( DoInit ( ++m_InitSerial ) ) ;
		Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyMain mainPro = mainPlayer.m_property.m_mainPro;
		initTime = mainPro.CurTimeMillisecond;
    }

    IEnumerator DoInit ( int serial )
    {
        yield return StartCoroutine ( ClearPanelList() );
        if ( serial != m_InitSerial )
            yield break;
        // 给fixed添加延时 使动画效果与fixed同步
        yield return new WaitForSeconds(0.1f);
        ItemManager iMgr = Globals.Instance.ItemManager;

        List<ItemData> itemDatas = iMgr.GetComposedItemData();
        int count = itemDatas.Count;
        // The serial is checked again on each pass because every row yields, and a newer Init can
        // start during those waits.
        for ( int i = 0 ; i < count && serial == m_InitSerial ; ++ i )
        {
            GameObject  go = (GameObject) Instantiate ( this.ItemBoxPrefab ) ;
            if ( go != null )
            {
                go.transform.parent = this.PanelScrollList.transform;
                // Rows sit 290 units apart downward, so row 2 is at y = -580. UIGrid is then told
                // to lay them out again.
                go.transform.localPosition = new Vector3 ( 0.0f , (float)(- i * 290) , 0.0f ) ;
                go.transform.localScale = new Vector3 ( 1.0f , 1.0f , 1.0f ) ;
                yield return new WaitForSeconds ( 0.03f ) ;
                ItemBox comp = go.GetComponent<ItemBox> () ;
                if ( comp != null )
                {
                    comp.SetData( itemDatas[i], this.m_ItemCrackInfoUI );
                }
            }
        }
        UIGrid grid =  this.PanelScrollList.GetComponent<UIGrid>();
        if(grid)
            grid.repositionNow = true;
    }

    public void OnReturnBtnClick ()
    {
        StartCoroutine ( DoClose () ) ; 
    }

    IEnumerator DoClose ()
    {
        yield return StartCoroutine ( ClearPanelList () ) ;

        Globals.Instance.GUIListener.OnMainPageShow( UIMainPage.MainPageType.MPT_MainPage, false);
    }

    public void OnDestroy ()
    {
        Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        mainPlayer.Unregister(this);
    }
    public override void OnClose()
    {
        if (m_OnCommonUIClose != null)
        {
            m_OnCommonUIClose(true);
        }
    }


    public void OnTransBtnClick() {
		Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyMain mainPro = mainPlayer.m_property.m_mainPro;	
		
		// Clicks that come within 1000 ms of the last Init are ignored.
		if(mainPro.CurTimeMillisecond - initTime < 1000.00)
		{
			return;
		}
        Globals.Instance.GUIListener.OnCardZhuanUIShow(-1);
	}

    public void OnTreasureBtnClick()
    {
    }

    public void OnExplodeBtnClick()
    {
        Globals.Instance.GUIListener.OnCardBagUIShow(CardBagUI.BagType.BT_ExplodeCard, false);
    }
    
}
