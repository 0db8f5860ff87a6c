// Stand-in for the KTPlay SDK's KTPlayReward: the items of a dispatched reward.
using System.Collections.Generic;

public class KTPlayReward
{
	public List<KTPlayRewardsItem> items = new List<KTPlayRewardsItem>();
}
