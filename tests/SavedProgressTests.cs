/*
 * Checks that Inventory values round-trip through PlayerPrefs: their defaults after a wipe, their
 * saved values, and the fact that a reload is needed to see outside writes. It also checks that a
 * SavedDate built without a name never writes a key when saved, though it still keeps its time.
 */
using System;
using UnityEngine;
using Xunit;

public class SavedProgressTests
{
	[Fact]
	public void ItemsAndDatesReadBackAfterTheInventoryReloads()
	{
		PlayerPrefs.DeleteAll();
		Inventory.Instance.Reload();
		var inventory = Inventory.Instance;

		Assert.Equal(0, inventory.Coins.Value);
		// With nothing stored, the next gift is worth 100 coins, and the unset gift time already
		// counts as past.
		Assert.Equal(100, inventory.CoinsToAwardNextGift.Value);
		Assert.False(inventory.TimeOfNextFreeGift.HasBeenSet);
		Assert.True(inventory.TimeOfNextFreeGift.TimeUntil < TimeSpan.Zero);

		inventory.Coins.Value = 123;
		// Setting TimeUntil stores now plus two hours as the date, and that date is kept so it can
		// be compared after the reload.
		inventory.TimeOfNextFreeGift.TimeUntil = TimeSpan.FromHours(2);
		DateTime giftTime = inventory.TimeOfNextFreeGift.Value;
		inventory.Save();

		Assert.Equal(123, PlayerPrefs.GetInt("Coins"));

		// What another writer leaves in PlayerPrefs is seen only once the inventory reloads.
		PlayerPrefs.SetInt("Coins", 7);
		Assert.Equal(123, inventory.Coins.Value);
		inventory.Reload();
		Assert.Equal(7, inventory.Coins.Value);
		// The gift date survives the save and reload unchanged, and it still lies in the future.
		Assert.Equal(giftTime, inventory.TimeOfNextFreeGift.Value);
		Assert.True(inventory.TimeOfNextFreeGift.HasBeenSet);
		Assert.False(inventory.TimeOfNextFreeGift.HasBeenPassed);
	}

	[Fact]
	public void ANamelessDateIsNeverSaved()
	{
		PlayerPrefs.DeleteAll();
		var date = new SavedDate();
		date.SetToNow();
		date.Save();

		// No key is written for a date that has no name, yet the date still reports itself as set
		// from SetToNow.
		Assert.False(PlayerPrefs.HasKey(""));
		Assert.True(date.HasBeenSet);
		Assert.True(date.TimeSince >= TimeSpan.Zero);
	}
}
