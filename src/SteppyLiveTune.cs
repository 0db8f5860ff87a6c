/*
 * Applies remotely tuned graphics, audio and physics settings from Unity LiveTune, and manages
 * named LiveTune snapshot recordings. Initalise registers a baseline with LiveTune and
 * OnSettingsReceived as the handler, builds three local profiles and records the starting screen
 * size. Each received JSON payload is parsed into a LiveTuneSettings and pushed by SetFromSettings
 * into QualitySettings, Physics, scene objects and public static throttles. Subscribed callbacks
 * are then told. Snapshots are started and stopped by name, and UpdateRecording has to be called
 * each frame for a snapshot to end after sixty seconds.
 */
using UnityEngine;
using SteppyUtils;

public static class SteppyLiveTune
{
    /// <summary>
    /// Multicast delegate with no arguments, so listeners read the updated static fields themselves
    /// after each payload is applied.
    /// </summary>
    public delegate void OnSettingRecievedDelegate();
    public static OnSettingRecievedDelegate OnRecievedcallbacks;
    /// <summary>
    /// Seconds of accumulated frame time after which UpdateRecording ends a snapshot.
    /// </summary>
    private const float snapshotMaxRunTime = 60.0f;

    /// <summary>
    /// Name passed to the last StartRecording; empty when no snapshot is being tracked.
    /// </summary>
    static string currentRunningSnapshot = string.Empty;
    static float snapshotCurrentRunTime = 0.0f;

    /// <summary>
    /// Local presets indexed 0 low, 1 medium, 2 high; entries stay null until Initalise calls
    /// SetupCustomProfiles.
    /// </summary>
    static LiveTuneSettings[] CustomProfiles = new LiveTuneSettings[3];

    /// <summary>
    /// Static throttles default to 1 and change only when a payload or profile is applied.
    /// </summary>
    public static float environmentParticleThrottle = 1.0f;
    public static float particleThrottle = 1.0f;
    public static float soundVarienceThrottle = 1.0f;
    public static string lodRange = "None";
    public static bool Dithered_Cuttout { get; private set; }
    public static Vector2 OriginalResolution { get; private set; }

    /// <summary>
    /// Must run before settings or profiles are used: it registers OnSettingsReceived with
    /// LiveTune, fills the profiles and captures the screen size at that moment.
    /// </summary>
    public static void Initalise()
    {
        Debug.Log("Initalising LiveTune");
        
        LiveTuneSettings baseline = new LiveTuneSettings();

        Unity.LiveTune.LiveTune.Init("YOUR_LIVETUNE_APP_ID", true, baseline, OnSettingsReceived, Unity.LiveTune.LiveTune.Endpoint.Production);
        Unity.LiveTune.LiveTune.ChangeTargetFrameRate(60);

        SetupCustomProfiles();

        OriginalResolution = new Vector2(Screen.width, Screen.height);
    }

    static Unity.LiveTune.LiveTune.Callback rw;


