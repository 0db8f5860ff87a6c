using UnityEngine;

// A gap in the pavement between minPos and maxPos (z along its Ground). Each Ground keeps its cracks
// in a circular doubly linked list headed by a sentinel; next/prev are the raw links, while
// nextCrack/prevCrack skip the sentinel and give null at either end. A FILLED crack is safe to
// step on. A coin over the crack is collected, and a speed-up crack speeds the game up, once the
// player's feet have gone past it in the current run.
public class Crack
{
	public enum CrackType
	{
		NORMAL,
		FILLED,
	}

	public Crack next;
	public Crack prev;
	public Ground ground;
	public int crackIndex;
	public float minPos;
	public float maxPos;
	public CrackType crackType;
	public bool hasCoin;
	public bool isCoinBag;
	// Whether the level laid a coin here: every run starts with it.
	public bool laidWithCoin;
	public bool isSpeedupCrack;
	public bool allowMidgroundCharacters = true;
	// Share of a foot's length (each side of its centre) that counts against the crack.
	public float OverlapLenience = 0.35f;

	private bool isSentinel;
	private bool hasSpedUp;

	public static Crack NewSentinel
	{
		get
		{
			var sentinel = new Crack();
			sentinel.isSentinel = true;
			sentinel.next = sentinel;
			sentinel.prev = sentinel;
			return sentinel;
		}
	}

	public float length
	{
		get { return maxPos - minPos; }
	}

	public Crack nextCrack
	{
		get { return next == null || next.isSentinel ? null : next; }
	}

	public Crack prevCrack
	{
		get { return prev == null || prev.isSentinel ? null : prev; }
	}

	public void InsertAfterCrack(Crack other)
	{
		prev = other;
		next = other.next;
		other.next.prev = this;
		other.next = this;
	}

	public void RemoveFromList()
	{
		if (next != null)
		{
			next.prev = prev;
			prev.next = next;
		}

		next = null;
		prev = null;
	}

	public bool IsOverlapping(float zPos, float width)
	{
		return zPos + width * OverlapLenience > minPos && zPos - width * OverlapLenience < maxPos;
	}

	// Readies the crack for a new run: its speed-up fires again and, unless keepCoin, its coin is
	// back as the level laid it.
	public void ResetCrack(bool keepCoin)
	{
		hasSpedUp = false;

		if (!keepCoin)
		{
			hasCoin = laidWithCoin;
			isCoinBag = false;
		}
	}

	// Cracks behind the spawn point were passed before the run began and never count.
	bool PlayerHasPassed()
	{
		var biped = ground != null ? ground.activeBiPed : null;
		if (biped == null || !biped.HasStartedStepping || biped.hasFallenOver)
		{
			return false;
		}

		var t = ground.transform;
		return maxPos > t.InverseTransformPoint(Game.Instance.characterSpawnOffset).z && t.InverseTransformPoint(biped.averageFootPos).z > maxPos;
	}

	public void Update()
	{
		if (hasCoin && PlayerHasPassed())
		{
			hasCoin = false;
			var position = ground.transform.TransformPoint(new Vector3(0, 0.5f, (minPos + maxPos) * 0.5f));
			Game.Instance.AddCollectedCoins(1, position, Quaternion.identity, Coin.Destination.CoinCounter_MainMenu, isCoinBag ? 10 : 1);
		}
	}

	// Runs with the physics step, as the feet's collisions do.
	public void UpdateCollision()
	{
		if (isSpeedupCrack && !hasSpedUp && PlayerHasPassed())
		{
			hasSpedUp = true;
			Game.Instance.DoSpeedup();
		}
	}
}
