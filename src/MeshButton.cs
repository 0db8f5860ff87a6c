using UnityEngine;
using UnityEngine.Events;

// A button in the world: pressing it runs onClick while it is interactable and active. It can
// also answer a key.
public class MeshButton : MonoBehaviour
{
	public UnityEvent onClick = new UnityEvent();
	public bool interactable = true;
	public KeyCode respondToKey = KeyCode.None;
	public Mesh icon;
	public bool flashInvertColours;

	void Update()
	{
		if (respondToKey != KeyCode.None && Input.GetKeyDown(respondToKey))
		{
			OnPressed();
		}
	}

	public void OnPressed()
	{
		if (interactable && gameObject.activeInHierarchy)
		{
			onClick.Invoke();
		}
	}
}
