/*
 * One row in a recent-login list: setData keeps an ID and password, shows the ID and marks the
 * current account, and both clicks hand the stored values to panelReacent.
 */
using UnityEngine;

public class ItemReacentLogin : MonoBehaviour
{
    public UILabel IDLabel;
    public UISprite curToken;
    public PanelReacentLogin panelReacent;

    private string userID;
    private string userPassword;

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void setData(string id ,string password ,bool isCurID)
    { 
        userID = id;
        userPassword = password;
        IDLabel.text = userID;
        curToken.enabled = isCurID;
    }

    public void onItemClick()
    {
        panelReacent.DoItemClick(userID ,userPassword);
    }

    public void onDeleteItemClick()
    {
        panelReacent.DoItemDeleteClick(userID);
    }
}
