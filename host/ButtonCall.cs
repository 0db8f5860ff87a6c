using System;
using System.Reflection;
using UnityEngine;

// What a button's onClick entry in the scene file did: pressing the MeshButton beside it calls a
// public method of a component (or of an asset, such as Translations) with fixed arguments. Instantiate points target at the copy's own
// component, as Unity does for a prefab's buttons.
public class ButtonCall : MonoBehaviour
{
	public UnityEngine.Object target;
	public string method;
	public object[] args = new object[0];

	void Awake()
	{
		GetComponent<MeshButton>().onClick.AddListener(Call);
	}

	public void Call()
	{
		var m = FindMethod(target, method, args.Length);
		if (m == null)
		{
			throw new MissingMethodException(target.GetType().Name, method);
		}

		m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
	}

	// The first public method of the object with that name and that many parameters, else null.
	public static MethodInfo FindMethod(UnityEngine.Object component, string name, int parameterCount)
	{
		foreach (var m in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
		{
			if (m.Name == name && m.GetParameters().Length == parameterCount)
			{
				return m;
			}
		}

		return null;
	}
}
