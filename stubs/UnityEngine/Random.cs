// Stand-in for Unity's Random: seedable random numbers, points and rotations over System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        // Restarts the sequence; the same seed gives the same numbers.
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // Uniform in [0, 1], both ends included.
        public static float value => (float)(generator.Next() / (double)(int.MaxValue - 1));

        // Uniform between min and max, both included (order of the two does not matter).
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // Uniform integer from min up to but not including max; min when they are equal.
        // With max < min the result lies in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            if (minInclusive < maxExclusive)
            {
                return (int)generator.NextInt64(minInclusive, maxExclusive);
            }
            return (int)(minInclusive - generator.NextInt64(0, (long)minInclusive - maxExclusive));
        }

        // Uniform point in the solid ball of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        // Uniform point on the sphere of radius 1.
        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = insideUnitSphere;
                    float sqrLength = p.sqrMagnitude;
                    if (sqrLength > 1e-4f)
                    {
                        return p / (float)Math.Sqrt(sqrLength);
                    }
                }
            }
        }

        // Uniform point in the disc of radius 1.
        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (p.x * p.x + p.y * p.y <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        // Uniformly distributed rotation: a random unit quaternion (point on the 4D unit sphere).
        public static Quaternion rotation
        {
            get
            {
                while (true)
                {
                    float qx = Range(-1f, 1f);
                    float qy = Range(-1f, 1f);
                    float qz = Range(-1f, 1f);
                    float qw = Range(-1f, 1f);
                    float sqrLength = qx * qx + qy * qy + qz * qz + qw * qw;
                    if (sqrLength <= 1f && sqrLength > 1e-4f)
                    {
                        float length = (float)Math.Sqrt(sqrLength);
                        return new Quaternion(qx / length, qy / length, qz / length, qw / length);
                    }
                }
            }
        }
    }
}
