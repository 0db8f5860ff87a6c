// Stand-in for Unity's UnityEngine.PropertyAttribute: the base of inspector attributes (no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public abstract class PropertyAttribute : Attribute
	{
	}
}
