using UnityEngine;
using Unity.LiveTune;

[System.Serializable]
class MySettings
{
	public float particlesRate = 0;

	public MySettings()
	{
		// some default values, in case we cannot connect to live tune
		particlesRate = 100;
	}
}

// The purpose of this sample is to show how you can test with LiveTune a variable in a ParticleSystem
public class LiveTuneSample : MonoBehaviour 
{
	public GameObject testParticleSystem;

	void Start () 
	{
		MySettings defaultSettings = new MySettings();

		LiveTune.Init("1", true, defaultSettings, GotSettings, LiveTune.Endpoint.Sandbox);
	}

   	void GotSettings(string settingsJson, bool isBaseline, string segmentName)
	{
		// The defaults passed to Init stay in effect, and the particle system is left untouched.
		if (isBaseline) 
		{
			// do nothing.. if you wish you can also do something in case we are running in the baseline
			// this is typically because an error occoured, for example in case the device is offline
			return;
		}

		Debug.LogFormat("got new settings: {0}", segmentName);

		MySettings convertedSettings = JsonUtility.FromJson<MySettings>(settingsJson);
		// testParticleSystem must carry a ParticleSystem, or pSys is null and the next line
		// throws.
		ParticleSystem pSys = testParticleSystem.GetComponent<ParticleSystem>();
		// note: "set: float rateOverTime" here is just for illustration. You can modify any variable.
		var emission = pSys.emission;
		emission.rateOverTime = convertedSettings.particlesRate;
	}
}
