// Stand-in for Unity's UnityEngine.ScriptableObject: data assets; CreateInstance sends Awake and OnEnable.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.Send(so, "Awake");
			Engine.Send(so, "OnEnable");
			return so;
		}
	}
}
