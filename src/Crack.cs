using UnityEngine;

// A gap in the pavement between minPos and maxPos (z along its Ground). Each Ground keeps its cracks
// in a circular doubly linked list headed by a sentinel; next/prev are the raw links, while
// nextCrack/prevCrack skip the sentinel and give null at either end.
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
	public bool isSpeedupCrack;
	public bool allowMidgroundCharacters = true;
	// Share of a foot's width (each side of its centre) that must clear the crack.
	public float OverlapLenience = 0.35f;

	private bool isSentinel;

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

	// A reset reopens a filled crack unless keepFilled; its coin is kept until collected.
	public void ResetCrack(bool keepFilled)
	{
		if (!keepFilled)
		{
			crackType = CrackType.NORMAL;
		}
	}

	// The coin hanging over the crack is collected once the player's feet have passed it.
	public void Update()
	{
		var biped = BiPed.Instance;
		if (!hasCoin || ground == null || biped == null || biped.hasFallenOver)
		{
			return;
		}

		if (ground.transform.InverseTransformPoint(biped.averageFootPos).z > maxPos)
		{
			hasCoin = false;
			var position = ground.transform.TransformPoint(new Vector3(0, 1, (minPos + maxPos) * 0.5f));
			Game.Instance.AddCollectedCoin(position, Quaternion.identity, Coin.Destination.CoinCounter_MainMenu, isCoinBag ? 10 : 1);
			isCoinBag = false;
		}
	}

	// The feet are tested against the cracks by BiPed when they are planted; there is no collider.
	public void UpdateCollision()
	{
	}
}
