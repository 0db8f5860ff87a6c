using System;

// A store product that is not a character (coin packs, onesie packs...), from GlobalReferences.
[Serializable]
public class ConsumableProperties
{
	public string productID;
}
