/*
 * Serializable struct holding one float field and one int field.
 */
using System;

namespace Unity.Performance
{
    [Serializable]
    public struct ValueBin
    {
        public float v;
        public int f;
    }
}
