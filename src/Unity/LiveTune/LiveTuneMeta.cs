/*
 * Holds the LiveTune library version as one static string field.
 */
using UnityEngine;

namespace Unity.LiveTune
{
    public static class LiveTuneMeta
    {
        public static string version = "1.0.1";
    }
}
