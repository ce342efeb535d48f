using UnityEngine;

public class LogPanel : MonoBehaviour 
{
	public UILabel loglabel;

	/// <summary>
	/// Set in Awake, so with several panels the last one awoken is returned.
	/// </summary>
	private static LogPanel lp_instance;

	bool showLog;               //是否显示log
	public Vector2 vbegin;  //滑动最开始的位置
	public Vector2 vend;    //滑动最终的位置

	// Use this for initialization
	void Awake () 
	{
		lp_instance = this;

	}
	void Start()
	{
		showLog = true;
	}
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void onShowLogBtnClick()
	{
		Utility.DebugLog("onShowLogBtnClick");
		if(showLog)
		{
			loglabel.gameObject.SetActive(false);
			showLog = false;
		}
		else
		{
			loglabel.gameObject.SetActive(true);
			showLog = true;
		}

		//通过触摸判断大概的方向
		float tx,ty;
		tx = (vend.x-vbegin.x);
		ty = (vend.y-vbegin.y);
		
		float fradian;
		// Atan2 gives -π..π radians, -180..180 degrees below. From (0,0) to (10,0) is 0°, logged
		// as right. Exactly 45° or 135° logs no direction.
		fradian = Mathf.Atan2(ty,tx);
		
		float fdegree;
		fdegree = fradian*Mathf.Rad2Deg;
		
		
		float fllength;
		fllength = Mathf.Sqrt(tx*tx+ty*ty);
		Utility.DebugLogWarning("tocuh angle:"+fdegree+"lenght:"+fllength);
		
		if(fdegree<45&&fdegree>-45)
		{
			Utility.DebugLogWarning("tocuh --->");
		}
		else if((fdegree<180&&fdegree>135)||(fdegree<-135&&fdegree>-180))
		{
			Utility.DebugLogWarning("tocuh <---");
		}
	}
	public static LogPanel Instance
	{
		get{return lp_instance;}
	}
}
