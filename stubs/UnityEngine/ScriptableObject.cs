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
			so.Wake();
			return so;
		}

		// What a new instance gets, made in code or loaded: Awake, then OnEnable.
		internal void Wake()
		{
			Engine.Send(this, "Awake");
			Engine.Send(this, "OnEnable");
		}
	}
}
