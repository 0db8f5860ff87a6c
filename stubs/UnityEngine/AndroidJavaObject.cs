// Stand-in for Unity's UnityEngine.AndroidJavaObject: a Java object reached through the bridge. Calls are printed;
// a call returning bool answers true (e.g. moveTaskToBack), other calls return the default value.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string javaName;

		public AndroidJavaObject(string javaName) { this.javaName = javaName; }

		public T Call<T>(string methodName, params object[] args)
		{
			Console.WriteLine("AndroidJava: " + javaName + "." + methodName + "(" + string.Join(", ", args) + ")");
			return typeof(T) == typeof(bool) ? (T)(object)true : default(T);
		}

		public void Dispose() { }
	}
}
