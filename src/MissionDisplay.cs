using UnityEngine;

// Shows mission progress on screen. No mission here has a target to show, so it stays off.
public class MissionDisplay : MonoBehaviour
{
	public bool IsOnScreen
	{
		get { return false; }
	}
}
