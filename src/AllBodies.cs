using System.Collections.Generic;
using UnityEngine;

// The physics bodies (rigidbodies) that make up a BiPed's ragdoll.
public static class AllBodies
{
	public static IEnumerable<Rigidbody> ForBiPed(BiPed biped)
	{
		if (biped == null)
		{
			return new Rigidbody[0];
		}

		return biped.GetComponentsInChildren<Rigidbody>(true);
	}
}
