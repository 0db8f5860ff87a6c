using UnityEngine;

// The character select turntable: it holds GlobalReferences.characters in order, turns between
// them, chooses an unlocked one for the player and buys a locked one's slices. It also places the
// player's character: Initialise and Reload (after each scene reset) put a fresh BiPed at the spawn
// point, leaving a fallen one lying.
public class CharacterTurnTable : MonoBehaviour
{
	public static CharacterTurnTable Instance;

	public Vector3 cameraPositionOffset = new Vector3(6, 2, 0);
	public Vector3 cameraLookatOffset = new Vector3(0, 1, 0);
	public bool enteredFromWorldSelect;
	public bool startOnFirstMostLockedCharacter;
	// The character in front: an index in GlobalReferences.characters.
	public int currentIndex;
	// Push on the turntable's spin, set by Game each frame from the menu movement.
	public Vector3 gravity;

	private float spinVelocity;
	private float spinAngle;
	private bool? childrenShown;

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

	public CharacterProperties currentCharacter
	{
		get { return CharacterProperties.GetCharacterProperties(currentIndex); }
	}

	// The game calls this on entering character select: the turntable starts on the chosen
	// character or, when asked (the limited offer), on the first most locked one sold by its slices.
	public void SortCharacterOrder()
	{
		currentIndex = Inventory.Instance.SelectedCharacter.Value;
		int mostLocked = 0;
		for (int i = 0; startOnFirstMostLockedCharacter && i < CharacterProperties.NumCharacters; i++)
		{
			var character = CharacterProperties.GetCharacterProperties(i);
			int mask = LockedMask(character);
			int locked = System.Numerics.BitOperations.PopCount((uint)mask);
			if (locked > mostLocked && character.GetPurchaseProductForLockedCombination(mask) != null)
			{
				mostLocked = locked;
				currentIndex = i;
			}
		}

		startOnFirstMostLockedCharacter = false;
	}

	// The Previous and Next buttons.
	public void Turn(int by)
	{
		currentIndex = Utils.Mod(currentIndex + by, CharacterProperties.NumCharacters);
	}

	// Chooses the character in front and, of its slices, the unlocked ones; a wholly locked one is
	// refused.
	public void Choose()
	{
		int locked = LockedMask(currentCharacter);
		if (locked == (1 << (int)CharacterSlice.Type.Count) - 1)
		{
			Debug.Log("Character select: " + currentCharacter.name + " is locked");
			return;
		}

		Inventory.Instance.SelectedCharacter.Value = currentIndex;
		for (int type = 0; type < (int)CharacterSlice.Type.Count; type++)
		{
			if ((locked & (1 << type)) == 0)
			{
				Inventory.GetSelectionValueForSliceType(type).Value = currentIndex;
			}
		}
	}

	// Buys the locked slices of the character in front.
	public void Buy()
	{
		Inventory.Instance.PurchaseProduct(currentCharacter.GetPurchaseProductForLockedCombination(LockedMask(currentCharacter)));
	}

	// The bits (1 << CharacterSlice.Type) of the character's slices that are locked: a slice is
	// unlocked when its unlockedValue is not 0, and all are when the character's premium item is owned.
	static int LockedMask(CharacterProperties character)
	{
		bool owned = Utils.IsNotNullOrEmpty(character.premiumProductName) && Inventory.Instance.GetItem(character.premiumProductName).Value != 0;
		int mask = 0;
		for (int type = 0; type < (int)CharacterSlice.Type.Count; type++)
		{
			if (!owned && character.GetPropertiesForSliceType((CharacterSlice.Type)type).unlockedValue.Value == 0)
			{
				mask |= 1 << type;
			}
		}

		return mask;
	}

	// Runs every frame: spins the turntable, and shows its UI while the menu is (partly) in.
	public void UpdateTurntable()
	{
		transform.SetChildrenActive(Game.Instance.characterSelectMenuAmount > 0, ref childrenShown);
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
