/*
 * Plain data classes that Newtonsoft.Json converts to and from the JSON payloads carried by Socket
 * messages. Property names are written as the JSON keys, so renaming a property changes what is
 * sent. Classes deriving from the empty baseModel share no members.
 */
using UnityEngine;

/// <summary>
/// The friends list nests under friends.data as friendFBModel entries.
/// </summary>
public class userFBModel
{
	public string id { get; set; }
	public string name { get; set; }
	public friendsFBModel friends { get; set;}
}

public class friendFBModel
{
	public string id { get; set; }
	public string name { get; set; }
}
public class friendsFBModel
{
	public friendFBModel[] data { get; set;}
}

public class baseModel{}

/// <summary>
/// Sent with the facebookFriends message; SendFacebookFriends fills playerKey from PlayerPrefs
/// before serializing.
/// </summary>
public class FacebookModel : baseModel {
	public string facebookId { get; set; }
	public friendFBModel[] friendsList { get; set; }
	public string playerKey { get; set; }
	public string name { get; set; }
}

/// <summary>
/// One shape serves register, logIn, disconnect, highscore and the friend requests. Each sender
/// sets only some properties, and the rest serialize as null.
/// </summary>
public class UserObjectModel : baseModel{ 
	public string userName { get; set; }
	public string userId { get; set; }
	public string userKey { get; set; }
	public string playerKey { get; set; }
	public string facebookId { get; set; }
	public string version { get; set; }
	public friendFBModel[] friendsList { get; set;}
}

/// <summary>
/// High-score entry with snake_case names; all counts are floats.
/// </summary>
public class UserScoreModel : baseModel{
	public string user_name { get; set; }
	public string user_id { get; set; }
	public float perfect_tengos { get; set; }
	public float ultimate_tengos { get; set; }
	public float games_won { get; set; }
	public float max_score { get; set; }
	public float max_bonus { get; set; }
	public float max_total { get; set; }
	public float games_played { get; set; }
	public float score { get; set; }
	public float bonus { get; set; }
	public float total { get; set; }
}

public class WaitingForGameModel : baseModel { 
	public int gameTime { get; set; }
}

/// <summary>
/// GameManager caches this whole object as JSON in PlayerPrefs and passes it to the high-score
/// view.
/// </summary>
public class HighScoreModel : baseModel { 
	public UserScoreModel myScores { get; set; }
	public UserScoreModel[] rows { get; set; }
	public UserScoreModel[] highscores { get; set; }
}

public class ObjectModel : baseModel { 
	public string name { get; set; }
	public string obj { get; set; }
}
public class WinnerModel : baseModel { 
	public string winnerName { get; set; }
	public float winnerScore { get; set; }
	public float winnerBonus { get; set; }
	public float winnerTotal { get; set; }
}
/// <summary>
/// Received with the numbers message. GameManager keeps gameId, and during a game it sets the clock
/// to currentNumber - 1 slots.
/// </summary>
public class NumberModel : baseModel { 
	public int gameId { get; set; }
	public int roomId { get; set; }
	public int currentNumber { get; set; }
    public int[] numbers { get; set; }
    public int[] maximums { get; set; }
	public int roomNo { get; set; }
	public int playersTotal { get; set; }
	public int playersRoom { get; set; }
	public double roomAverage { get; set; }
	public int numberOfRooms { get; set; }
}

/// <summary>
/// Sent with the board message, with playerKey read from PlayerPrefs.
/// </summary>
public class ScoreModel : baseModel {
	public string playerKey { get; set; }
	public int currentNumber { get; set; }
	public int[] numbers { get; set; }
}

public class ScoresModel : baseModel {
	public int userId { get; set; }
	public string userName { get; set; }
	public int score { get; set; }
	public int bonus { get; set; }
	public int total { get; set; }
	public int perfectTengo { get; set; }
	public int ultimateTengo { get; set; }
	public int wonGame { get; set; }
	public int avgScore { get; set; }
	public int avgBonus { get; set; }
	public int avgTotal { get; set; }
	public int maxScore { get; set; }
	public int maxBonus { get; set; }
	public int maxTotal { get; set; }
	public int totalGames { get; set; }
	public int totalTengos { get; set; }
	public int totalUltimates { get; set; }
	public int totalWins { get; set; }
	public bool friend { get; set; }
}

public class UltimateModel : baseModel {
	public int score { get; set; }
	public string numbersString { get; set; }
}

/// <summary>
/// endGame separates final scores, which GameManager keeps in savedScore, from running friend
/// scores; ultimateBoards arrive with the scores message.
/// </summary>
public class ScoreBoardModel {
	public ScoresModel[] scores { get; set; }
	public UltimateModel[] ultimateBoards { get; set; }
	public bool endGame { get; set; }
}

/// <summary>
/// Reply to a new connection; Socket.connection is set only when connected is true.
/// </summary>
public class ConnectionInfo {
	public bool connected { get; set; }
}
