// Stand-in for Unity's UnityEngine.ISerializationCallbackReceiver: Resources calls OnAfterDeserialize after filling an asset in.
namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();

		void OnAfterDeserialize();
	}
}
