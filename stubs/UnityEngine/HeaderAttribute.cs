// Stand-in for Unity's UnityEngine.HeaderAttribute: an inspector heading, kept only.
namespace UnityEngine
{
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute(string header)
		{
			this.header = header;
		}
	}
}
