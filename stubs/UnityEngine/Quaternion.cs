// Stand-in for Unity's UnityEngine.Quaternion: rotations with Unity's conventions (left-handed, degrees, Euler applied Z then X then Y).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			float half = angle * Mathf.Deg2Rad * 0.5f, s = MathF.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(half));
		}

		public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		// Inverse of Euler, from the rotation matrix Ry * Rx * Rz; each angle in [0, 360).
		public Vector3 eulerAngles
		{
			get
			{
				float r12 = 2f * (y * z - w * x);
				float ex, ey, ez;
				if (MathF.Abs(r12) < 0.999999f)
				{
					ex = MathF.Asin(-r12);
					ey = MathF.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
					ez = MathF.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
				}
				else
				{
					ex = MathF.CopySign(MathF.PI * 0.5f, -r12);
					ey = MathF.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
					ez = 0f;
				}
				return new Vector3(Mathf.Repeat(ex * Mathf.Rad2Deg, 360f), Mathf.Repeat(ey * Mathf.Rad2Deg, 360f), Mathf.Repeat(ez * Mathf.Rad2Deg, 360f));
			}
			set { this = Euler(value); }
		}

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 axis = Vector3.Cross(from, to);
			if (axis.sqrMagnitude < 1E-12f)
			{
				// Parallel: none, or half a turn about any perpendicular axis.
				if (Vector3.Dot(from, to) >= 0f) return identity;
				axis = Vector3.Cross(from, Vector3.right);
				if (axis.sqrMagnitude < 1E-12f) axis = Vector3.Cross(from, Vector3.up);
			}
			return AngleAxis(Vector3.Angle(from, to), axis);
		}

		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			forward = forward.normalized;
			if (forward.sqrMagnitude < 1E-10f) return identity;
			Vector3 right = Vector3.Cross(upwards, forward).normalized;
			if (right.sqrMagnitude < 1E-10f) return FromToRotation(Vector3.forward, forward);
			Vector3 up = Vector3.Cross(forward, right);
			// Rotation matrix with columns right, up, forward.
			float m00 = right.x, m01 = up.x, m02 = forward.x;
			float m10 = right.y, m11 = up.y, m12 = forward.y;
			float m20 = right.z, m21 = up.z, m22 = forward.z;
			float trace = m00 + m11 + m22, s;
			if (trace > 0f)
			{
				s = MathF.Sqrt(trace + 1f) * 2f;
				return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			if (m00 > m11 && m00 > m22)
			{
				s = MathF.Sqrt(1f + m00 - m11 - m22) * 2f;
				return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			if (m11 > m22)
			{
				s = MathF.Sqrt(1f + m11 - m00 - m22) * 2f;
				return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			s = MathF.Sqrt(1f + m22 - m00 - m11) * 2f;
			return new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float n = Dot(q, q);
			return n > 0f ? new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n) : identity;
		}

		public static Quaternion Normalize(Quaternion q)
		{
			float mag = MathF.Sqrt(Dot(q, q));
			return mag < Mathf.Epsilon ? identity : new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
		}

		public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float sign = Dot(a, b) < 0f ? -1f : 1f;
			return Normalize(new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));

		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float cos = Dot(a, b);
			if (cos < 0f)
			{
				cos = -cos;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			if (cos > 0.9995f) return LerpUnclamped(a, b, t);
			float angle = MathF.Acos(cos), sin = MathF.Sin(angle);
			float wa = MathF.Sin((1f - t) * angle) / sin, wb = MathF.Sin(t * angle) / sin;
			return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}

		public static Quaternion operator *(Quaternion l, Quaternion r) => new Quaternion(
			l.w * r.x + l.x * r.w + l.y * r.z - l.z * r.y,
			l.w * r.y + l.y * r.w + l.z * r.x - l.x * r.z,
			l.w * r.z + l.z * r.w + l.x * r.y - l.y * r.x,
			l.w * r.w - l.x * r.x - l.y * r.y - l.z * r.z);

		public static Vector3 operator *(Quaternion q, Vector3 p)
		{
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * p.x + (xy - wz) * p.y + (xz + wy) * p.z,
				(xy + wz) * p.x + (1f - (xx + zz)) * p.y + (yz - wx) * p.z,
				(xz - wy) * p.x + (yz + wx) * p.y + (1f - (xx + yy)) * p.z);
		}

		public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
		public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

		public bool Equals(Quaternion other) => x == other.x && y == other.y && z == other.z && w == other.w;
		public override bool Equals(object other) => other is Quaternion q && Equals(q);
		public override int GetHashCode() => HashCode.Combine(x, y, z, w);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
	}
}
