/*
 * Holds the in-game text labels and rewrites them when the game reports a new target, a new score
 * or a leading player. Awake looks the labels up by scene path, so each public method relies on
 * Awake having run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScript : MonoBehaviour {

    Text currentTarget;

    Text tens;
    Text bonus;
    Text totalScore;

    Text highscoreName;
    Text players;
    Text target;

    void Awake(){
        totalScore = GameObject.Find("Score/Value").GetComponent<Text>();
        bonus = GameObject.Find("ScoreBoard/Panel/Panel/Bonus").GetComponent<Text>();
        tens = GameObject.Find("ScoreBoard/Panel/Panel/Tens").GetComponent<Text>();
        target = GameObject.Find("Target").GetComponent<Text>();
        highscoreName = GameObject.Find("HighScoreName").GetComponent<Text>();
    }

    public void OnNewValues(NumberModel data){
        if(data.maximums != null){
            // currentNumber is treated as 1-based: currentNumber 3 shows maximums[2], while 0 or a
            // value past the array length throws.
            SetCurrentTarget(data.maximums[data.currentNumber-1]);
        }
    }

    //Change the current target
    public void SetCurrentTarget(int value)
    {
        target.text = "current bonus <color=\"#00FF1EFF\">" + value.ToString() + "</color>";
    }

    //set score in UI
    public void setScore(int scoreValue, int bonusValue){

        //bonus
        scoreValue = (scoreValue * 10);
        //set values in scoreboard
        totalScore.text = (bonusValue + scoreValue).ToString();
        // The score is shown multiplied by ten and the total adds the bonus: score 4 and bonus 15
        // give tens 40 and total 55.
        bonus.text = "<color=\"#00FF1EFF\">" + bonusValue.ToString() + "</color>";
        tens.text = "<color=\"#00FF1EFF\">" + scoreValue.ToString() + "</color>";
    }
    
    //Reset the winer to the default name
    public void ResetWinner(){
        highscoreName.text = "nobody is leading";
    }

    public void NewWinner(WinnerModel data){
        //change highscoreboard name and score.
        highscoreName.text = "leading <color=\"#00FF1EFF\">" + data.winnerName + "</color>";
    }
}
