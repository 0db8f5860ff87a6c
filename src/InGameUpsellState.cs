/// <summary>
/// Lists three in-game upsell states; None is value 0, so it is the default.
/// </summary>
public enum InGameUpsellState
{
    None,
    OnesiePack,
    Moneybags,
}
