// Stand-in for the Unity engine's value types and utilities (UnityEngine): vectors, rotation about
// z, colours, random numbers, frame time and the log, as far as the game's scripts use them.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 left { get { return new Vector2(-1, 0); } }
        public float magnitude { get { return MathF.Sqrt(x * x + y * y); } }
        public Vector2 normalized { get { return magnitude > 0 ? this / magnitude : zero; } }

        /// <summary>The unsigned angle in degrees, 0 when either vector is zero.</summary>
        public static float Angle(Vector2 from, Vector2 to)
        {
            float length = from.magnitude * to.magnitude;
            return length == 0 ? 0 : MathF.Acos(Math.Clamp((from.x * to.x + from.y * to.y) / length, -1f, 1f)) * 180f / MathF.PI;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        /// <summary>
        /// Compares exactly in this stub; Unity's Vector2 == also counts vectors within a small
        /// tolerance as equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public override bool Equals(object o) { return o is Vector2 v && this == v; }
        public override int GetHashCode() { return HashCode.Combine(x, y); }
        public override string ToString() { return string.Format("({0:0.##}, {1:0.##})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    /// <summary>A rotation about the z axis only, which is all a 2D game turns by.</summary>
    public struct Quaternion
    {
        internal float angle;

        public static Quaternion identity { get { return new Quaternion(); } }
        public Vector3 eulerAngles { get { return new Vector3(0, 0, (angle % 360 + 360) % 360); } }

        /// <summary>
        /// Ignores x and y in this stub; Unity's Quaternion.Euler rotates about all three axes.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { angle = z }; }
        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }
        public static Quaternion operator *(Quaternion a, Quaternion b) { return Euler(0, 0, a.angle + b.angle); }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float cos = MathF.Cos(q.angle * MathF.PI / 180f), sin = MathF.Sin(q.angle * MathF.PI / 180f);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1); } }
        public override string ToString() { return string.Format("RGB({0:0.##}, {1:0.##}, {2:0.##})", r, g, b); }
    }

    /// <summary>Seeded, so a session with the same input plays the same way.</summary>
    public static class Random
    {
        static readonly System.Random random = new System.Random(1);

        /// <summary>
        /// Gives values below max in this stub; Unity's float Range can return max as well.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed and read-only here; in Unity 0.02 is only the default, and scripts can set it.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
    }
}
