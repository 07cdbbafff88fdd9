using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game from scene 0 as the example does, with the server stand-in in-process.</summary>
public class Harness : IDisposable {
	public GameServer Server;
	readonly StringWriter serverLog = new StringWriter();
	readonly TextWriter serverWriter;
	public readonly StringWriter Out = new StringWriter();
	readonly TextWriter console = Console.Out;
	readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

	public Harness(int[] numbers = null, bool server = true) {
		Console.SetOut(TextWriter.Synchronized(Out));
		PlayerPrefs.FilePath = prefs;
		Socket.CONNECTION_IP = "127.0.0.1";
		if (server) {
			serverWriter = TextWriter.Synchronized(serverLog);
			Server = new GameServer(0, serverWriter, numbers ?? new[] { 5 });
			Server.Start();
			Socket.CONNECTION_PORT = Server.Port;
		} else {
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			Socket.CONNECTION_PORT = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
		}
		Launch();
	}

	/// <summary>A new start of the game, keeping the PlayerPrefs file.</summary>
	public void Launch() {
		Player.Reset();
		Scenes.Register();
		Player.Start(GameManager.SCENE_MAIN);
		Until(() => Scene == GameManager.SCENE_STARTSCREEN);
		Settle();
	}

	public GameManager GM { get { return GameObject.Find("GameManager").GetComponent<GameManager>(); } }
	public Socket Socket { get { return GameObject.Find("Socket").GetComponent<Socket>(); } }
	public GameController Controller { get { return GameObject.Find("GameController").GetComponent<GameController>(); } }
	public int Scene { get { return GM.sceneState; } }

	public void Frames(int count, float dt = 0.02f) {
		for (int i = 0; i < count; i++) Player.Step(dt);
	}

	/// <summary>Steps frames until the condition holds, giving the network a moment between frames.</summary>
	public void Until(Func<bool> condition, int maxFrames = 5000) {
		for (int i = 0; i < maxFrames; i++) {
			if (condition()) return;
			Player.Step(0.02f);
			Thread.Sleep(1);
		}
		Assert.Fail("condition not reached; output:\n" + Out);
	}

	/// <summary>A typed command, run to its end, then frames until tiles and scenes have settled.</summary>
	public void Do(string command) {
		Player.Command(command);
		while (Player.Busy) Player.Step(0.02f);
		Frames(10);
		Settle();
	}

	public void Settle() { Until(() => GM.sceneLoading < 0 && !GM.sceneAnimation.gameObject.activeSelf); }

	public string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

	//Messages of that name the server got
	public int Count(string message) {
		string log;
		lock (serverWriter) log = serverLog.ToString();
		return log.Split('\n').Count(l => l.StartsWith("got  " + message + " "));
	}

	/// <summary>From the start screen: online, a name, submit, into the game, waiting for a round.</summary>
	public void Register(string name = "Alice") {
		Do("click Online");
		Until(() => Socket.connection);
		Do("type Name " + name);
		Do("click Submit");
		Until(() => Scene == GameManager.SCENE_MULTIPLAYER && Socket.loggedIn && GM.waitingForGame);
		Settle();
	}

	/// <summary>The server's next step, handled by the game.</summary>
	public void Next(int steps = 1) {
		for (int i = 0; i < steps; i++) {
			bool playing = Socket.loggedIn;
			int handled = Handled();
			Server.Next();
			if (playing && Server.Step <= GameServer.Numbers) Until(() => Handled() > handled);
			Frames(2);
		}
	}

	//Messages of a round step that Socket has handled on the main thread
	int Handled() {
		return Out.ToString().Split('\n').Count(l => l.StartsWith("numbers-") || l.StartsWith("facebookScores-") && l.Contains("\"endGame\":true"));
	}

	public void Dispose() {
		Player.Reset();
		if (Server != null) Server.Stop();
		Console.SetOut(console);
		File.Delete(prefs);
	}
}

/// <summary>Another player on the wire, as a second game would talk to the server.</summary>
public class Rival {
	readonly StreamReader reader;
	readonly StreamWriter writer;
	public string PlayerKey;

	public Rival(int port) {
		var tcp = new TcpClient("127.0.0.1", port);
		reader = new StreamReader(tcp.GetStream());
		writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
	}

	public void Send(string name, object data) { writer.WriteLine(name + " " + JsonConvert.SerializeObject(data)); }

	public JObject Expect(string name) {
		string line;
		while ((line = reader.ReadLine()) != null) {
			if (line.StartsWith(name + " ")) return JObject.Parse(line.Substring(name.Length + 1));
		}
		throw new IOException("closed before " + name);
	}

	public JObject Register(string name) {
		Send("register", new { userName = name });
		JObject user = Expect("registered");
		Send("logIn", new { userId = user["userId"], userKey = user["userKey"] });
		PlayerKey = (string)Expect("loggedIn")["playerKey"];
		return user;
	}

	/// <summary>Sends a board that makes this player the leader, and waits for the server's word.</summary>
	public void Board(int currentNumber, string digits) {
		Send("board", new { playerKey = PlayerKey, currentNumber, numbers = digits.Select(c => c - '0') });
		Expect("winner");
	}
}
