// Stand-in for Unity's UnityEngine.SerializeField: marks a private field the asset loader fills in.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
