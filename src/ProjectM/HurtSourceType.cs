/*
 * Classifies damage sources as skill, buff or area effect, valued 0, 1 and 2.
 */
using ProtoBuf;
using UnityEngine;
using AnimationOrTween;
using System.Security.Cryptography;


namespace ProjectM
{
    public enum HurtSourceType
    {
        HURTSOURCE_TYPE_SKILL = 0,
        HURTSOURCE_TYPE_BUFF,

        HURTSOURCE_TYPEAREAEFFECT,
    }
}
