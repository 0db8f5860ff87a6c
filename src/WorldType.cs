/*
 * Enumerates world kinds; City through RaceTrack take values 0–5.
 */
using UnityEngine;

public enum WorldType
{
    City,
    Lava,
    Halloween,
    Holiday,
    CheckpointChallenge,
    RaceTrack,
    /// <summary>
    /// These two get explicit values, not following on.
    /// </summary>
    RandomWorld = 9998,
    AllWorlds = 9999
}
