// Stand-in for Unity's UnityEngine.Shader: a named shader that is always supported; global properties are only kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

		public bool isSupported => true;

		public static Shader Find(string name) => new Shader { name = name };

		public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
		public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
		public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
		public static Vector4 GetGlobalVector(string name) => globals.TryGetValue(name, out object v) && v is Vector4 r ? r : Vector4.zero;
		public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out object v) && v is float r ? r : 0f;
		public static Color GetGlobalColor(string name) => globals.TryGetValue(name, out object v) && v is Color r ? r : Color.clear;
	}
}
