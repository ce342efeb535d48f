/*
 * Runs the connection overlay in two states. In the loading state a sprite spins and the retry
 * window is hidden. In the retry state the window is shown with a message. Init enters loading.
 * ServerDisconnect and ShowSignalWeakTip switch to the retry window with different messages.
 * OnTryBtnClick returns to loading and asks Globals to check the server connection again.
 */
using UnityEngine;
using System.Collections;

public class ReconnectUI : MonoBehaviour
{
    public UISprite LoadingSprite;
    public GameObject TryWnd;
    public GameObject ReconnectBtn;
    public UILabel TipLabel;
    public UILabel RetryLabel;

    void Start()
    {
        transform.localScale = new Vector3(Globals.Instance.WidthScale,1.0f,1.0f);
    }

    void Update()
    {
    }

    void OnLayoutShow(bool bTryShow, bool bLoading)
    {
        // The spinner and the retry window are toggled separately, so a caller may show both, as
        // ShowSignalWeakTip does.
        LoadingSprite.gameObject.active = bLoading;

        TryWnd.active = bTryShow;
        TryWnd.SetActiveRecursively(bTryShow);     
        RetryLabel.text = Globals.Instance.LangManager.GetString(153);
    }

    public void Init()
    {
        OnLayoutShow(false, true);
        StartCoroutine("DoLoading");
        TipLabel.text = Globals.Instance.LangManager.GetString(135);
    }

    IEnumerator DoLoading()
    {
        // Spins until stopped by name; it must be started by name, as here, for StopCoroutine with
        // a string to find it.
        while (true)
        {
            // The sprite turns about the negative z axis at 100 degrees per second, scaled by
            // frame time so the speed does not depend on frame rate.
            LoadingSprite.transform.Rotate(-Vector3.forward * Time.deltaTime * 100.0f);
            yield return 0;
        }
    }

    public void ServerDisconnect()
    {
        OnLayoutShow(true, false);
        StopCoroutine("DoLoading");
        TipLabel.text = Globals.Instance.LangManager.GetString(133);


        // Auto-battle is turned off only when it is enabled and no battle is in progress. The
        // balance UI is shown before it is disabled.
        if (Globals.Instance.AutoBattleManager.isEnableAutoBattle() &&
            !Globals.Instance.AutoBattleManager.m_bInBattle)
        {
            Globals.Instance.AutoBattleManager.showoffBattleBalanceUI();
            Globals.Instance.AutoBattleManager.enableAutoBattle(false);
        }
    }    

    public void ShowSignalWeakTip()
    {
        OnLayoutShow(true, false);
        // Both of these run after OnLayoutShow: its recursive activation of TryWnd cannot re-show
        // the button, and the spinner it hid is turned back on.
        ReconnectBtn.gameObject.SetActiveRecursively(false);
        LoadingSprite.gameObject.active = true;
        // Stopping by name before restarting keeps a single spin loop running, so the sprite does
        // not turn at double speed.
        StopCoroutine("DoLoading");
        StartCoroutine("DoLoading");
        // The tip text differs depending on whether a battle is in progress.
        if (Globals.Instance.GUIListener.isInBattle())
        {
            TipLabel.text = Globals.Instance.LangManager.GetString(190);
        }
        else
        {
            TipLabel.text = Globals.Instance.LangManager.GetString(134);
        }
   }

    public void OnTryBtnClick()
    {
        Init();
        Globals.Instance.CheckServerConnect();
    }

}
