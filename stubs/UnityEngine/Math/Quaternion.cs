// Stand-in for Unity's Quaternion (UnityEngine): only the members the game and the other stand-ins call.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Unit quaternion rotation, with Unity's conventions: left-handed, Y up, angles in degrees,
    /// Euler order Z then X then Y.
    /// </summary>
    public struct Quaternion : IEquatable<Quaternion>
    {
        public const float kEpsilon = 0.000001f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public Quaternion normalized => Normalize(this);

        /// <summary>Angles in degrees, each in [0, 360). Setting it is the same as assigning Euler(value).</summary>
        public Vector3 eulerAngles
        {
            get => ToEuler(this);
            set => this = Euler(value);
        }

        public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));

        /// <summary>Rotates z degrees around Z, then x around X, then y around Y: qY * qX * qZ.</summary>
        public static Quaternion Euler(Vector3 euler)
        {
            float hx = euler.x * Mathf.Deg2Rad * 0.5f, hy = euler.y * Mathf.Deg2Rad * 0.5f, hz = euler.z * Mathf.Deg2Rad * 0.5f;
            var qX = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
            var qY = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
            var qZ = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
            return qY * qX * qZ;
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float mag = axis.magnitude;
            if (mag <= 0.000001f) return identity;
            float half = angle * Mathf.Deg2Rad * 0.5f;
            float s = (float)Math.Sin(half) / mag;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        /// <summary>
        /// Rotation whose +Z is forward and whose +Y is as close to upwards as possible. A zero forward
        /// gives identity; a forward parallel to upwards gives FromToRotation(Vector3.forward, forward).
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            float mag = forward.magnitude;
            // Unity also returns identity for a zero forward but logs "Look rotation viewing
            // vector is zero", and this stub logs nothing.
            if (mag < Vector3.kEpsilon) return identity;
            Vector3 zAxis = forward / mag;
            Vector3 xAxis = Vector3.Cross(upwards, zAxis);
            float xMag = xAxis.magnitude;
            if (xMag < Vector3.kEpsilon) return FromToRotation(Vector3.forward, zAxis);
            xAxis /= xMag;
            Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
            // Columns of the rotation matrix are the new X, Y and Z axes.
            return FromMatrix(xAxis.x, yAxis.x, zAxis.x,
                              xAxis.y, yAxis.y, zAxis.y,
                              xAxis.z, yAxis.z, zAxis.z);
        }

        /// <summary>Shortest rotation turning fromDirection onto toDirection (identity if either is about zero).</summary>
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            float fromMag = fromDirection.magnitude, toMag = toDirection.magnitude;
            if (fromMag < Vector3.kEpsilon || toMag < Vector3.kEpsilon) return identity;
            Vector3 from = fromDirection / fromMag, to = toDirection / toMag;

            // Moller & Hughes, "Efficiently building a matrix to rotate one vector to another", as Unity does.
            float e = Vector3.Dot(from, to);
            if (Math.Abs(e) > 1f - kEpsilon)
            {
                // Nearly parallel: product of two reflections, through the axis most orthogonal to from.
                float ax = Math.Abs(from.x), ay = Math.Abs(from.y), az = Math.Abs(from.z);
                Vector3 a = ax < ay ? (ax < az ? Vector3.right : Vector3.forward) : (ay < az ? Vector3.up : Vector3.forward);
                Vector3 u = a - from, v = a - to;
                float c1 = 2f / Vector3.Dot(u, u), c2 = 2f / Vector3.Dot(v, v), c3 = c1 * c2 * Vector3.Dot(u, v);
                float M(int i, int j, float ui, float uj, float vi, float vj) =>
                    (i == j ? 1f : 0f) - c1 * ui * uj - c2 * vi * vj + c3 * vi * uj;
                return FromMatrix(
                    M(0, 0, u.x, u.x, v.x, v.x), M(0, 1, u.x, u.y, v.x, v.y), M(0, 2, u.x, u.z, v.x, v.z),
                    M(1, 0, u.y, u.x, v.y, v.x), M(1, 1, u.y, u.y, v.y, v.y), M(1, 2, u.y, u.z, v.y, v.z),
                    M(2, 0, u.z, u.x, v.z, v.x), M(2, 1, u.z, u.y, v.z, v.y), M(2, 2, u.z, u.z, v.z, v.z));
            }
            Vector3 c = Vector3.Cross(from, to);
            float h = 1f / (1f + e);
            float hvx = h * c.x, hvz = h * c.z, hvxy = hvx * c.y, hvxz = hvx * c.z, hvyz = hvz * c.y;
            return FromMatrix(e + hvx * c.x, hvxy - c.z, hvxz + c.y,
                              hvxy + c.z, e + h * c.y * c.y, hvyz - c.x,
                              hvxz - c.y, hvyz + c.x, e + hvz * c.z);
        }

        /// <summary>Conjugate, as in Unity (assumes a unit quaternion).</summary>
        public static Quaternion Inverse(Quaternion rotation) => new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        /// <summary>Angle in degrees between two rotations (0..180).</summary>
        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Math.Min(Math.Abs(Dot(a, b)), 1f);
            return dot > 1f - kEpsilon ? 0f : (float)Math.Acos(dot) * 2f * Mathf.Rad2Deg;
        }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = Angle(from, to);
            if (angle == 0f) return to;
            return SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / angle));
        }

        /// <summary>Normalized linear interpolation, t clamped to [0,1], taking the short way round.</summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));

        static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            return Normalize(new Quaternion(a.x + t * (b.x - a.x), a.y + t * (b.y - a.y), a.z + t * (b.z - a.z), a.w + t * (b.w - a.w)));
        }

        static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            float dot = Dot(a, b);
            if (dot < 0f)
            {
                dot = -dot;
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            }
            if (dot >= 0.95f) return LerpUnclamped(a, b, t);
            float angle = (float)Math.Acos(dot);
            float sinDiv = 1f / (float)Math.Sin(angle);
            float sinT = (float)Math.Sin(angle * t);
            float sinOmt = (float)Math.Sin(angle * (1f - t));
            return Normalize(new Quaternion((a.x * sinOmt + b.x * sinT) * sinDiv, (a.y * sinOmt + b.y * sinT) * sinDiv,
                                            (a.z * sinOmt + b.z * sinT) * sinDiv, (a.w * sinOmt + b.w * sinT) * sinDiv));
        }

        public static Quaternion Normalize(Quaternion q)
        {
            float mag = (float)Math.Sqrt(Dot(q, q));
            if (mag < Mathf.Epsilon) return identity;
            return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
        }

        // Row-major 3x3 rotation matrix to quaternion (Shoemake), as Unity's MatrixToQuaternion.
        static Quaternion FromMatrix(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
        {
            float trace = m00 + m11 + m22;
            Quaternion q;
            if (trace > 0f)
            {
                float root = (float)Math.Sqrt(trace + 1f);
                q.w = 0.5f * root;
                root = 0.5f / root;
                q.x = (m21 - m12) * root;
                q.y = (m02 - m20) * root;
                q.z = (m10 - m01) * root;
            }
            else if (m00 >= m11 && m00 >= m22)
            {
                float root = (float)Math.Sqrt(m00 - m11 - m22 + 1f);
                q.x = 0.5f * root;
                root = 0.5f / root;
                q.w = (m21 - m12) * root;
                q.y = (m10 + m01) * root;
                q.z = (m20 + m02) * root;
            }
            else if (m11 >= m22)
            {
                float root = (float)Math.Sqrt(m11 - m22 - m00 + 1f);
                q.y = 0.5f * root;
                root = 0.5f / root;
                q.w = (m02 - m20) * root;
                q.z = (m21 + m12) * root;
                q.x = (m01 + m10) * root;
            }
            else
            {
                float root = (float)Math.Sqrt(m22 - m00 - m11 + 1f);
                q.z = 0.5f * root;
                root = 0.5f / root;
                q.w = (m10 - m01) * root;
                q.x = (m02 + m20) * root;
                q.y = (m12 + m21) * root;
            }
            return Normalize(q);
        }

        // Inverse of Euler (ZXY order) through the rotation matrix; angles wrapped to [0, 360).
        static Vector3 ToEuler(Quaternion q)
        {
            float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
            float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
            float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
            float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            float m00 = 1f - (yy + zz), m01 = xy - wz, m02 = xz + wy;
            float m10 = xy + wz, m11 = 1f - (xx + zz), m12 = yz - wx;
            float m22 = 1f - (xx + yy);

            float ex, ey, ez;
            if (m12 < 0.99999f)
            {
                if (m12 > -0.99999f)
                {
                    ex = (float)Math.Asin(-m12);
                    ey = (float)Math.Atan2(m02, m22);
                    ez = (float)Math.Atan2(m10, m11);
                }
                else
                {
                    // Looking straight down (x = 90): only y - z is defined; z is set to 0.
                    ex = (float)Math.PI * 0.5f;
                    ey = (float)Math.Atan2(m01, m00);
                    ez = 0f;
                }
            }
            else
            {
                // Looking straight up (x = -90): only y + z is defined; z is set to 0.
                ex = -(float)Math.PI * 0.5f;
                ey = (float)Math.Atan2(-m01, m00);
                ez = 0f;
            }
            return new Vector3(WrapDegrees(ex * Mathf.Rad2Deg), WrapDegrees(ey * Mathf.Rad2Deg), WrapDegrees(ez * Mathf.Rad2Deg));
        }

        static float WrapDegrees(float angle)
        {
            angle = angle % 360f + 0f; // + 0f turns -0 into 0
            if (angle < 0f) angle += 360f;
            return angle >= 360f ? 0f : angle;
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs) => new Quaternion(
            lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
            lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
            lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
            lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x2 = rotation.x * 2f, y2 = rotation.y * 2f, z2 = rotation.z * 2f;
            float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
            float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
            float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
            return new Vector3(
                (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
                (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
                (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
        }

        /// <summary>As in Unity: true when Dot(lhs, rhs) > 0.999999 (so q and -q compare unequal).</summary>
        public static bool operator ==(Quaternion lhs, Quaternion rhs) => Dot(lhs, rhs) > 1f - kEpsilon;
        public static bool operator !=(Quaternion lhs, Quaternion rhs) => !(lhs == rhs);

        public bool Equals(Quaternion other) => x == other.x && y == other.y && z == other.z && w == other.w;
        public override bool Equals(object other) => other is Quaternion q && Equals(q);
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
    }
}
