using System;
using System.Collections.Generic;
using UnityEngine;

// Calls back its owner when the screen size changes. Game calls the static Update once a frame.
public class ScreenChangeReciever
{
	static readonly List<ScreenChangeReciever> s_recievers = new List<ScreenChangeReciever>();
	static int s_width = -1;
	static int s_height = -1;

	Action onScreenChange;

	public void Register(Action callback)
	{
		onScreenChange = callback;
		if (!s_recievers.Contains(this))
		{
			s_recievers.Add(this);
		}
	}

	public void UnRegister()
	{
		s_recievers.Remove(this);
		onScreenChange = null;
	}

	// True, after calling every registered callback, when the screen size differs from the last call.
	public static bool Update()
	{
		if (Screen.width == s_width && Screen.height == s_height)
		{
			return false;
		}

		s_width = Screen.width;
		s_height = Screen.height;

		foreach (var reciever in s_recievers.ToArray())
		{
			reciever.onScreenChange?.Invoke();
		}

		return true;
	}
}
