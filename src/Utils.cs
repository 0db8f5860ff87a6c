using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Small helpers shared by the game: maths, collections, transforms and reflection. Several are
// extension methods (x.LinearInverse(), list.AddUnique(i), transform.SetLocalZPosition(z)).
public static class Utils
{
	// Modulo that never goes negative. Example: Mod(-1, 6) gives 5.
	public static int Mod(int value, int divisor)
	{
		int r = value % divisor;
		return r < 0 ? r + divisor : r;
	}

	public static int Repeat(int value, int length)
	{
		return Mod(value, length);
	}

	public static bool IsAbout(float a, float b, float tolerance)
	{
		return Mathf.Abs(a - b) <= tolerance;
	}

	// Moves towards 1 while on is true and back to 0 otherwise.
	public static float MoveUnilateralTowards(float current, bool on, float speed)
	{
		return MoveUnilateralTowards(current, on, speed, speed);
	}

	public static float MoveUnilateralTowards(float current, bool on, float speedIn, float speedOut)
	{
		return Mathf.MoveTowards(current, on ? 1f : 0f, on ? speedIn : speedOut);
	}

	// Mirrors an amount in [0, 1]: 0 gives 1, 0.25 gives 0.75.
	public static float LinearInverse(this float value)
	{
		return 1f - value;
	}

	public static float Abs(this float value)
	{
		return Mathf.Abs(value);
	}

	public static float Squared(float value)
	{
		return value * value;
	}

	public static int RoundToInt(float value)
	{
		return (int)Math.Round(value);
	}

	public static float InverseLerpUnclamped(float a, float b, float value)
	{
		return a != b ? (value - a) / (b - a) : 0f;
	}

	public static float MaxAbsElement(Vector3 v)
	{
		return Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z)));
	}

	public static Vector3 ClampMagnitude(Vector3 v, float maxLength)
	{
		return Vector3.ClampMagnitude(v, maxLength);
	}

	public static Quaternion Normalized(Quaternion q)
	{
		return Quaternion.Normalize(q);
	}

	// The rotation that turns from into to.
	public static Quaternion RotationBetween(Quaternion from, Quaternion to)
	{
		return to * Quaternion.Inverse(from);
	}

	public static bool RandomBool(float chance)
	{
		return UnityEngine.Random.value < chance;
	}

	public static T RandomElement<T>(T[] array)
	{
		return array[UnityEngine.Random.Range(0, array.Length)];
	}

	// A random factor around 1. Example: 0.75 gives 0.25 to 1.75.
	public static float RandomScalar(float spread)
	{
		return UnityEngine.Random.Range(1f - spread, 1f + spread);
	}

	public static void Swap<T>(ref T a, ref T b)
	{
		T t = a;
		a = b;
		b = t;
	}

	public static bool IsNullOrEmpty(string value)
	{
		return string.IsNullOrEmpty(value);
	}

	public static bool IsNotNullOrEmpty(string value)
	{
		return !string.IsNullOrEmpty(value);
	}

	public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
	{
		return collection == null || collection.Count == 0;
	}

	public static bool IsNotNullOrEmpty<T>(this ICollection<T> collection)
	{
		return !IsNullOrEmpty(collection);
	}

	public static void AddUnique<T>(this List<T> list, T item)
	{
		if (!list.Contains(item))
		{
			list.Add(item);
		}
	}

	// The element at index, clamped to the array; default for a null or empty array.
	public static T GetClampedElementOrDefault<T>(this T[] array, int index)
	{
		if (array == null || array.Length == 0)
		{
			return default(T);
		}

		return array[Mathf.Clamp(index, 0, array.Length - 1)];
	}

	public static T GetElementOrDefault<T>(this List<T> list, int index)
	{
		return list != null && index >= 0 && index < list.Count ? list[index] : default(T);
	}

	// Formats as mm:ss, with hh: in front when at least one whole hour remains: "01:05:09", "05:09".
	public static string FormattedTimeString(TimeSpan span)
	{
		int hours = (int)span.TotalHours;
		string result = span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
		return hours > 0 ? hours.ToString("00") + ":" + result : result;
	}

	public static float GetAnimationCurveLength(AnimationCurve curve)
	{
		return curve.length == 0 ? 0f : curve[curve.length - 1].time;
	}

	public static T GetOrCreateComponent<T>(this GameObject gameObject) where T : Component
	{
		T component = gameObject.GetComponent<T>();
		if (component == null)
		{
			component = gameObject.AddComponent<T>();
		}

		return component;
	}

	public static bool HasComponent<T>(this Transform transform) where T : Component
	{
		return transform.GetComponent<T>() != null;
	}

	public static Transform FindDirectChild(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			var child = parent.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
		}

		return null;
	}

	// A snapshot of the children, so the caller may move or reparent them while iterating.
	public static IEnumerable<Transform> EachChildTransform(this Transform parent)
	{
		var children = new Transform[parent.childCount];
		for (int i = 0; i < children.Length; i++)
		{
			children[i] = parent.GetChild(i);
		}

		return children;
	}

	// Shows or hides a menu's own UI, every child of its object, when active differs from shown: the
	// state the menu last set (null before its first call).
	public static void SetChildrenActive(this Transform parent, bool active, ref bool? shown)
	{
		if (shown == active)
		{
			return;
		}

		shown = active;
		for (int i = 0; i < parent.childCount; i++)
		{
			parent.GetChild(i).gameObject.SetActive(active);
		}
	}

	public static void SetLocalYPosition(this Transform transform, float y)
	{
		var p = transform.localPosition;
		p.y = y;
		transform.localPosition = p;
	}

	public static void SetLocalZPosition(this Transform transform, float z)
	{
		var p = transform.localPosition;
		p.z = z;
		transform.localPosition = p;
	}

	// A delegate of type T for the static method of that name on type (private ones too), or null.
	public static T GetStaticDelegateWithName<T>(Type type, string name) where T : class
	{
		var method = type.GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
		return method == null ? null : Delegate.CreateDelegate(typeof(T), method, false) as T;
	}

	public static bool IsVisible(MainButtons.ButtonState state)
	{
		return state != null && state.visibility > 0f;
	}

	// UI sounds: the stand-in has no audio, so nothing plays.
	public static void PlayUI(AudioClip clip, float volume)
	{
	}

	// Fires the events of the state's clip timed after fromTime and up to toTime on the target's scripts: the
	// clip is sampled at speed 0, so its Animation fires none itself.
	public static void TriggerAnimationEvents(float fromTime, float toTime, GameObject target, AnimationState state)
	{
		target.GetComponent<Animation>().SendEvents(state, fromTime, toTime);
	}
}
