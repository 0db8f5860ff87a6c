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

	// The game calls this on entering character select; the stand-in turntable shows no characters to
	// order or select, so it only spends the request to start on the most locked one.
	public void SortCharacterOrder()
	{
		startOnFirstMostLockedCharacter = false;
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
