using UnityEngine;

public class LiveTuneScaleChildParticles : MonoBehaviour
{
    public bool m_thisInclusive;

    /// <summary>
    /// Runs once per instance when the effect starts, so the throttle is read at that moment only.
    /// </summary>
    private void Start()
    {
        if (m_thisInclusive)
        {
            ParticleSystem[] pss = GetComponents<ParticleSystem>();
            for (int i = 0; i < pss.Length; i++)
            {
                ParticleSystem ps = pss[i];
                ParticleSystem.EmissionModule emission = ps.emission;
                for (int j = 0; j < emission.burstCount; j++)
                {
                    ParticleSystem.Burst burst = emission.GetBurst(j);
                    // Burst is a struct, so the changed copy must be written back with SetBurst.
                    // Using maxCount turns a random count range into one constant, e.g. maxCount
                    // 20 at throttle 0.5 gives 10.
                    burst.count = new ParticleSystem.MinMaxCurve(burst.maxCount * SteppyLiveTune.particleThrottle);
                    emission.SetBurst(j, burst);
                }
                // Only constantMax is kept, so a curve or random-range rate becomes a constant.
                emission.rate = new ParticleSystem.MinMaxCurve(pss[i].emission.rate.constantMax * SteppyLiveTune.particleThrottle);
            }
        }
        // Passing true also collects systems on inactive children.
        ParticleSystem[] componentsInChildren = GetComponentsInChildren<ParticleSystem>(true);
        for (int k = 0; k < componentsInChildren.Length; k++)
        {
            ParticleSystem ps2 = componentsInChildren[k];
            // The search includes this object's own systems, which only the flag above covers.
            if (ps2.gameObject == gameObject)
            {
                continue;
            }
            ParticleSystem.EmissionModule emission2 = ps2.emission;
            for (int i = 0; i < emission2.burstCount; i++)
            {
                ParticleSystem.Burst burst2 = emission2.GetBurst(i);
                burst2.count = new ParticleSystem.MinMaxCurve(burst2.maxCount * SteppyLiveTune.particleThrottle);
                emission2.SetBurst(i, burst2);
            }
            emission2.rate = new ParticleSystem.MinMaxCurve(componentsInChildren[k].emission.rate.constantMax * SteppyLiveTune.particleThrottle);
        }
    }

    private void Update()
    {
    }
}
