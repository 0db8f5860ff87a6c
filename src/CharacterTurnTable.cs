using System.Collections.Generic;
using UnityEngine;

// The character select turntable. It also places the player's character: Initialise and Reload
// (after each scene reset) put a fresh BiPed at the spawn point, leaving a fallen one lying.
public class CharacterTurnTable : MonoBehaviour
{
	public static CharacterTurnTable Instance;

	public Vector3 cameraPositionOffset = new Vector3(6, 2, 0);
	public Vector3 cameraLookatOffset = new Vector3(0, 1, 0);
	public bool enteredFromWorldSelect;
	public bool startOnFirstMostLockedCharacter;
	// Push on the turntable's spin, set by Game each frame from the menu movement.
	public Vector3 gravity;
	public List<int> characterOrder = new List<int>();
	public int selectedCharacter;

	private float spinVelocity;
	private float spinAngle;

	public Vector3 desiredCameraPosition
	{
		get { return transform.position + cameraPositionOffset; }
	}

	public Vector3 desiredCameraLookat
	{
		get { return transform.position + cameraLookatOffset; }
	}

	void Awake()
	{
		Instance = this;
	}

	public void Initialise()
	{
		SortCharacterOrder();
		PlacePlayer();
	}

	public void Reload()
	{
		PlacePlayer();
	}

	// Orders the characters by rarity, then by index; the selection starts on the current
	// character, or on the one with the most locked slices when asked.
	public void SortCharacterOrder()
	{
		var characters = GlobalReferences.Instance.characters;
		characterOrder.Clear();
		for (int i = 0; i < characters.Length; i++)
		{
			if (characters[i] != null)
			{
				characterOrder.Add(i);
			}
		}

		characterOrder.Sort((a, b) => characters[a].rarity != characters[b].rarity ? characters[a].rarity.CompareTo(characters[b].rarity) : a.CompareTo(b));
		selectedCharacter = Inventory.Instance.SelectedCharacter.Value;

		if (startOnFirstMostLockedCharacter)
		{
			int mostLocked = 0;
			foreach (var i in characterOrder)
			{
				int lockedCount = 0;
				for (int t = 0; t < (int)CharacterSlice.Type.Count; t++)
				{
					if (characters[i].GetPropertiesForSliceType((CharacterSlice.Type)t).unlockedValue.Value == 0)
					{
						lockedCount++;
					}
				}

				if (lockedCount > mostLocked)
				{
					mostLocked = lockedCount;
					selectedCharacter = i;
				}
			}

			startOnFirstMostLockedCharacter = false;
		}
	}

	// Runs every frame: spins the turntable, and shows its UI while the menu is (partly) in.
	public void UpdateTurntable()
	{
		transform.SetChildrenActive(Game.Instance.characterSelectMenuAmount > 0);
		float dt = Time.unscaledDeltaTime;
		spinVelocity = (spinVelocity + gravity.x * dt) * Mathf.Pow(0.9f, dt * 60);
		spinAngle += spinVelocity * dt;
		transform.localRotation = Quaternion.Euler(0, spinAngle, 0);
	}

	void PlacePlayer()
	{
		BiPed.Spawn();
	}
}
