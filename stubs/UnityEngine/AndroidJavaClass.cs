// Stand-in for Unity's UnityEngine.AndroidJavaClass: a Java class reached through the bridge; its static fields are AndroidJavaObjects named after them.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(javaName + "." + fieldName) : default(T);
	}
}
