// Stand-in for the Yodo1 SDK's Yodo1U3dUtils: online parameters from the JSON file that YODO1_PARAMS names, a fixed device id, printed alerts.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

public static class Yodo1U3dUtils
{
	// A string value as it is; any other JSON value as its JSON text.
	public static string StringParams(string key, string defaultValue)
	{
		string path = Environment.GetEnvironmentVariable("YODO1_PARAMS");
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
		{
			return defaultValue;
		}
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
		{
			JsonElement value;
			if (doc.RootElement.ValueKind != JsonValueKind.Object || !doc.RootElement.TryGetProperty(key, out value) || value.ValueKind == JsonValueKind.Null)
			{
				return defaultValue;
			}
			return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
		}
	}

	// Stable for this machine: derived from its name.
	public static string getDeviceId()
	{
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).Substring(0, 16);
	}

	public static void ShowAlert(string title, string message, string positiveButton, string negativeButton, string neutralButton, string gameObjectName, string callbackMethod)
	{
		Console.WriteLine("[Yodo1Alert] " + title + ": " + message + " [" + positiveButton + "]");
	}
}
