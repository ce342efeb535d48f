/*
 * Base for beach-head screens. It registers each screen with the main player as an observer and
 * makes any notice repaint the whole screen through Show, whatever the event number. The static
 * helpers give subclasses the beach-head property, formatted text and a card list line.
 */
using UnityEngine;

/// <summary>
/// Common part of the beach-head screens: they take the main player's notices of their kind and
/// show the beach-head state again on each.
/// </summary>
public abstract class BeachHeadBaseUI : CommonUI, IObserver
{
    protected virtual void Start()
    {
        Globals.Instance.PlayerManager.GetMainPlayer().Register(this);
    }

    protected virtual void OnDestroy()
    {
        Actor player = Globals.Instance.PlayerManager.GetMainPlayer();
        if (player != null)
        {
            player.Unregister(this);
        }
    }

    public abstract ObserverType GetType();

    /// <summary>
    /// The event number is ignored: every notice rebuilds the screen.
    /// </summary>
    public void Refresh(IObservable obs, int refreshEvent)
    {
        Show();
    }

    protected abstract void Show();

    public static PlayerPropertyBeachHead BeachPro()
    {
        return Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_BeachHeadPro;
    }

    public static string Lang(int id, params string[] args)
    {
        // The extra strings fill the placeholders of text id in order.
        return Globals.Instance.LangManager.GetStringWithArgs(id, args);
    }

    public static string CardsText(System.Collections.Generic.List<int> instIds)
    {
        PlayerPropertyCard cardPro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_CardPro;
        string s = "";
        foreach (int instId in instIds)
        {
            CardInfo info = cardPro.GetCard(instId);
            CardData data = info != null ? Globals.Instance.CardManager.GetCardData(info.id) : null;
            // Known cards read as "Name LvN" and unknown ones fall back to their instance id. Two
            // cards give, for example, "A Lv3, B Lv5".
            s += (s.Length > 0 ? ", " : "") + (data != null ? data.m_CardName + " Lv" + info.level : instId.ToString());
        }
        // An empty list shows text 725 instead of an empty string.
        return s.Length > 0 ? s : Lang(725);
    }
}
