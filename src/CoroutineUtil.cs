using UnityEngine;

// A hidden object whose behaviour runs coroutines for code that has no MonoBehaviour of its own.
public static class CoroutineUtil
{
	private class Runner : MonoBehaviour
	{
	}

	private static Runner s_instance;

	public static void InitInstance()
	{
		if (s_instance == null)
		{
			var go = new GameObject("CoroutineUtil");
			go.hideFlags = HideFlags.HideAndDontSave;
			s_instance = go.AddComponent<Runner>();
		}
	}
}