    /// <summary>
    /// Each key is copied only when present, so missing keys keep the defaults of a new
    /// LiveTuneSettings. A present key whose text fails to parse sets the field to 0 or false,
    /// because TryParse writes the default on failure; for example "Resolution_Scale":"abc" yields
    /// a scale of 0.
    /// </summary>
    private static void OnSettingsReceived(string jsonData, bool isBaseline, string segmentName)
    {
        UnityEngine.Debug.Log("Settings Received");
        UnityEngine.Debug.Log(jsonData);

        LiveTuneSettings setting = new LiveTuneSettings();


        // If parsing yields null, no key is copied and the defaults are applied as they are.
        SteppyUtils.JSONNode rootNode = SteppyUtils.JSON.Parse(jsonData);
        if (rootNode != null)
        {
            if (rootNode["Shadow_Quality"] != null)
            {
                setting.Shadow_Quality = rootNode["Shadow_Quality"].Value;
            }
            if (rootNode["Resolution_Scale"] != null)
            {
                float.TryParse(rootNode["Resolution_Scale"].Value, out setting.Resolution_Scale);
            }
            if (rootNode["Particle_Throttle"] != null)
            {
                float.TryParse(rootNode["Particle_Throttle"].Value, out setting.Particle_Throttle);
            }
            if (rootNode["Particle_Throttle_Environment"] != null)
            {
                float.TryParse(rootNode["Particle_Throttle_Environment"].Value, out setting.Particle_Throttle_Environment);
            }
            if (rootNode["LOD_Range"] != null)
            {
                setting.LOD_Range = rootNode["LOD_Range"].Value;
            }
            if (rootNode["Level_Prop_Throttle"] != null)
            {
                float.TryParse(rootNode["Level_Prop_Throttle"].Value, out setting.Level_Prop_Throttle);
            }
            if (rootNode["Foreground_Cars"] != null)
            {
                bool.TryParse(rootNode["Foreground_Cars"].Value, out setting.Foreground_Cars);
            }
            if (rootNode["Sound_Variance_Throttle"] != null)
            {
                float.TryParse(rootNode["Sound_Variance_Throttle"].Value, out setting.Sound_Variance_Throttle);
            }
            if (rootNode["Gif_Recording"] != null)
            {
                bool.TryParse(rootNode["Gif_Recording"].Value, out setting.Gif_Recording);
            }
            if (rootNode["Physics_Solver_Iterations"] != null)
            {
                int.TryParse(rootNode["Physics_Solver_Iterations"].Value, out setting.Physics_Solver_Iterations);
            }
            if (rootNode["Dithered_Cuttout"] != null)
            {
                bool.TryParse(rootNode["Dithered_Cuttout"].Value, out setting.Dithered_Cuttout);
            }
        }


        UnityEngine.Debug.Log("json setting Shadow_Quality:" + setting.Shadow_Quality);
        UnityEngine.Debug.Log("json setting Resolution_Scale:" + setting.Resolution_Scale);
        UnityEngine.Debug.Log("json setting Particle_Throttle:" + setting.Particle_Throttle);
        UnityEngine.Debug.Log("json setting Particle_Throttle_Environment:" + setting.Particle_Throttle_Environment);
        UnityEngine.Debug.Log("json setting LOD_Range:" + setting.LOD_Range);
        UnityEngine.Debug.Log("json setting Level_Prop_Throttle:" + setting.Level_Prop_Throttle);
        UnityEngine.Debug.Log("json setting Foreground_Cars:" + setting.Foreground_Cars);
        UnityEngine.Debug.Log("json setting Sound_Variance_Throttle:" + setting.Sound_Variance_Throttle);
        UnityEngine.Debug.Log("json setting Gif_Recording:" + setting.Gif_Recording);
        UnityEngine.Debug.Log("json setting Physics_Solver_Iterations:" + setting.Physics_Solver_Iterations);
        UnityEngine.Debug.Log("json setting Dithered_Cuttout:" + setting.Dithered_Cuttout);


        // Settings are applied before callbacks run so subscribers see the new values.
        SetFromSettings(setting);

        if (OnRecievedcallbacks != null)
        {
            OnRecievedcallbacks();
        }

        // The name of a snapshot that LiveTune is still recording is kept.
        if (!Unity.LiveTune.LiveTune.IsSnapshotRunning())
        {
            currentRunningSnapshot = string.Empty;
        }
    }

    /// <summary>
    /// Pushes one settings object into engine and game state. It dereferences Game.Instance and
    /// MainButtons.Instance, so both must be set up before a payload arrives or a profile is
    /// chosen.
    /// </summary>
    static void SetFromSettings(LiveTuneSettings settings)
    {
        // An unrecognised shadow string disables shadows rather than keeping the current setting.
        QualitySettings.shadows = ShadowQualityFromString(settings.Shadow_Quality);
        QualitySettings.resolutionScalingFixedDPIFactor = settings.Resolution_Scale;
        environmentParticleThrottle = settings.Particle_Throttle_Environment;
        particleThrottle = settings.Particle_Throttle;
        lodRange = settings.LOD_Range;
        Game.Instance.FrontCarSpawner.gameObject.SetActive(settings.Foreground_Cars);
        soundVarienceThrottle = settings.Sound_Variance_Throttle;
        MainButtons.Instance.gameplayRecorder.CanRecord = settings.Gif_Recording;
        Physics.defaultSolverIterations = settings.Physics_Solver_Iterations;
        Dithered_Cuttout = settings.Dithered_Cuttout;
    }

