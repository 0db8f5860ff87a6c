using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

// The start program's commands (see the README), one a line, on the scene Scene.Build made: what
// the player, the screen and the KTPlay service do in a phone.
public static class Commands
{
	public static bool HasQuit { get; private set; }

	// Runs one command line and returns what it prints (null for nothing).
	public static string Run(string line)
	{
		var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
		{
			return null;
		}

		try
		{
			switch (parts[0])
			{
				case "frames":
					for (int i = parts.Length > 1 ? int.Parse(parts[1]) : 1; i > 0; i--)
					{
						Engine.Frame();
					}
					return null;
				case "hold":
				case "release":
					Input.SetMouseButton(0, parts[0] == "hold");
					return null;
				case "key":
					Input.PressKey(Enum.Parse<KeyCode>(parts[1], true));
					return null;
				case "tap":
					return Tap(parts[1]);
				case "press":
					return Press(parts[1], parts.Length > 2 ? parts[2] : null);
				case "ktplay-reward":
					KTPlay.DidDispatchRewards(new KTPlayReward { items = { new KTPlayRewardsItem { name = parts[1], typeId = parts[1], value = long.Parse(parts[2]) } } });
					return null;
				case "ktplay-link":
					KTPlay.DeepLink(parts[1]);
					return null;
				case "state":
					return State();
				case "quit":
					PlayerPrefs.Save();
					HasQuit = true;
					return null;
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			return null;
		}

		return "Unknown command: " + parts[0];
	}

	// Calls a public method of a scene component by reflection, as a button wired to it does;
	// the argument is converted to the parameter's type (int, bool, string).
	static string Press(string target, string arg)
	{
		int dot = target.LastIndexOf('.');
		string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
		var component = Find(typeName);
		if (component == null)
		{
			return "No " + typeName + " in the scene";
		}

		var m = ButtonCall.FindMethod(component, methodName, arg == null ? 0 : 1);
		if (m == null)
		{
			return "No method " + target;
		}

		var args = arg == null ? new object[0] : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
		var result = m.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
		return m.ReturnType == typeof(void) ? null : methodName + ": " + result;
	}

	// Taps the button of that name that the screen shows now, as the player does: the button's
	// own checks (interactable, shown) hold.
	static string Tap(string name)
	{
		foreach (var button in UnityEngine.Object.FindObjectsOfType<MeshButton>())
		{
			if (button.name == name)
			{
				button.OnPressed();
				return null;
			}
		}

		return "No button " + name + " on the screen";
	}

	// The live component of that class, else one under the scene root that is switched off.
	static Component Find(string typeName)
	{
		foreach (var c in UnityEngine.Object.FindObjectsOfType<Component>())
		{
			if (c.GetType().Name == typeName)
			{
				return c;
			}
		}

		foreach (var c in Game.Instance.rootTransform.GetComponentsInChildren<Component>(true))
		{
			if (c.GetType().Name == typeName)
			{
				return c;
			}
		}

		return null;
	}

	// What the screen shows.
	static string State()
	{
		var game = Game.Instance;
		var inventory = Inventory.Instance;
		var biped = BiPed.Instance;
		var buttons = new List<string>();
		foreach (var button in UnityEngine.Object.FindObjectsOfType<MeshButton>())
		{
			buttons.Add(button.name);
		}

		return "menu: " + game.menuState
			+ "\nlanguage: " + Translations.Instance.currentLanguage
			+ "\ncoins: " + inventory.Coins.Value
			+ "\nscore: " + Score.effectiveScore
			+ "\nbest score: " + inventory.BestScore.Value
			+ "\ngames played: " + inventory.Games.Value
			+ "\nplayer: " + (biped != null && !biped.hasFallenOver ? "alive" : "fallen")
			+ (biped != null ? ", wearing " + string.Join(", ", Array.ConvertAll(biped.wornCharacters, i => CharacterProperties.GetCharacterProperties(i).name)) + " (legs, body, head)" : "")
			+ (game.IsInCharacterSelect ? "\ncharacter in front: " + game.characterTurnTable.currentCharacter.name : "")
			+ "\nbuttons: " + string.Join(", ", buttons);
	}
}
