// Stand-in of the Unity engine, not the engine itself: the value types Vector3, Quaternion and Color.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        /// <summary>
        /// Approximate, as Unity's: true when the vectors are less than 1e-5 apart.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 && this == (Vector3)other;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        /// <summary>
        /// Moves current toward target by at most maxDistanceDelta, never past it.
        /// </summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float distance = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            if (distance <= maxDistanceDelta || distance == 0)
            {
                return target;
            }
            float step = maxDistanceDelta / distance;
            return new Vector3(current.x + d.x * step, current.y + d.y * step, current.z + d.z * step);
        }

        public void Scale(Vector3 scale)
        {
            x *= scale.x;
            y *= scale.y;
            z *= scale.z;
        }
    }

    /// <summary>
    /// Keeps the Euler angles it was made from.
    /// </summary>
    public struct Quaternion
    {
        /// <summary>
        /// In this stub the angles are kept exactly as given, so Euler(0, -30, 0) reads back y =
        /// -30; Unity stores x, y, z, w and gives eulerAngles normalized to 0 to 360.
        /// </summary>
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black
        {
            get { return new Color(0f, 0f, 0f, 1f); }
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }

        public static Color red
        {
            get { return new Color(1f, 0f, 0f, 1f); }
        }

        public static Color green
        {
            get { return new Color(0f, 1f, 0f, 1f); }
        }

        public static Color yellow
        {
            get { return new Color(1f, 0.92f, 0.016f, 1f); }
        }

        /// <summary>
        /// This stub compares each channel exactly, unlike Unity, whose Color == is approximate, as
        /// Vector3's is.
        /// </summary>
        public static bool operator ==(Color a, Color b)
        {
            return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
        }

        public static bool operator !=(Color a, Color b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Color && this == (Color)other;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(r, g, b, a);
        }

        /// <summary>
        /// Known colours print by name in this stub, whereas Unity always prints RGBA with three
        /// decimals.
        /// </summary>
        public override string ToString()
        {
            return this == white ? "white" : this == red ? "red" : this == green ? "green" : this == yellow ? "yellow" : this == black ? "black"
                : string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }
}
