// Stand-in for Unity's AnimationCurve: keyframes joined by cubic Hermite segments, clamped outside the keys.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // A point of a curve; the tangents are slopes (value per unit of time) arriving at and leaving the key.
    [Serializable]
    public struct Keyframe
    {
        private float timeValue;
        private float valueValue;
        private float inTangentValue;
        private float outTangentValue;

        public Keyframe(float time, float value)
            : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            timeValue = time;
            valueValue = value;
            inTangentValue = inTangent;
            outTangentValue = outTangent;
        }

        public float time
        {
            get => timeValue;
            set => timeValue = value;
        }

        public float value
        {
            get => valueValue;
            set => valueValue = value;
        }

        public float inTangent
        {
            get => inTangentValue;
            set => inTangentValue = value;
        }

        public float outTangent
        {
            get => outTangentValue;
            set => outTangentValue = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        // Sorted by time. Never modified in place (edits swap in a new array), so shallow copies stay independent.
        private Keyframe[] keyArray = new Keyframe[0];

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        // A copy of the keys; assigning replaces them all (sorted by time).
        public Keyframe[] keys
        {
            get => (Keyframe[])keyArray.Clone();
            // OrderBy is stable, so keys sharing a time keep their given order.
            set => keyArray = value == null ? new Keyframe[0] : value.OrderBy(key => key.time).ToArray();
        }

        public int length => keyArray.Length;

        // Inserts key in time order and returns its index; -1 if a key already sits at that time.
        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < keyArray.Length && keyArray[index].time < key.time)
            {
                index++;
            }
            if (index < keyArray.Length && keyArray[index].time == key.time)
            {
                return -1;
            }
            List<Keyframe> grown = new List<Keyframe>(keyArray);
            grown.Insert(index, key);
            keyArray = grown.ToArray();
            return index;
        }

        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        // Value at time: the first/last key's value outside the keys, otherwise the Hermite cubic through the
        // two surrounding keys using the left key's outTangent and the right key's inTangent.
        // An infinite tangent makes the segment a step holding the left key's value.
        public float Evaluate(float time)
        {
            Keyframe[] frames = keyArray;
            int count = frames.Length;
            if (count == 0)
            {
                return 0f;
            }
            if (time <= frames[0].time)
            {
                return frames[0].value;
            }
            if (time >= frames[count - 1].time)
            {
                return frames[count - 1].value;
            }
            int right = 1;
            while (frames[right].time <= time)
            {
                right++;
            }
            Keyframe k0 = frames[right - 1];
            Keyframe k1 = frames[right];
            float span = k1.time - k0.time;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float s = (time - k0.time) / span;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * span * k0.outTangent + h01 * k1.value + h11 * span * k1.inTangent;
        }

        // Straight line from (timeStart, valueStart) to (timeEnd, valueEnd).
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, slope, slope),
                new Keyframe(timeEnd, valueEnd, slope, slope));
        }

        // S-shaped curve with flat tangents at both ends.
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, 0f),
                new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
