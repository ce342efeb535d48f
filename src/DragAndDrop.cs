/*
 * Lets a card be dragged out of its slot and dropped onto another card so that the two swap.
 * OnPress resets the drag flag and, on release, calls Drop. The first OnDrag after a press lifts
 * the card under DragDropRoot.root and saves its parent, local position, slot and sprite depth;
 * later OnDrag calls move it. Drop then either swaps parents and slots with the card under the
 * pointer and reports the pair through m_OnDragDrop, or puts the card back where it was, and both
 * paths restore depth and shadows.
 */
using UnityEngine;

public class DragAndDrop : MonoBehaviour 
{
    public delegate void OnDragDrop(int slot1, int slot2);

	Transform mTrans;
    Vector3 mLocalPosition;
    bool mIsDragging = false;
    /// <summary>
    /// Parent from before the drag; while it is null and no card is hit, Drop runs neither branch.
    /// </summary>
    Transform mParent = null;
	/// <summary>
	/// Saved at drag start, but the OnDrag loop overwrites it for each child, so the last child's
	/// depth is what Drop writes back to every child.
	/// </summary>
	int depth;

    /// <summary>
    /// -1 means no slot; m_OnDragDrop is not called when either this or the source slot is -1.
    /// </summary>
    public int m_Slot = -1;
	private int m_srcSlot = -1;

	public OnDragDrop m_OnDragDrop;

	float widthScale = 0.0f;
	float heightScale = 0.0f;


	void Awake ()
	{
		mTrans = transform;
	}

	void Start()
	{
		// On a screen 1280 pixels wide widthScale is 0.5, so a 10-pixel drag moves the card 5
		// local units and a drag across the full width moves 640.
		widthScale = 640.0f / Screen.width;
		heightScale = 960.0f / Screen.height;
	}
	
	void Update () 
	{
	}
	
	void Drop ( )
	{
		Collider col = UICamera.lastHit.collider;
	
		DragAndDrop targetDragDrop = ( null != col ) ? col.gameObject.GetComponent<DragAndDrop>() : null;
		
		// A hit on this card itself, or on a collider without DragAndDrop, counts as no target.
		if ( null != col && col.gameObject != gameObject && null != targetDragDrop )
		{		
			m_Slot = targetDragDrop.m_Slot;			
			
			// This card takes the target's parent, and the target moves to this card's pre-drag
			// parent and tweens to its local origin over 0.5 s.
			mTrans.parent = targetDragDrop.transform.parent;
			targetDragDrop.transform.parent = mParent;
						
			iTween.MoveTo(targetDragDrop.gameObject, iTween.Hash("islocal", true, "position", new Vector3(0, 0, 0), "time", 0.5f));

			// The target inherits the slot this card had when the drag began.
			targetDragDrop.m_Slot = m_srcSlot;
			mTrans.localPosition = new Vector3( 0, 0, 0);



            //目前的层级大概图:

			//每张卡片
			//底下有:根节点	
			//根节点下：(卡片icon       卡片阴影)		-------------> 两者最好保持同一个父节点下,以方便拖动的时候，按照该父节点移动卡片

			int childCount = mTrans.GetChildCount();
			for (int i = 0; i < childCount; i ++)
			{
				Transform child = mTrans.GetChild ( i ) ;

				Transform sprite = child.FindChild("Sprite");
				
				if ( sprite )
				{
					UISprite spriteNode = sprite.GetComponent<UISprite>();
					if ( spriteNode )
					{
						spriteNode.depth = depth;
					}
				}
				
				Transform cardIconShadow = child.FindChild("CardShadow");
				
				if ( cardIconShadow )
				{
					UISprite cardIconShadowNode = cardIconShadow.GetComponent<UISprite>();
					if ( cardIconShadowNode )
					{
						cardIconShadowNode.enabled = true;
					}
				}
			}
			
			
			if ( null != m_OnDragDrop )
			{
				if ( -1 != m_Slot && -1 != m_srcSlot )
				{
					m_OnDragDrop( m_srcSlot, m_Slot );
				}
			}
            
            BattleSceneUI battleUI = Globals.Instance.GUIListener.battleSceneUI;
            if (battleUI != null)
            {
                battleUI.SandboxRestraintShow();
            }

			// Cleared only after a swap; the else branch below leaves it set.
			mParent = null;
		}
		else if ( null != mParent )
		{
			// No card under the pointer, so the card returns to its saved parent and local
			// position.
			mTrans.parent = mParent;
			mTrans.localPosition = mLocalPosition;

			int childCount = mTrans.GetChildCount();
			for (int i = 0; i < childCount; i ++)
			{
				Transform child = mTrans.GetChild ( i ) ;
				
				Transform sprite = child.FindChild("Sprite");
				
				if ( sprite )
				{
					UISprite spriteNode = sprite.GetComponent<UISprite>();
					if ( spriteNode )
					{
						spriteNode.depth = depth;
					}
				}
				
				Transform cardIconShadow = child.FindChild("CardShadow");
				
				if ( cardIconShadow )
				{
					UISprite cardIconShadowNode = cardIconShadow.GetComponent<UISprite>();
					if ( cardIconShadowNode )
					{
						cardIconShadowNode.enabled = true;
					}
				}
			}
			
			BattleSceneUI battleUI = Globals.Instance.GUIListener.battleSceneUI;
			if (battleUI != null)
			{
				battleUI.SandboxRestraintShow();
			}
		}
		
		// Sent after either branch, and also when neither ran.
		BroadcastMessage( "CheckParent", SendMessageOptions.DontRequireReceiver );
	}
	
