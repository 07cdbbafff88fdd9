using UnityEngine;
using UnityEngine.UI;

//Scoreboard class 
public class ScoreBoard : MonoBehaviour {

    //current variables
    GameManager gameManagerS;
    Socket socket;
	public GameObject scoreList;
	public GameObject scoreItem;
	public bool facebook;
	public Font font;

    // Use this for initialization
    void Start () {
        gameManagerS = GameObject.Find("GameManager").GetComponent<GameManager>();
        socket = GameObject.Find("Socket").GetComponent<Socket>();
    }

	private void addScoreItem(ScoresModel score){
		//instantiate scoreitem
		GameObject item = Instantiate (scoreItem);
		item.tag = "Score";
		item.name = score.userId.ToString();

		//set scoreitem as child of the scorelist
		item.transform.SetParent (scoreList.transform, false);
		
		//check if friend
		if (score.friend) {
			ChangeFriendSign(item.transform, true);
		} else {
			ChangeFriendSign(item.transform, false);
		}
		
		//set scoreitem values
		setScores (item, score, GameColor.WHITE);

		//set scoreItem as player
		if (score.userId.ToString() == PlayerPrefs.GetString ("userId")) {
			//clear friend sign
			Dev.Log("ScoreBoard user: " + score.userId.ToString());
			item.transform.Find("Friend").GetComponent<Text>().text = string.Empty;
			setScores (item, score, GameColor.GREEN, true);
		} else if (!facebook){
			//add listener to button
			AddListener(item.GetComponent<Button>());
		}
	}

	private void setScores(GameObject item, ScoresModel score, Color32 color, bool player = false){
		Text nameText =  item.transform.Find("NaamText").GetComponent<Text>();
		Text scoreText =  item.transform.Find("ScoreText").GetComponent<Text>();
		Text bonusText =  item.transform.Find("BonusText").GetComponent<Text>();
		Text totalText =  item.transform.Find("TotalText").GetComponent<Text>();

		nameText.text = score.userName;
		scoreText.text = score.score.ToString();
		bonusText.text = score.bonus.ToString();
		totalText.text = score.total.ToString();

		// Recolours every Text below the item, including the friend sign, so a second call
		// overrides the first colour.
		Text[] texts = item.GetComponentsInChildren<Text> ();

		//Change colors of the item
		foreach (Text text in texts){
			//set text color
			text.color = color;
			if (player){
			    text.font = font;
                }
            }
		}

	//update scoreboard with new list
	public void OnNewScores(ScoresModel[] scores){
		//reset all scores
		ResetScores ();

		// An empty array simply leaves the board cleared.
		if (scores.Length > 0) {
			//loop scores
			foreach (ScoresModel score in scores) {
				//addScoreItem
				addScoreItem (score);			
			}	
		} 
	}

	//reset scoreboard
	public void ResetScores(){
		//reset scores
		foreach (Transform child in scoreList.transform) {
			// Only children tagged "Score" are removed, so headers or other fixed children of the
			// list survive a reset.
			if (child.CompareTag ("Score")) {
				Destroy (child.gameObject);
			}
		}
	}

	//add listener for friend sign
	private void AddListener(Button button){
		button.onClick.AddListener (() => AddFriend(button));
	}

	//add friend to database
	private void AddFriend(Button button){
		//get userId from button
		if(button.gameObject.name != "0"){
			//add or remove friend sign
			if(!button.GetComponent<Friend>().friend){
				socket.AddFriend(button.gameObject.name);
				ChangeFriendSign(button.transform, true);
			} else {
				socket.RemoveFriend(button.gameObject.name);
				ChangeFriendSign(button.transform, false);
			}
		}
	}
	
	//change friend sign in scoressbaord item
	private void ChangeFriendSign(Transform item, bool isFriend){
		// Every score item must carry a "Friend" child Text and a Friend component; the
		// component's flag is what AddFriend reads to toggle.
		Text friendText = item.Find ("Friend").GetComponent<Text> ();
		Friend isF = item.GetComponent<Friend> ();
		
		//add friend
		if (isFriend) {
			friendText.text = "<color=\"#33C800\">✓</color>";
			isF.friend = true;
		} else {
			friendText.text = "+";
			isF.friend = false;
		}
	}

    // Update is called once per frame
    void Update () {
	
	}
}
