// Stand-in for the game's server: registration, login, rounds of numbers, boards, scores and friends, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameServer {
    public const int Numbers = 15, Steps = 19;

    class User {
        public string id, name, key;
        public HashSet<string> friends = new HashSet<string>();
        public int maxScore, maxBonus, maxTotal, gamesPlayed;
    }

    class RoundScore {
        public int tens, bonus, lastBonus, bonusNumber;
        public int total { get { return tens * 10 + bonus; } }
    }

    class Client {
        public StreamWriter writer;
        public User user;
        public string playerKey;
    }

    readonly TcpListener listener;
    readonly TextWriter log;
    readonly int[] sequence;
    readonly Random random = new Random();
    readonly List<Client> clients = new List<Client>();
    readonly Dictionary<string, User> users = new Dictionary<string, User>();
    readonly Dictionary<User, RoundScore> round = new Dictionary<User, RoundScore>();
    readonly List<int> numbers = new List<int>();
    readonly List<JObject> ultimates = new List<JObject>();
    int gameId, step = Steps - 1, drawn, roundBest;
    User leader;

    public GameServer(int port, TextWriter log, int[] sequence = null) {
        listener = new TcpListener(IPAddress.Loopback, port);
        this.log = log;
        this.sequence = sequence;
    }

    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }
    public int Step { get { return step; } }

    public void Start() {
        listener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
    }

    public void Stop() {
        listener.Stop();
        lock (this) foreach (Client c in clients) c.writer.BaseStream.Close();
    }

    void Accept() {
        try {
            while (true) {
                TcpClient tcp = listener.AcceptTcpClient();
                var client = new Client { writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true } };
                lock (this) {
                    clients.Add(client);
                    Send(client, "connection", new { connected = true });
                }
                new Thread(() => Read(client, tcp)) { IsBackground = true }.Start();
            }
        } catch (SocketException) {
        } catch (ObjectDisposedException) {
        }
    }

    void Read(Client client, TcpClient tcp) {
        try {
            var reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null) {
                int space = line.IndexOf(' ');
                string name = space < 0 ? line : line.Substring(0, space);
                JObject data = space < 0 ? new JObject() : JObject.Parse(line.Substring(space + 1));
                lock (this) {
                    log.WriteLine("got  " + line);
                    Handle(client, name, data);
                }
            }
        } catch (IOException) {
        } catch (ObjectDisposedException) {
        }
        lock (this) clients.Remove(client);
    }

    void Send(Client client, string name, object data) {
        string line = name + " " + JsonConvert.SerializeObject(data);
        log.WriteLine("send " + line);
        try {
            client.writer.WriteLine(line);
        } catch (IOException) {
        } catch (ObjectDisposedException) {
        }
    }

    void SendAll(string name, Func<Client, object> data) {
        foreach (Client c in clients.Where(c => c.user != null).ToList()) Send(c, name, data(c));
    }

    void Handle(Client client, string name, JObject data) {
        switch (name) {
            case "register":
                var user = new User { id = (users.Count + 1).ToString(), name = (string)data["userName"], key = Guid.NewGuid().ToString("N") };
                users[user.id] = user;
                Send(client, "registered", new { userName = user.name, userId = user.id, userKey = user.key });
                break;
            case "logIn":
                LogIn(client, (string)data["userId"], (string)data["userKey"]);
                break;
            case "highscore":
                users.TryGetValue((string)data["userId"] ?? "", out User asker);
                Send(client, "highscore", new {
                    myScores = Scores(asker ?? new User()),
                    highscores = users.Values.OrderByDescending(u => u.maxTotal).Take(10).Select(Scores)
                });
                break;
            case "board":
                Client player = clients.FirstOrDefault(c => c.playerKey != null && c.playerKey == (string)data["playerKey"]);
                if (player != null && step < Numbers) Board(player.user, (int)data["currentNumber"], data["numbers"].ToObject<int[]>());
                break;
            case "facebookScores":
                if (client.user != null) Send(client, "facebookScores", RoundScores(client, false));
                break;
            case "addFriend":
            case "removeFriend":
                if (client.user == null) break;
                if (name == "addFriend") client.user.friends.Add((string)data["userId"]);
                else client.user.friends.Remove((string)data["userId"]);
                break;
        }
    }

    void LogIn(Client client, string userId, string userKey) {
        if (userId == null || !users.TryGetValue(userId, out User user) || user.key != userKey) {
            Send(client, "failedLogin", new { });
            return;
        }
        foreach (Client older in clients.Where(c => c.user == user && c != client)) {
            older.user = null;
            older.playerKey = null;
            Send(older, "forceDisconnect", new { });
        }
        client.user = user;
        client.playerKey = Guid.NewGuid().ToString("N");
        Send(client, "loggedIn", new { playerKey = client.playerKey });
        if (step < Numbers) Send(client, "numbers", NumbersData());
        else Send(client, "waitingForGame", new { gameTime = step });
    }

    object Scores(User u) {
        return new { user_id = u.id, user_name = u.name, max_score = u.maxScore, max_bonus = u.maxBonus, max_total = u.maxTotal / 10f, games_played = u.gamesPlayed };
    }

    int[] Maximums() {
        return Enumerable.Range(1, numbers.Count).Select(n => Math.Min(10, numbers.Take(n).Sum() / 10)).ToArray();
    }

    object NumbersData() {
        return new { gameId, currentNumber = numbers.Count, numbers, maximums = Maximums() };
    }

    /// <summary>The lines of the 4x4 board (rows, columns, both diagonals) that add up to exactly 10.</summary>
    public static int Tens(int[] board) {
        var lines = new List<int[]>();
        for (int i = 0; i < 4; i++) {
            lines.Add(new[] { i * 4, i * 4 + 1, i * 4 + 2, i * 4 + 3 });
            lines.Add(new[] { i, i + 4, i + 8, i + 12 });
        }
        lines.Add(new[] { 0, 5, 10, 15 });
        lines.Add(new[] { 3, 6, 9, 12 });
        return lines.Count(line => line.Sum(cell => board[cell]) == 10);
    }

    void Board(User user, int currentNumber, int[] board) {
        if (!round.TryGetValue(user, out RoundScore score)) round[user] = score = new RoundScore();
        int tens = Tens(board);
        int target = currentNumber >= 1 && currentNumber <= numbers.Count ? Maximums()[currentNumber - 1] : 0;
        if (tens == target && tens > 0 && target > score.lastBonus && score.bonusNumber != currentNumber) {
            score.bonus += target;
            score.lastBonus = target;
            score.bonusNumber = currentNumber;
        }
        score.tens = Math.Max(score.tens, tens);
        if (tens > roundBest) {
            roundBest = tens;
            ultimates.Add(JObject.FromObject(new { score = tens, numbersString = string.Concat(board) }));
        }
        User best = round.OrderByDescending(r => r.Value.total).First().Key;
        if (best != leader) {
            leader = best;
            RoundScore s = round[best];
            SendAll("winner", c => new { winnerName = best.name, winnerScore = s.tens, winnerBonus = s.bonus, winnerTotal = s.total });
        }
    }

    object RoundScores(Client client, bool endGame) {
        return new {
            scores = round.Select(r => new {
                userId = int.Parse(r.Key.id), userName = r.Key.name, score = r.Value.tens, bonus = r.Value.bonus,
                total = r.Value.total, friend = client.user.friends.Contains(r.Key.id)
            }),
            endGame
        };
    }

    /// <summary>One step of 10 s: numbers 1 to 15, then the round's end, then 3 steps of pause.</summary>
    public void Next() {
        lock (this) {
            step = (step + 1) % Steps;
            if (step == 0) {
                gameId++;
                numbers.Clear();
                round.Clear();
                ultimates.Clear();
                roundBest = 0;
                leader = null;
            }
            if (step < Numbers) {
                numbers.Add(sequence != null ? sequence[drawn++ % sequence.Length] : random.Next(1, 10));
                SendAll("numbers", c => NumbersData());
            } else if (step == Numbers) {
                EndRound();
            }
        }
    }

    void EndRound() {
        foreach (var r in round) {
            r.Key.maxScore = Math.Max(r.Key.maxScore, r.Value.tens);
            r.Key.maxBonus = Math.Max(r.Key.maxBonus, r.Value.bonus);
            r.Key.maxTotal = Math.Max(r.Key.maxTotal, r.Value.total);
            r.Key.gamesPlayed++;
        }
        object boards = ultimates.Count > 0 ? (object)ultimates : new[] { new { score = 0, numbersString = new string('0', 16) } };
        SendAll("scores", c => new { ultimateBoards = boards });
        SendAll("facebookScores", c => RoundScores(c, true));
    }

    public static void Main(string[] args) {
        int port = args.Length > 0 ? int.Parse(args[0]) : 9090;
        int[] sequence = args.Length > 1 ? args.Skip(1).Select(int.Parse).ToArray() : null;
        var server = new GameServer(port, Console.Out, sequence);
        server.Start();
        Console.WriteLine("Game server stand-in on 127.0.0.1:" + server.Port);
        while (true) {
            Thread.Sleep(10000);
            server.Next();
        }
    }
}
