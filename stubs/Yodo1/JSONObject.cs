// Stand-in for the Yodo1 SDK's Yodo1JSON.JSONObject: JSON text into Dictionary<string, object>, List<object>, long, double, bool, string or null.
namespace Yodo1JSON
{
	public static class JSONObject
	{
		public static object Deserialize(string json)
		{
			return SRF.Json.Deserialize(json);
		}
	}
}
