using UnityEngine;

/// <summary>
/// Marks the card in a battle slot: -1 in m_InstID or m_armID means no card there.
/// </summary>
public class BattleSandboxSlotInfo : MonoBehaviour
{
    public bool bFriend = false;
    public bool bLeader = false;
    public int m_InstID = -1;
    public int m_armID = -1;
}
