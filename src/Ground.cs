/*
 * Holds this ground's cracks in a circular doubly linked list around a sentinel, sorted by maxPos
 * in ascending order. Inserting a crack keeps that order and renumbers crackIndex from the
 * inserted crack to the end. The queries walk from the front or the back to find cracks near a z
 * position. Update and FixedUpdate forward the frame and physics ticks to every crack, front to
 * back.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;

public class Ground : MonoBehaviour
{
	public int lastCollectedComboNumber;
	
	private int currentChunkIndex;

	private float spawnPos;

	public bool allowCoins;
	public int isForOpponent;
	[System.NonSerialized]
	public int comboIndex;

	private float moveAwaySpeed;

	public static Ground MainPlayerInstance {
		get {
			return Game.Instance.mainPlayerGround;
		}
	}

	public BiPed activeBiPed {
		get {
			Game game = Game.Instance;

			if (isForOpponent == 0)
				return BiPed.Instance;
			return null;
		}
	}

	/// <summary>
	/// The sentinel's next is the crack with the lowest maxPos and its prev is the crack with the
	/// highest; an empty list points back to itself.
	/// </summary>
	public Crack crackListSentinel = Crack.NewSentinel;

	/// <summary>
	/// Unlinks the crack first, so adding it again moves it. It then walks back from the tail and
	/// inserts after the last crack with a strictly smaller maxPos, so it lands before any crack
	/// with an equal maxPos.
	/// </summary>
	public void AddCrackToListInOrder(Crack crack) {
		crack.RemoveFromList();

		float newMaxPos = crack.maxPos;

		bool added = false;
		for (Crack toTest = crackListSentinel.prev; toTest != crackListSentinel; toTest = toTest.prev) {
			if (newMaxPos > toTest.maxPos) {
				crack.InsertAfterCrack(toTest);
				added = true;
				break;
			}
		}

		if (!added) {
			crack.InsertAfterCrack (crackListSentinel);
		}

		crack.ground = this;

		// The index follows prevCrack's index. For example, if prevCrack has index 7, this crack
		// gets 8 and the cracks after it get 9, 10 and so on, each being reset. With no prevCrack,
		// the distance for maxPos plus 1024 is used, floored at 0.
		int crackIndex = 0;
		if (crack.prevCrack != null) {
			crackIndex = crack.prevCrack.crackIndex + 1;
		} else {
			crackIndex = Game.Instance.GetDistanceForWorldPosition (crack.maxPos) + 1024;
		}

		crackIndex = Mathf.Max(crackIndex, 0);

		for (Crack iter = crack; iter != crackListSentinel; iter = iter.next) {
			iter.crackIndex = crackIndex;
			crackIndex++;
			iter.ResetCrack(false);
		}
	}

	// Use this for initialization
	void Start ()
	{
	}

	/// <summary>
	/// Searches from the far end, so it returns the overlapping crack with the highest maxPos and
	/// skips FILLED cracks.
	/// </summary>
	public Crack CrackOverlapping(float zPos, float width)
	{
		for (Crack curCrack = crackListSentinel.prev; curCrack != crackListSentinel; curCrack = curCrack.prev) {
			if (curCrack.IsOverlapping (zPos, width) && curCrack.crackType != Crack.CrackType.FILLED) {
				return curCrack;
			}
		}

		return null;
	}

	public Crack FurthestCrackBeforePosition(float zPos)
	{
		for (Crack curCrack = crackListSentinel.prev; curCrack != crackListSentinel; curCrack = curCrack.prev) {
			if (curCrack.maxPos <= zPos) {
				return curCrack;
			}
		}

		return null;
	}

	/// <summary>
	/// testSize starts as the distance from the chosen crack's maxPos to the far edge of the span.
	/// It then shrinks by each gap between successive maxPos values, and every crack passed must
	/// allow midground characters. For example, center 10 and size 4 give a span from 8 to 12. A
	/// crack at maxPos 6 gives testSize 6, and a next crack at 11 leaves 1 still to cover.
	/// </summary>
	public bool CanSpawnMidgroundElementAtPos(float centerPos, float size) {
		float minPos = centerPos - size * 0.5f;
		float maxPos = centerPos + size * 0.5f;

		Crack crack = ClosestCrackBeforePosition(minPos);
		if (crack == null) { 
			return false;
		}

		if (minPos > crack.maxPos + crack.length) { 
			crack = crack.nextCrack;
		}

		float testSize = size + (minPos - crack.maxPos);

		Crack lastCrack = crack;

		while (testSize > 0) {
			if (!lastCrack.allowMidgroundCharacters) {
				return false;
			}

			// This steps through nextCrack; with no crack ahead to cover testSize, placement is
			// refused.
			if (lastCrack.nextCrack == null) {
				return false;
			}

			testSize -= lastCrack.nextCrack.maxPos - lastCrack.maxPos;

			lastCrack = lastCrack.nextCrack;
		}

		return true;
	}

	/// <summary>
	/// Returns the signed shift that clears the overlapping crack, or 0 when there is none. The
	/// direction comes from the half of the crack that zPos is in. A limit can flip it, and the
	/// maxResult check wins over the minResult check.
	/// </summary>
	public float MovementNeededToAvoidAnyCracks(float zPos, float width, float minResult = float.MinValue, float maxResult = float.MaxValue)
	{
		Crack crackToAvoid = CrackOverlapping(zPos, width);
		if(crackToAvoid != null)
		{
			float center = Mathf.Lerp(crackToAvoid.minPos, crackToAvoid.maxPos, 0.5f);
			float backward = crackToAvoid.minPos - (zPos + width * crackToAvoid.OverlapLenience);
			float forward = crackToAvoid.maxPos - (zPos - width * crackToAvoid.OverlapLenience);

			bool shouldGoForward = zPos > center;

			if (forward > maxResult) {
				shouldGoForward = false;
			} else if (backward < minResult) {
				shouldGoForward = true;
			}

			if (shouldGoForward)
				{
					return forward;
				}
				else
				{
					return backward;
				}
		}
		return 0;	
	}

	/// <summary>
	/// Uses the same test as FurthestCrackBeforePosition, but it returns null when every crack is
	/// at or before zPos, rather than the last one.
	/// </summary>
	public Crack ClosestCrackBeforePosition(float zPos) {
		Crack found = null;

		for (Crack curCrack = crackListSentinel.next; curCrack != crackListSentinel; curCrack = curCrack.next) {
			if (curCrack.maxPos > zPos) {
				return found;
			}

			found = curCrack;
		}

		return null;
	}

	public Crack ClosestCrackAfterPosition(float zPos) {
		for (Crack curCrack = crackListSentinel.next; curCrack != crackListSentinel; curCrack = curCrack.next) {
			if (curCrack.maxPos > zPos) {
				return curCrack;
			}
		}

		return null;
	}

	float currentBipedPos
	{
		get
		{
			return transform.InverseTransformPoint(BiPed.InstancePos).z;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		for (Crack curCrack = crackListSentinel.next; curCrack != crackListSentinel; curCrack = curCrack.next) {
			curCrack.Update ();
		}	
	}

	void FixedUpdate()
	{
		for (Crack curCrack = crackListSentinel.next; curCrack != crackListSentinel; curCrack = curCrack.next) {
			curCrack.UpdateCollision();
		}	
	}

	public void ResetCracks()
	{
		for (Crack curCrack = crackListSentinel.next; curCrack != crackListSentinel; curCrack = curCrack.next) {
			curCrack.ResetCrack(false);
		}
	}

	/// <summary>
	/// Searches from the far end and returns null if no crack has the index.
	/// </summary>
	public Crack FindCrackWithIndex(int index) {
		for (Crack curCrack = crackListSentinel.prev; curCrack != crackListSentinel; curCrack = curCrack.prev) {
			if (curCrack.crackIndex == index) {
				return curCrack;
			}
		}

		return null;
	}
}
