using UnityEngine;

// The points text that pops up where a score was made: it rises for a moment, then hides itself.
public class ScorePopup : MonoBehaviour
{
	public float lifetime = 1f;
	public float riseSpeed = 1f;

	float startedAtTime;

	public void StartPopup(Vector3 position, int score)
	{
		transform.position = position;
		startedAtTime = Game.unscaledTime;
	}

	void Update()
	{
		transform.position += Vector3.up * riseSpeed * Game.unscaledDeltaTime;

		if (Game.unscaledTime - startedAtTime >= lifetime)
		{
			gameObject.SetActive(false);
		}
	}
}
