// Stand-in for Unity's UnityEngine.Physics: there is no physics world, so queries find nothing; settings are kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		static readonly HashSet<(int, int)> ignoredLayerPairs = new HashSet<(int, int)>();

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public static int defaultSolverIterations { get; set; } = 6;

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			var pair = layer1 < layer2 ? (layer1, layer2) : (layer2, layer1);
			if (ignore) ignoredLayerPairs.Add(pair);
			else ignoredLayerPairs.Remove(pair);
		}

		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = -1) => false;

		public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = -1) => 0;
	}
}
