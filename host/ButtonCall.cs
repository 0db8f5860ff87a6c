using System;
using System.Reflection;
using UnityEngine;

// What a button's onClick entry in the scene file did: pressing the MeshButton beside it calls a
// public method of a component with fixed arguments. Instantiate points target at the copy's own
// component, as Unity does for a prefab's buttons.
public class ButtonCall : MonoBehaviour
{
	public Component target;
	public string method;
	public object[] args = new object[0];

	void Awake()
	{
		GetComponent<MeshButton>().onClick.AddListener(Call);
	}

	public void Call()
	{
		foreach (var m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
		{
			if (m.Name == method && m.GetParameters().Length == args.Length)
			{
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				return;
			}
		}

		throw new MissingMethodException(target.GetType().Name, method);
	}
}
