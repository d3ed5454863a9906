// Stand-in for the Unity engine's value types and maths: Vector2, Vector3, Quaternion, Color,
// Color32, Mathf and Random (Unity's bounds: int max excluded, float max included).
using System;

namespace UnityEngine {
    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero {
            get { return new Vector2(0f, 0f); }
        }

        public static float Distance(Vector2 a, Vector2 b) {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        public static implicit operator Vector3(Vector2 v) {
            return new Vector3(v.x, v.y, 0f);
        }

        public static implicit operator Vector2(Vector3 v) {
            return new Vector2(v.x, v.y);
        }

        /// <summary>
        /// Rounds each coordinate to a whole number, so (1.6, 2.4) prints as (2, 2); Unity's
        /// Vector2 prints decimal places.
        /// </summary>
        public override string ToString() {
            return "(" + x.ToString("0") + ", " + y.ToString("0") + ")";
        }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y) : this(x, y, 0f) {
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Quaternion {
        public static Quaternion identity {
            // This Quaternion has no fields, so identity holds no rotation at all; Unity's
            // identity is (0, 0, 0, 1).
            get { return new Quaternion(); }
        }
    }

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white {
            get { return new Color(1f, 1f, 1f, 1f); }
        }

        public static implicit operator Color(Color32 c) {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public struct Color32 {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Atan(float f) { return (float)Math.Atan(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }

        /// <summary>Turns from a toward b the short way round, by t (clamped to 0..1) of the gap.</summary>
        public static float LerpAngle(float a, float b, float t) {
            float delta = (b - a) % 360f;
            if (delta < 0f) {
                delta += 360f;
            }
            if (delta > 180f) {
                delta -= 360f;
            }
            return a + delta * Math.Clamp(t, 0f, 1f);
        }
    }

    public static class Random {
        static System.Random generator = new System.Random();

        /// <summary>
        /// A seed gives System.Random's sequence, so seeded numbers differ from those that Unity's
        /// Random gives for the same seed.
        /// </summary>
        public static void InitState(int seed) {
            generator = new System.Random(seed);
        }

        public static int Range(int min, int max) {
            return max <= min ? min : generator.Next(min, max);
        }

        public static float Range(float min, float max) {
            return min + (max - min) * generator.Next(0x1000001) / 0x1000000;
        }
    }
}
