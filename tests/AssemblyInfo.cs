using Xunit;

// The game keeps its state in statics (Inventory, PlayerPrefs, the scene), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
