/// <summary>
/// Screenshot sharing after a gacha draw or a boss victory, through the platform share service.
/// </summary>
public class ShareManager
{
	public enum ShareStage
	{
		STAGE_GACHA,
		STAGE_DEFEAT_BOSS,
	}

	public bool isNeedShare = false;
	public string m_LastScreenshot = string.Empty;

	public void CaptureScreenshot(ShareStage stage)
	{
		m_LastScreenshot = "share_" + stage + ".png";
		ShareService.CaptureScreenshot(m_LastScreenshot);
		Utility.DebugLog("CaptureScreenshot " + m_LastScreenshot);
	}

	public void ShareMsgwithImg(ShareStage stage, object extra)
	{
		string msg = stage == ShareStage.STAGE_GACHA ? "Look at the card I just drew!" : "I defeated the boss!";
		ShareService.Share(msg, m_LastScreenshot);
		isNeedShare = false;
	}
}
