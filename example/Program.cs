// Starts the game as the Unity player would: settings, scene 0, then frames and typed commands.
using UnityEngine;

public static class Program {
	// Settings: the server's host and port, the PlayerPrefs file.
	public static void Main(string[] args) {
		Socket.CONNECTION_IP = args.Length > 0 ? args[0] : "127.0.0.1";
		Socket.CONNECTION_PORT = args.Length > 1 ? int.Parse(args[1]) : 9090;
		PlayerPrefs.FilePath = args.Length > 2 ? args[2] : "playerprefs.json";
		Scenes.Register();
		Player.Start(GameManager.SCENE_MAIN);
		Player.Run();
	}
}
