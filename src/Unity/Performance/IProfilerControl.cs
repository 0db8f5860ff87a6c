/*
 * Reports profiler support and recording state, and starts recording to a file path or stops.
 */
namespace Unity.Performance
{
    public interface IProfilerControl
    {
        bool supported { get; }
        bool recording { get; }
        void StartRecording(string filePath);
        void StopRecording();
    }
}
