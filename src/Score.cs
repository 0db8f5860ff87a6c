using UnityEngine;

// The current run's score: the cracks stepped over, or in timed worlds the whole seconds the run
// has taken. It restarts with every game the scene reloads; in step-scored worlds a score past the
// world's best becomes the new best at once (timed worlds are judged when the player dies, in
// Game.PlayerDied, lower being better).
public class Score : MonoBehaviour
{
	public int score;
	public bool isNewBest;
	public float totalGameTime;

	public FontRenderer scoreText;
	public FontRenderer bestScoreText;

	int scoredGame = -1;
	int bestAtStart;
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

			if (World.Instance.scoreType == World.ScoreType.TIMED)
			{
				SetScore(Mathf.FloorToInt(totalGameTime));
			}
		}
	}

	void SetScore(int value)
	{
		score = value;

		if (scoreText != null)
		{
			scoreText.numberToInsert = score;
		}
	}

	public void AddStep(int steps)
	{
		if (World.Instance.scoreType == World.ScoreType.TIMED)
		{
			return;
		}

		SetScore(score + steps);

		var best = Inventory.Instance.BestScore;
		if (score > best.Value)
		{
			// The first score ever is a record but not a "new best".
			if (bestAtStart > 0)
			{
				isNewBest = true;
			}

			best.Value = score;
			UpdateBestScoreText();
		}
	}

	public void ResetScore()
	{
		SetScore(0);
		totalGameTime = 0;
		isNewBest = false;
		bestAtStart = Inventory.Instance.BestScore.Value;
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
