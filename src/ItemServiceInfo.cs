/*
 * Shows one server row in a server-picker list. setData stores the row's id, name, status and
 * flag, then setStatus builds the badge icon and may disable the row's button. A click hands the
 * row and its data to the shared ServiceSelectUI.
 */
using UnityEngine;

public class ItemServiceInfo : MonoBehaviour
{
	public UILabel idLabel;
	public UILabel nameLabel;
	public UILabel statusLabel;
	public ServiceSelectUI serviceSelectUI;
	
	public GameObject token;
	public UIAtlas atlas;
	
	private int id;
	private string name;
	private string status;	
	private int statusFlag;
	public int indexOfServiceArray;
	
	// Use this for initialization
	void Start ()
	{		
	}
	
	// Update is called once per frame
	void Update ()
	{		
	}
	
	public void setData( int id, string name, string status, int iFlag )
	{
		idLabel.text = "" + id;
		nameLabel.text = name; 
		
		this.id = id;
		this.name = name;
		this.status = status;	
		this.statusFlag = iFlag;
		setStatus( this.status , this.statusFlag);
		
	}
	
	/// <summary>
	/// Flag 1 or 2 picks one of two atlas sprite names, and any other flag falls back to "0". The
	/// sprite is moved under token at its origin and scaled to 77 by 60. A "shutdown" status
	/// disables this row's UIButton, so it cannot be picked.
	/// </summary>
	private void setStatus( string status, int falg)
	{
		string imageResource = "0" ;
		
		if( falg == 1 )
		{
			imageResource = "新";
		}
		else if( falg == 2 )
		{
			imageResource = "满";
		}
		
		UISprite iconSprite = NGUITools.AddSprite( this.gameObject, atlas, imageResource );
		iconSprite.transform.parent = token.transform;				
		iconSprite.transform.localPosition = new Vector3(0f,0f,0f);
		iconSprite.transform.localScale  = new Vector3(77f,60f,0);

		if( status == "shutdown" ){
			UIButton selectSerivceBt = (UIButton)(this.GetComponent("UIButton"));
			selectSerivceBt.isEnabled = false;
		}
	}
	
	/// <summary>
	/// Passes this row, plus the name and id saved by setData, so the row has to be filled before
	/// it is clicked.
	/// </summary>
	void onClick()
	{	
		serviceSelectUI.onServiceSelected( this, name , id );	
	}
}
