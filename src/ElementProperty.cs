/*
 * Holds one element's attached and element objects, vertical offset, height, a living time of 2.0
 * and a horizontal position that defaults to middle.
 */
using UnityEngine;

public class ElementProperty
{
    public enum ElePos
    {
        EP_Left = 0,
        EP_Middle,
        EP_Right
    }

    public GameObject goAttach;
    public GameObject goElement;

    public float fDeltaY;
    public float fHeight;

    public float fLivingTime = 2.0f;
    public ElePos ePosType = ElePos.EP_Middle;
}