    /// <summary>
    /// Case-sensitive exact match: "High" gives All, "Low" gives HardOnly, and anything else,
    /// including "None", "high" or null, gives Disable.
    /// </summary>
    public static ShadowQuality ShadowQualityFromString(string name)
    {
        if (name == "High")
        {
            return ShadowQuality.All;
        }
        if (name == "Low")
        {
            return ShadowQuality.HardOnly;
        }

        return ShadowQuality.Disable;   
    }
    /// <summary>
    /// 2 is All, 1 is HardOnly, and every other value, such as 5 or -1, is Disable.
    /// </summary>
    public static ShadowQuality ShadowQualityFromInt(int val)
    {
        if (val == 2)
        {
            return ShadowQuality.All;
        }
        if (val == 1)
        {
            return ShadowQuality.HardOnly;
        }

        return ShadowQuality.Disable;
    }
    /// <summary>
    /// Reverses ShadowQualityFromInt, so ShadowQualityFromInt(IntFromShadowQuality(q)) returns q
    /// for Disable, HardOnly and All.
    /// </summary>
    public static int IntFromShadowQuality(ShadowQuality shadowQuality)
    {
        if (shadowQuality == ShadowQuality.All)
        {
            return 2;
        }
        if (shadowQuality == ShadowQuality.HardOnly)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Adding the same delegate twice makes it run twice per payload; removing it once then leaves
    /// one copy.
    /// </summary>
    public static void RegisterCallbackForOnRecieve(OnSettingRecievedDelegate callback)
    {
        OnRecievedcallbacks += callback;
    }

    public static void DeregisterCallbackForOnRecieve(OnSettingRecievedDelegate callback)
    {
        OnRecievedcallbacks -= callback;
    }

    /// <summary>
    /// Ends any snapshot LiveTune reports as running before starting the new one, and resets the
    /// timer so the sixty-second limit counts from this call.
    /// </summary>
    public static void StartRecording( string name)
    {
        Debug.Log("SteppyLiveTune: starting recording: " + name);
        if (Unity.LiveTune.LiveTune.IsSnapshotRunning())
        {
            Unity.LiveTune.LiveTune.EndSnapshot();
            currentRunningSnapshot = string.Empty;
        }

        snapshotCurrentRunTime = 0.0f;
        currentRunningSnapshot = name;
        Unity.LiveTune.LiveTune.StartSnapshot(name);
    }

    /// <summary>
    /// Ends the snapshot and clears the stored name and elapsed time; UpdateRecording also calls
    /// this when the limit is reached.
    /// </summary>
    public static void StopRecording()
    {
        Debug.Log("SteppyLiveTune: stoping recording: " + currentRunningSnapshot);
        Unity.LiveTune.LiveTune.EndSnapshot();
        currentRunningSnapshot = string.Empty;
        snapshotCurrentRunTime = 0.0f;
    }

    /// <summary>
    /// Call once per frame with the frame delta. Time accumulates only while LiveTune reports a
    /// snapshot running; at a steady delta of 1/60 s the limit is reached after about 3600 frames.
    /// </summary>
    public static void UpdateRecording(float deltaTime)
    {
        if (Unity.LiveTune.LiveTune.IsSnapshotRunning()) //we might be out of sync with what LT is doing, so lets just double check
        {
            snapshotCurrentRunTime += deltaTime;
            if (snapshotCurrentRunTime >= snapshotMaxRunTime)
            {
                StopRecording();
            }
        }
        
    }

    /// <summary>
    /// Returns empty when no snapshot is tracked.
    /// </summary>
    public static string GetCurrentRunningSnapshot()
    {
        return currentRunningSnapshot;
    }

    /// <summary>
    /// Builds three fixed presets that step each setting up from low to high, for example
    /// resolution scale 0.5, 0.75, 1 and solver iterations 20, 25, 30.
    /// </summary>
    static void SetupCustomProfiles()
    {
        LiveTuneSettings lowSettings = new LiveTuneSettings();
        lowSettings.Shadow_Quality = "None";
        lowSettings.Resolution_Scale = 0.5f;
        lowSettings.Particle_Throttle = 0.6f;
        lowSettings.Particle_Throttle_Environment = 0;
        lowSettings.LOD_Range = "All";
        lowSettings.Level_Prop_Throttle = 0.0f;
        lowSettings.Foreground_Cars = false;
        lowSettings.Sound_Variance_Throttle = 0.6f;
        lowSettings.Gif_Recording = false;
        lowSettings.Physics_Solver_Iterations = 20;
        lowSettings.Dithered_Cuttout = false;
        CustomProfiles[0] = lowSettings;


        LiveTuneSettings mediumSettings = new LiveTuneSettings();
        mediumSettings.Shadow_Quality = "Low";
        mediumSettings.Resolution_Scale = 0.75f;
        mediumSettings.Particle_Throttle = 0.8f;
        mediumSettings.Particle_Throttle_Environment = 0.5f;
        mediumSettings.LOD_Range = "Mid";
        mediumSettings.Level_Prop_Throttle = 0.5f;
        mediumSettings.Foreground_Cars = true;
        mediumSettings.Sound_Variance_Throttle = 0.8f;
        mediumSettings.Gif_Recording = true;
        mediumSettings.Physics_Solver_Iterations = 25;
        mediumSettings.Dithered_Cuttout = true;
        CustomProfiles[1] = mediumSettings;


        LiveTuneSettings highSettings = new LiveTuneSettings();
        highSettings.Shadow_Quality = "High";
        highSettings.Resolution_Scale = 1;
        highSettings.Particle_Throttle = 1.0f;
        highSettings.Particle_Throttle_Environment = 1;
        highSettings.LOD_Range = "Far";
        highSettings.Level_Prop_Throttle = 1;
        highSettings.Foreground_Cars = true;
        highSettings.Sound_Variance_Throttle = 1;
        highSettings.Gif_Recording = true;
        highSettings.Physics_Solver_Iterations = 30;
        highSettings.Dithered_Cuttout = true;
        CustomProfiles[2] = highSettings;

    }

    /// <summary>
    /// Applies a preset directly, without going through LiveTune or notifying callbacks.
    /// Out-of-range values such as -1 or 3 are ignored.
    /// </summary>
    public static void SetCustomProfileByInt(int profile)
    {
        if (profile < 0 || profile >= CustomProfiles.Length)
        {
            return;
        }

        SetFromSettings(CustomProfiles[profile]);
    }
}