	void OnDrag ( Vector2 delta )
	{
		// NGUI uses -1 for the left mouse button and 0 and up for touches, so lower IDs such as
		// the right button never drag.
		if ( enabled && UICamera.currentTouchID > -2 )
		{
			// The first OnDrag after a press only sets up the lift, and its delta is not applied.
			if ( !mIsDragging )
			{
				mIsDragging = true;
				mParent = mTrans.parent;
				mLocalPosition = mTrans.localPosition;

				mTrans.parent = DragDropRoot.root;

				// This finds this same component, so m_srcSlot becomes m_Slot as it was at drag
				// start.
				DragAndDrop dragDrop = mTrans.GetComponent<DragAndDrop>();
				if ( null != dragDrop )
				{
					m_srcSlot = dragDrop.m_Slot;
				}

				//目前的层级大概图:				
				//每张卡片
				//底下有:根节点	
				//根节点下：(卡片icon       卡片阴影)		-------------> 两者最好保持同一个父节点下,以方便拖动的时候，按照该父节点移动卡片			
				int childCount = mTrans.GetChildCount();
				for (int i = 0; i < childCount; i ++)
				{
					Transform child = mTrans.GetChild ( i ) ;
					
					Transform sprite = child.FindChild("Sprite");
					
					if ( sprite )
					{
						UISprite spriteNode = sprite.GetComponent<UISprite>();
						if ( spriteNode )
						{
							depth = spriteNode.depth;
							// While carried, every sprite is drawn at depth 10 and every shadow is
							// hidden.
							spriteNode.depth = 10;
						}
					}

					Transform cardIconShadow = child.FindChild("CardShadow");
					
					if ( cardIconShadow )
					{
						UISprite cardIconShadowNode = cardIconShadow.GetComponent<UISprite>();
						if ( cardIconShadowNode )
						{
							cardIconShadowNode.enabled = false;
						}
					}
				}
				
				
				Vector3 pos = mTrans.localPosition;
				pos.z = 10;
				mTrans.localPosition = pos;
	
				BattleSceneUI battleUI = Globals.Instance.GUIListener.battleSceneUI;
				if (battleUI != null)
				{
					battleUI.SandboxRestraintShow();
				}
				
				mTrans.BroadcastMessage ("CheckParent", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				Vector2 newdelta = new Vector2( delta.x * widthScale, delta.y * heightScale );
				mTrans.localPosition += (Vector3)newdelta;
			}
		}
	}
	
	void OnPress ( bool isPressed )
	{
		if ( enabled )
		{		
			mIsDragging = false;
			// The card's own collider is off while pressed and is switched back on before Drop
			// runs.
			Collider col = collider;
	
			if ( null != col )
			{
				col.enabled = !isPressed;		
			}
	
			if ( !isPressed )
			{
				Drop ();
			}		
		}
	}
}
