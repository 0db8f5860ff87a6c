/*
 * At start, scales particle emission by SteppyLiveTune.particleThrottle. Each burst's count
 * becomes its max count times the factor, and the emission rate becomes its constant max times the
 * factor. Child systems, inactive ones included, are always scaled, while this object's own
 * systems are scaled only when m_thisInclusive is set.
 */
using UnityEngine;

public class LiveTuneScaleChildParticles : MonoBehaviour
{
    /// <summary>
    /// When true, ParticleSystems on this GameObject itself are scaled as well.
    /// </summary>
    public bool m_thisInclusive;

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
                    // Burst is a copy, so it is written back below. With a max of 10 and a
                    // throttle of 0.5 the count becomes a constant 5, dropping any min/max range.
                    burst.count = new ParticleSystem.MinMaxCurve(burst.maxCount * SteppyLiveTune.particleThrottle);
                    emission.SetBurst(j, burst);
                }
                // Only constantMax is read, so a curve or random rate becomes a constant.
                emission.rate = new ParticleSystem.MinMaxCurve(pss[i].emission.rate.constantMax * SteppyLiveTune.particleThrottle);
            }
        }
        // The true argument includes inactive children.
        ParticleSystem[] childSystems = GetComponentsInChildren<ParticleSystem>(true);
        for (int k = 0; k < childSystems.Length; k++)
        {
            ParticleSystem ps = childSystems[k];
            // The search includes this object's own systems, which only the flag above covers.
            if (ps.gameObject == gameObject)
            {
                continue;
            }
            ParticleSystem.EmissionModule emission = ps.emission;
            for (int i = 0; i < emission.burstCount; i++)
            {
                ParticleSystem.Burst burst = emission.GetBurst(i);
                burst.count = new ParticleSystem.MinMaxCurve(burst.maxCount * SteppyLiveTune.particleThrottle);
                emission.SetBurst(i, burst);
            }
            emission.rate = new ParticleSystem.MinMaxCurve(childSystems[k].emission.rate.constantMax * SteppyLiveTune.particleThrottle);
        }
    }

    private void Update()
    {
    }
}
