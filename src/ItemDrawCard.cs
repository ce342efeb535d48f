/*
 * Fills one card-pack entry with its name, description, single and six-draw prices in silver or
 * gold, the pack art in IconSlots[0] and, during a card activity, extra card icons in IconSlots[1]
 * onward. SetData must run first. It stores the CardBagData that both button handlers read, and it
 * starts the DoTwinkle coroutine once any activity card icon has been placed. DoTwinkle then
 * drives the alpha of the sprites in those slots so the pack art and each card take turns being
 * visible. The button handlers check the player's currency, notify m_OnDrawCard and send the draw
 * request with a type code from 0 to 3.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemDrawCard : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel DescLabel;
    public UILabel CardLabel;
    public UILabel ContCardLabel;
    public GameObject[] IconSlots;
    public GameObject ItemSlot;
    public UIAtlas DrawCardBagAtlas;
    private CardBagData m_CardBagData;
    /// <summary>
    /// Set once any activity card icon is placed; DoTwinkle keeps cycling while it stays true.
    /// </summary>
    private bool m_bTwinke;
    /// <summary>
    /// Listener told of a draw before the request is sent: id is the pack's m_ID and type is the
    /// same code passed to SendDrawCardCmd (0 single silver, 1 single gold, 2 six-draw silver, 3
    /// six-draw gold).
    /// </summary>
    public delegate void OnDrawCard(int id, int type);
    public OnDrawCard m_OnDrawCard;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Expects a freshly created item: every call adds sprites and icons under this object and its
    /// slots without removing earlier ones.
    /// </summary>
    public void SetData(CardBagData data, CardDrawActivityInfo actInfo)
    {
        LangManager lang = Globals.Instance.LangManager;

        Actor mainActor = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mainpro = mainActor.m_property.m_mainPro;

        NameLabel.text = "[fff600]" + data.m_Name;
        DescLabel.text = "[9aff0a]" + data.m_Desc;
        //cost
        string[] args = new string[1];

        // Multiplier applied to all four prices; it stays 1, full price, outside a discount
        // window.
        float discountVal = 1;

        if(actInfo != null && actInfo.discountInfo != null)
        {
            // Both ends of the window are inclusive, compared in milliseconds against the player's
            // current time.
            if (actInfo.discountInfo.startTime <= mainpro.CurTimeMillisecond
                && actInfo.discountInfo.endTime >= mainpro.CurTimeMillisecond)
            {
                // Example: discountID 0 gives 0.88, so a price of 99 shows (int)(87.12) = 87;
                // discountID 1 gives 0.78 and 99 shows 77. The int cast truncates rather than
                // rounds.
                discountVal = 0.88f - actInfo.discountInfo.discountID * 0.1f;
                //tag
                UISprite tag = NGUITools.AddSprite(this.gameObject, DrawCardBagAtlas, DrawCardBagAtlas.spriteList[14].name);
                if (tag)
                {
                    tag.MakePixelPerfect();
                    tag.transform.localPosition = new Vector3(0, 0, -3);
                }
            }
        }

        // Silver wins when both prices are set; if neither is positive, CardLabel keeps whatever
        // text it already had. The one-element args array is reused for each label.
        if (data.m_Silver > 0)
        {
            args[0] = ((int)(data.m_Silver * discountVal)).ToString();
            CardLabel.text = lang.GetStringWithArgs(29, args);
        }
        else if (data.m_Gold > 0)
        {
            args[0] = ((int)(data.m_Gold * discountVal)).ToString();
            CardLabel.text = lang.GetStringWithArgs(31, args);
        }

        // Same rule for the six-draw label: silver before gold, and the label is untouched when
        // both are zero.
        if (data.m_SixContSilver > 0)
        {
            args[0] = ((int)(data.m_SixContSilver * discountVal)).ToString();
            ContCardLabel.text = lang.GetStringWithArgs(30, args);
        }
        else if (data.m_SixContGold > 0)
        {
            args[0] = ((int)(data.m_SixContGold * discountVal)).ToString();
            ContCardLabel.text = lang.GetStringWithArgs(32, args);
        }

        //bg icon
        GameObject bgIconGo = Globals.Instance.IconManager.GetCardBagIcon(data.m_Icon);
        if (bgIconGo)
        {
            // Named card0 to fit the card+i names of the activity icons; it lives in slot 0, which
            // DoTwinkle treats as the pack art.
            bgIconGo.name = "card0";
            bgIconGo.transform.parent = IconSlots[0].transform;
            bgIconGo.transform.localPosition = new Vector3(0, 0, 0);
            UISprite iconSp = bgIconGo.GetComponent<UISprite>();
            if (iconSp)
            {
                iconSp.transform.localScale *= 0.8f;
            }
        }

        if (actInfo != null && actInfo.cardInfo != null)
        {
#region Item Icon
			string path = "Common/CardIcon/";
            int icount = actInfo.cardInfo.items.Count;
		
            for(int i = 0; i < icount; i++)
            {
                CardDrawAddCardItemInfo item = actInfo.cardInfo.items[i];
                // The window checked is cardInfo's, not the item's, so within one call either
                // every item is skipped or none is.
                if (actInfo.cardInfo.startTime > mainpro.CurTimeMillisecond
                    || actInfo.cardInfo.endTime < mainpro.CurTimeMillisecond)
                {
                    continue;
                }

                CardData cardD = Globals.Instance.CardManager.GetCardData(item.cardID);
                if (cardD != null)
                {
					GameObject cardicon = Instantiate(Resources.Load(path + cardD.m_CardIcon)) as GameObject;
                    if (cardicon != null)
                    {
                        m_bTwinke = true;
                        cardicon.name = "card" + i;
                        // Item i goes into IconSlots[i + 1], so the slot array needs one more
                        // entry than there are items; DoTwinkle only visits slots 1 through 4.
                        cardicon.transform.parent = IconSlots[i + 1].transform;
                        cardicon.transform.localPosition = new Vector3(0, 0, 0);
                        cardicon.transform.localScale *= 0.7f;

                        // A second card visual is built in the same slot at the same 0.7 scale, so
                        // DoTwinkle's per-child fading covers both.
                        Globals.Instance.GUIListener.InstantiateCardFresh(cardD.m_CardIcon, cardD.m_StarLevel, IconSlots[i+1].transform,
                                                                          Vector3.zero, new Vector3(0.7f, 0.7f, 1f));

                        UISprite sp = null;
                        // Type-0 items also get a tag sprite in their slot, started invisible like
                        // the card so it fades in with it.
                        if (item.type == 0)
                        {
                            //bg tag
                            sp = NGUITools.AddSprite(IconSlots[i + 1], DrawCardBagAtlas, DrawCardBagAtlas.spriteList[15].name);
                            if (sp)
                            {
                                sp.MakePixelPerfect();
                                sp.transform.localPosition = new Vector3(0, 0, -1);
                                sp.alpha = 0;
                            }
                        }

                        // The card starts fully transparent; DoTwinkle raises its alpha when the
                        // slot's turn comes.
                        sp = cardicon.GetComponentInChildren<UISprite>();
                        if (sp)
                        {
                            sp.alpha = 0;
                        }
                    }
                }
            }
#endregion
            // The cross-fade starts only when a card slot was filled; with every item skipped the
            // pack art stays shown.
            if (m_bTwinke)
            {
                StartCoroutine(DoTwinkle());
            }
        }
        
        // Stored only here; both button handlers read it, so they depend on SetData having run.
        this.m_CardBagData = data;

        //Item
        if (data.m_ID == 6)
        {
            GameObject itemIconGo = Globals.Instance.IconManager.GetHeadIcon("Item3", -1, 0);
            itemIconGo.name = "ItemIcon";
            itemIconGo.transform.parent = ItemSlot.transform;
            itemIconGo.transform.localPosition = new Vector3(0, 0, -1);
            ItemSlot.transform.localScale = new Vector3(0.7f, 0.7f, 1);
        }
    }

    /// <summary>
    /// Starts with a one-second wait, then alternates between showing the pack art and stepping
    /// through the filled card slots, holding each fully shown picture for two seconds.
    /// </summary>
    private System.Collections.IEnumerator DoTwinkle()
    {
        yield return new WaitForSeconds(1.0f);
        float alpha = 1f;
        bool bFlag = true;
        int index = 0;
        // Repeats for as long as m_bTwinke stays true.
        while(m_bTwinke)
        {
            // On the first pass bFlag is true, so only the pack art dims at 0.5 per second and the
            // loop exits at alpha 0.4, about 1.2 s after the wait. On later passes bFlag is false
            // and alpha climbs from 0 at one unit per second.
            while (true)
            {
                if(bFlag)
                {
                    alpha -= Time.deltaTime * 0.5f;
                }
                else
                {
                    alpha += Time.deltaTime;
                }

                int artCount = IconSlots[0].transform.childCount;

                for (int i = 0; i < artCount; i++)
                {
                    UISprite sp = IconSlots[0].transform.GetChild(i).GetComponentInChildren<UISprite>();
                    if (sp)
                    {
                        sp.alpha = alpha;
                    }
                }

                // Only while the pack art fades back in does the last shown card fade out in step;
                // its alpha is 1 - alpha, so the two always sum to 1.
                if(!bFlag)
                {
                    int shownCount = IconSlots[index].transform.childCount;

                    for (int i = 0; i < shownCount; i++)
                    {
                        UISprite sp = IconSlots[index].transform.GetChild(i).GetComponentInChildren<UISprite>();
                        if (sp)
                        {
                            sp.alpha = 1 - alpha;
                        }
                    }
                }


                if(!bFlag)
                {
                    // At full pack-art alpha the pass holds for two seconds before handing over to
                    // slot 1.
                    if (alpha >= 1)
                    {
                        bFlag = true;
                        yield return new WaitForSeconds(2.0f);
                        break;
                    }
                }
                else
                {
                    if (alpha <= 0.4f)
                    {
                        break;
                    }
                }

                yield return 0;
            }

            // index counts the non-empty slots visited below. With slots filled from 1 upward,
            // that count is the last one shown, which the next pass fades out.
            index = 0;

            // Reads IconSlots[0] through IconSlots[4], so the array needs at least five entries;
            // empty slots are skipped with no fade or hold.
            for (int i = 1; i < 5; i++)
            {
                bFlag = true;
                alpha = 0;
                int count = IconSlots[i].transform.childCount;
                if (count > 0)
                {
                    while (true)
                    {
                        if (bFlag)
                        {
                            alpha += Time.deltaTime;
                        }
                        else
                        {
                            alpha -= Time.deltaTime * 0.5f;
                        }

                        for (int j = 0; j < count; j++)
                        {
                            UISprite sp = IconSlots[i].transform.GetChild(j).GetComponentInChildren<UISprite>();
                            if (sp)
                            {
                                sp.alpha = alpha;
                            }
                        }

                        // The previous slot mirrors the rising one. On slot 1 the pack art drops
                        // from about 1 to 0 as the card appears.
                        int prevCount = IconSlots[i - 1].transform.childCount;
                        for (int j = 0; j < prevCount; j++)
                        {
                            UISprite sp = IconSlots[i - 1].transform.GetChild(j).GetComponentInChildren<UISprite>();
                            if (sp)
                            {
                                sp.alpha = 1 - alpha;
                            }
                        }

                        // Once the slot is fully shown it holds for two seconds, then the next
                        // slot takes over.
                        if (alpha >= 1)
                        {
                            bFlag = false;
                            yield return new WaitForSeconds(2.0f);

                            break;
                        }

                        yield return 0;
                    }

                    index++;
                }
            }

            // Sets up the next outer pass to fade the pack art in from 0.
            bFlag = false;
            alpha = 0;

            yield return 0;
        }
    }

    /// <summary>
    /// Silver is tried first. If the pack has a silver price the player cannot afford, the gold
    /// price is tried next. Affordability is checked against the base price in m_CardBagData. The
    /// listener is told before the request goes out, and when neither check passes nothing happens.
    /// </summary>
    public void OnDrawCardBtnClick()
    {
        Actor mainActor = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mainpro = mainActor.m_property.m_mainPro;
        if (this.m_CardBagData.m_Silver > 0 && mainpro.CheckSilver(this.m_CardBagData.m_Silver))
        {
            if (m_OnDrawCard != null)
            {
                m_OnDrawCard(this.m_CardBagData.m_ID, 0);
            }

            NetSender.Instance.SendDrawCardCmd(this.m_CardBagData.m_ID, 0);
        }
        else if (this.m_CardBagData.m_Gold > 0 && mainpro.CheckGold(this.m_CardBagData.m_Gold))
        {
            if (m_OnDrawCard != null)
            {
                m_OnDrawCard(this.m_CardBagData.m_ID, 1);
            }
            NetSender.Instance.SendDrawCardCmd(this.m_CardBagData.m_ID, 1);
        }
    }

    /// <summary>
    /// Same order and behaviour as the single draw, using the six-draw prices and type codes 2 and
    /// 3.
    /// </summary>
    public void OnDrawCardContBtnClick()
    {
		Actor mainActor = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mainpro = mainActor.m_property.m_mainPro;
        if (this.m_CardBagData.m_SixContSilver > 0 && mainpro.CheckSilver(this.m_CardBagData.m_SixContSilver))
        {
            if (m_OnDrawCard != null)
            {
                m_OnDrawCard(this.m_CardBagData.m_ID, 2);
            }
            NetSender.Instance.SendDrawCardCmd(this.m_CardBagData.m_ID, 2);
        }
        else if (this.m_CardBagData.m_SixContGold > 0 && mainpro.CheckGold(this.m_CardBagData.m_SixContGold))
        {
            if (m_OnDrawCard != null)
            {
                m_OnDrawCard(this.m_CardBagData.m_ID, 3);
            }

            NetSender.Instance.SendDrawCardCmd(this.m_CardBagData.m_ID, 3);
        }
    }
}
