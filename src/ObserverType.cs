/*
 * Lists observer categories, mostly UI screens, numbered consecutively from zero.
 */
using System.Net.Sockets;
using ProtoBuf;
using UnityEngine;

public enum ObserverType
{
    OT_MainPage = 0,
    OT_MainInfo,
    OT_CardTransform,
    OT_QuestUI,
    OT_ActiveUI,
    OT_ItemUI,
    OT_AddValueServiceUI,
    OT_CardBagUI,
    OT_SocialMessageUI,
    OT_PVPUI,
    OT_BeachHeadMine,
    OT_BeachHeadConquer,
    OT_BeachHeadOccupy,
    OT_SocialUI,
    OT_RankUI,
    OT_GetGiftUI,
    OT_TalkUI,
    OT_EquipMaterialUI,
    OT_BeachHeadMain,

    /// <summary>
    /// Placed last, so its value is 19, the count of entries above it.
    /// </summary>
    OT_None,
}
