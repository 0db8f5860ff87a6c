using UnityEngine;

// Holds the other players' characters; they move with the scene when it is re-based.
public class OtherPlayers : MonoBehaviour
{
	public void Offset(Vector3 offset)
	{
		transform.position += offset;
	}
}
