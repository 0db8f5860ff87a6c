using System;
using UnityEngine;

// Draws a separator bar above a field in the inspector.
[AttributeUsage(AttributeTargets.Field)]
public class InspectorBarAttribute : PropertyAttribute
{
}
