/*
 * Checks single rules one at a time, each on a bare component or the GlobalReferences singleton:
 * the revive price for a score, how a countdown is formatted, which name list a seed picks from,
 * and that colours differing only in alpha get separate materials and textures.
 */
using System;
using UnityEngine;
using Xunit;

public class RuleTests
{
	[Theory]
	[InlineData(149, 40)]
	[InlineData(250, 100)]
	public void ReviveCostGrowsWithEveryFiftyPointsPastOneHundred(int score, int cost)
	{
		var mainButtons = new GameObject("MainButtons").AddComponent<MainButtons>();
		Assert.Equal(cost, mainButtons.GetReviveCoinCostForScore(score));
	}

	[Fact]
	public void FormattedTimeShowsHoursOnlyWhenThereAreAny()
	{
		var adManager = new GameObject("Ads").AddComponent<Yodo1AdManager>();
		Assert.Equal("05:09", adManager.FormattedTimeString(new TimeSpan(0, 5, 9)));
		// A whole day counts into the hours, so one day and two hours shows as 26 and there is no
		// day field.
		Assert.Equal("26:03:00", adManager.FormattedTimeString(new TimeSpan(1, 2, 3, 0)));
	}

	[Fact]
	public void NamesComeFromTheListTheLowBitPicks()
	{
		var globals = GlobalReferences.Instance;
		// Seed 4 has a clear low bit and picks the male list, while 5 has it set and picks the
		// female list. Both index entry 2, which is the seed with that bit dropped.
		Assert.Equal(globals.maleNamePrefixes[2], globals.GetFirstName(4));
		Assert.Equal(globals.femaleNamePrefixes[2], globals.GetFirstName(5));
		Assert.Equal(globals.nameSuffixes[1], globals.GetLastName(1));
	}

	[Fact]
	public void ColoursThatDifferOnlyInAlphaGetAMaterialAndATextureOfTheirOwn()
	{
		var globals = GlobalReferences.Instance;
		// A default vertex-coloured material is put in place before any colour is asked for.
		globals.defaultWorldMaterialVertexColoured = new Material((Shader)null);
		var opaque = new Color(0.2f, 0.4f, 0.6f, 1);
		var clear = new Color(0.2f, 0.4f, 0.6f, 0.5f);
		Assert.Equal(1, globals.GetMaterialForColor(opaque).color.a);
		Assert.Equal(0.5f, globals.GetMaterialForColor(clear).color.a);
		Assert.NotSame(globals.GetTextureForColor(opaque), globals.GetTextureForColor(clear));
	}
}
