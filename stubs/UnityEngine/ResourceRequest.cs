// Stand-in for Unity's UnityEngine.ResourceRequest: what Resources.LoadAsync returns.
namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset
		{
			get { return m_Asset; }
		}
	}
}
