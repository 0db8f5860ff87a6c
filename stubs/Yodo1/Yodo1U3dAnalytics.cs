// Stand-in for the Yodo1 SDK's Yodo1Unity.Yodo1U3dAnalytics: each call prints the event and its values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Yodo1Unity
{
	public static class Yodo1U3dAnalytics
	{
		public static void customEvent(string eventName, Dictionary<string, string> eventData)
		{
			Print("customEvent", eventName, eventData);
		}

		public static void customEventAppsflyer(string eventName, Dictionary<string, string> eventData)
		{
			Print("customEventAppsflyer", eventName, eventData);
		}

		public static void validateInAppPurchase_Apple(string productId, string price, string currency, string transactionId)
		{
			Console.WriteLine("[Yodo1Analytics] validateInAppPurchase_Apple " + string.Join(", ", productId, price, currency, transactionId));
		}

		public static void validateInAppPurchase_GooglePlay(string publicKey, string signature, string purchaseData, string price, string currency)
		{
			Console.WriteLine("[Yodo1Analytics] validateInAppPurchase_GooglePlay " + string.Join(", ", publicKey, signature, purchaseData, price, currency));
		}

		static void Print(string call, string eventName, Dictionary<string, string> eventData)
		{
			string values = eventData == null ? string.Empty : " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}";
			Console.WriteLine("[Yodo1Analytics] " + call + " " + eventName + values);
		}
	}
}
