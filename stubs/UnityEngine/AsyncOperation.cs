// Stand-in for Unity's UnityEngine.AsyncOperation: done from the frame after it was made.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		readonly int m_Frame = Time.frameCount;

		public bool isDone
		{
			get { return Time.frameCount > m_Frame; }
		}
	}
}
