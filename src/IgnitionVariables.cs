using System;
using UnityEngine;

/// <summary>
/// Launch thrust: ThrustCurve over 0..1 scaled by ThrustMax, ramped over ThrustTime seconds.
/// </summary>
[Serializable]
public class IgnitionVariables
{
    public AnimationCurve   ThrustCurve;
    public float            ThrustMax;
    public float            ThrustTime;
}
