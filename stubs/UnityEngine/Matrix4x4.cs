// Stand-in for Unity's UnityEngine.Matrix4x4: translation-rotation-scale matrices and transforming points.
namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			// Columns: the rotated and scaled axes, then the position.
			Vector3 cx = q * new Vector3(s.x, 0f, 0f), cy = q * new Vector3(0f, s.y, 0f), cz = q * new Vector3(0f, 0f, s.z);
			return new Matrix4x4
			{
				m00 = cx.x, m01 = cy.x, m02 = cz.x, m03 = pos.x,
				m10 = cx.y, m11 = cy.y, m12 = cz.y, m13 = pos.y,
				m20 = cx.z, m21 = cy.z, m22 = cz.z, m23 = pos.z,
				m33 = 1f
			};
		}

		public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
			m00 * p.x + m01 * p.y + m02 * p.z + m03,
			m10 * p.x + m11 * p.y + m12 * p.z + m13,
			m20 * p.x + m21 * p.y + m22 * p.z + m23);

		public Vector3 MultiplyVector(Vector3 v) => new Vector3(
			m00 * v.x + m01 * v.y + m02 * v.z,
			m10 * v.x + m11 * v.y + m12 * v.z,
			m20 * v.x + m21 * v.y + m22 * v.z);
	}
}
