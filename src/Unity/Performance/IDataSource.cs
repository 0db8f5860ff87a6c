/*
 * Read-only source of frame timing, frame count and allocated memory.
 */
namespace Unity.Performance
{
    public interface IDataSource
    {
        float unscaledDeltaTimeSeconds { get; }
        float realtimeSinceStartup { get; }
        int frameCount { get; }
        long memoryAllocated { get; }
    }
}
