using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The high score screen: asks for the scores on start and shows the player's own best and the
/// best players.
/// </summary>
public class Highscore : MonoBehaviour {

	public Text maxScoreText;
	public Text maxBonusText;
	public Text maxTotalText;
	public Text gamesPlayedText;
	public Text highScoresText;

	void Start () {
		GameObject.Find("GameManager").GetComponent<GameManager>().GetHighScore();
	}

	public void SetHighScore(HighScoreModel data) {
		// max_total is stored divided by 10, as GameController reads it.
		if (data.myScores != null) {
			maxScoreText.text = data.myScores.max_score.ToString();
			maxBonusText.text = data.myScores.max_bonus.ToString();
			maxTotalText.text = (data.myScores.max_total * 10).ToString();
			gamesPlayedText.text = data.myScores.games_played.ToString();
		}

		string list = string.Empty;
		if (data.highscores != null) {
			for (int i = 0; i < data.highscores.Length; i++) {
				list += (i + 1) + ". " + data.highscores[i].user_name + " " + (data.highscores[i].max_total * 10) + "\n";
			}
		}
		highScoresText.text = list;
	}
}
