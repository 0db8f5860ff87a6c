using UnityEngine;

// The current run's score. It restarts with every game the scene reloads; in step-scored worlds a
// score past the world's best becomes the new best at once (timed worlds are judged when the player
// dies, in Game.PlayerDied).
public class Score : MonoBehaviour
{
	public int score;
	public bool isNewBest;
	public float totalGameTime;

	public FontRenderer scoreText;
	public FontRenderer bestScoreText;

	int scoredGame = -1;
	static Score s_instance;

	public static Score Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<Score>();
			}

			return s_instance;
		}
	}

	public static int effectiveScore
	{
		get { return Instance != null ? Instance.score : 0; }
	}

	// The in-game "new best" marker shows while the run that beat the best goes on.
	public bool shouldShowNewBest
	{
		get { return isNewBest && !Game.Instance.HasPlayerDied; }
	}

	void Awake()
	{
		s_instance = this;
	}

	void Update()
	{
		var game = Game.Instance;
		if (game == null)
		{
			return;
		}

		if (game.numGamesSinceStartup != scoredGame)
		{
			scoredGame = game.numGamesSinceStartup;
			ResetScore();
		}

		if (game.HasPlayerStartedStepping && !game.HasPlayerDied)
		{
			totalGameTime += Time.deltaTime;
		}
	}

	public void AddStep(int steps)
	{
		score += steps;

		if (scoreText != null)
		{
			scoreText.numberToInsert = score;
		}

		var best = Inventory.Instance.BestScore;
		if (World.Instance.scoreType != World.ScoreType.TIMED && score > best.Value)
		{
			// The first score ever is a record but not a "new best".
			if (best.Value > 0)
			{
				isNewBest = true;
			}

			best.Value = score;
			UpdateBestScoreText();
		}
	}

	public void ResetScore()
	{
		score = 0;
		totalGameTime = 0;
		isNewBest = false;

		if (scoreText != null)
		{
			scoreText.numberToInsert = 0;
		}

		UpdateBestScoreText();
	}

	public void UpdateBestScoreText()
	{
		if (bestScoreText != null)
		{
			bestScoreText.numberToInsert = Inventory.Instance.BestScore.Value;
		}
	}
}
