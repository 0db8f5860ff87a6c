// The fixed texts the code shows, by translation key (see Resources/Translations.json).
public static class Strings
{
	/// <summary>
	/// Being static readonly, each reference is built once, before a field is first read, and every
	/// caller shares that one instance. Every key string is spelled exactly as its field name, and
	/// every entry passes the same true as second argument.
	/// </summary>
	public static readonly TranslationReference CoinsEarnedFromAd = new TranslationReference("CoinsEarnedFromAd", true);
	public static readonly TranslationReference ComboPointsFormat = new TranslationReference("ComboPointsFormat", true);
	public static readonly TranslationReference NewBest = new TranslationReference("NewBest", true);
	/// <summary>
	/// Next_Gift keeps its underscore in both the field name and the key, as Present_Time does
	/// below; the other entries have none.
	/// </summary>
	public static readonly TranslationReference Next_Gift = new TranslationReference("Next_Gift", true);
	public static readonly TranslationReference Ok = new TranslationReference("Ok", true);
	public static readonly TranslationReference Present_Time = new TranslationReference("Present_Time", true);
	public static readonly TranslationReference RaceModeFinish = new TranslationReference("RaceModeFinish", true);
	public static readonly TranslationReference RestorePurchases = new TranslationReference("RestorePurchases", true);
	public static readonly TranslationReference RestorePurchasesComplete = new TranslationReference("RestorePurchasesComplete", true);
	public static readonly TranslationReference RestorePurchasesFailed = new TranslationReference("RestorePurchasesFailed", true);
	public static readonly TranslationReference SpecialDeliveryReadyIn = new TranslationReference("SpecialDeliveryReadyIn", true);
}
