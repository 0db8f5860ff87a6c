// Stand-in for the KTPlay SDK's KTPlayRewardsItem: one dispatched reward (its type id and amount).
public class KTPlayRewardsItem
{
	public string name;
	public string typeId;
	public long value;
}
