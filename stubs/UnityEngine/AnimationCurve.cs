// Stand-in for Unity's AnimationCurve and Keyframe: keys with tangents, evaluated by Hermite interpolation (clamped at the ends).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys { get; set; } = new Keyframe[0];

        /// <summary>
        /// Outside its keys this curve always holds the first or last key's value, while Unity
        /// applies the curve's preWrapMode and postWrapMode, which can also loop or ping-pong.
        /// </summary>
        public float Evaluate(float time)
        {
            Keyframe[] k = keys;
            if (k == null || k.Length == 0)
            {
                return 0f;
            }
            if (time <= k[0].time)
            {
                return k[0].value;
            }
            for (int i = 1; i < k.Length; i++)
            {
                if (time > k[i].time)
                {
                    continue;
                }
                Keyframe a = k[i - 1], b = k[i];
                float dt = b.time - a.time;
                if (dt <= 0)
                {
                    return b.value;
                }
                // An infinite tangent holds the value (a step), as in Unity.
                if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
                {
                    return a.value;
                }
                float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
                return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                    + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
            }
            return k[k.Length - 1].value;
        }
    }
}
