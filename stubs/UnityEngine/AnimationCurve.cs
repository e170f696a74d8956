// Stand-in for Unity's AnimationCurve and Keyframe (engine not available here).
using System;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    public class AnimationCurve
    {
        Keyframe[] mKeys;

        public AnimationCurve(params Keyframe[] keys)
        {
            mKeys = (Keyframe[])keys.Clone();
            Array.Sort(mKeys, (a, b) => a.time.CompareTo(b.time));
        }

        public Keyframe[] keys => (Keyframe[])mKeys.Clone();

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }

        public float Evaluate(float time)
        {
            int n = mKeys.Length;
            if (n == 0) return 0f;
            // Outside the keys the end values hold; this stub has no preWrapMode or postWrapMode,
            // which Unity can set to loop.
            if (time <= mKeys[0].time) return mKeys[0].value;
            if (time >= mKeys[n - 1].time) return mKeys[n - 1].value;
            int i = 0;
            while (time > mKeys[i + 1].time) i++;
            Keyframe k0 = mKeys[i], k1 = mKeys[i + 1];
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float dt = k1.time - k0.time, s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
                + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
