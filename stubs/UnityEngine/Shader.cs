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
	}
}
