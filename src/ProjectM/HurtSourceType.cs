using FlyWing;
using ProtoBuf;
using PMProtocol.PMClientProto;
using PMCommon;
using UnityEngine;
using PME;
using FBCallback;
using AnimationOrTween;
using PMProtocol.PMProto;
using EffectExtensions;
using System.Security.Cryptography;


namespace ProjectM
{
    public enum HurtSourceType
    {
        /// <summary>
        /// Implicit numbering makes BUFF 1 and area effect 2, so inserting a member renumbers later
        /// ones.
        /// </summary>
        HURTSOURCE_TYPE_SKILL = 0,
        HURTSOURCE_TYPE_BUFF,

        HURTSOURCE_TYPEAREAEFFECT,
    }
}
