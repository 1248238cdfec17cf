// Stand-in for the game's server (wss on localhost:17443, any path) and the website's login API
// (http://localhost:17080/auth/login). Plain: one world in memory, loaded from world.json.
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Channels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static partial class GameServer
{
    public const int SocketPort = 17443;
    public const int HttpPort = 17080;

    /// <summary>The world in play; tests may change it after Start (e.g. minimumClientVersion).</summary>
    public static WorldData World;

    static readonly object Gate = new object();
    static readonly List<Player> Players = new List<Player>();
    static readonly Dictionary<string, string> Tokens = new Dictionary<string, string>();
    static WebApplication app;
    static int lastSid;
    static int generation;

    public class Player
    {
        public int SID;
        public System.Net.WebSockets.WebSocket Socket;
        public Channel<string> Outbox = Channel.CreateUnbounded<string>();
        public AccountRow Account;
        public string Room;
        public float X;
        public float Y;
        public string TeamColor = "none";
        public string PostureId;
        public List<STCApplyEffect> Effects = new List<STCApplyEffect>();

        public string Name => Account?.username;
    }

    /// <summary>No console lifetime: a signal ends the process (or the test host) as usual.</summary>
    class PlainLifetime : IHostLifetime
    {
        public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;

        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }

    /// <summary>Starts both listeners and returns once they listen. worldPath defaults to the world.json beside the program.</summary>
    public static void Start(string worldPath = null)
    {
        string dir = AppContext.BaseDirectory;
        World = WorldData.Load(worldPath ?? Path.Combine(dir, "world.json"));
        generation++;
        var cert = X509Certificate2.CreateFromPemFile(Path.Combine(dir, "localhost.pem"), Path.Combine(dir, "localhost.key"));

        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = dir });
        builder.Logging.ClearProviders();
        builder.Services.AddSingleton<IHostLifetime, PlainLifetime>();
        builder.WebHost.ConfigureKestrel(o =>
        {
            o.ListenLocalhost(SocketPort, l => l.UseHttps(cert));
            o.ListenLocalhost(HttpPort);
        });
        app = builder.Build();
        app.UseWebSockets();
        app.Run(Serve);
        app.StartAsync().GetAwaiter().GetResult();
    }

    public static void Stop()
    {
        if (app == null)
        {
            return;
        }

        lock (Gate)
        {
            generation++;
            foreach (var p in Players)
            {
                p.Socket.Abort();
            }

            Players.Clear();
            Tokens.Clear();
        }

        app.StopAsync().GetAwaiter().GetResult();
        app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        app = null;
    }

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : null);
        Console.WriteLine("Game server stand-in: wss://localhost:" + SocketPort + "/ and http://localhost:" + HttpPort + "/");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Contains("|||"))
            {
                SendRawToAll(line);
            }
        }

        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Sends a line "TypeName|||json" as it is to every client (what the console does).</summary>
    public static void SendRawToAll(string line)
    {
        lock (Gate)
        {
            foreach (var p in Players)
            {
                p.Outbox.Writer.TryWrite(line);
            }
        }
    }

    static async Task Serve(HttpContext context)
    {
        if (context.WebSockets.IsWebSocketRequest)
        {
            await ServeSocket(await context.WebSockets.AcceptWebSocketAsync());
        }
        else if (context.Request.Method == "POST" && context.Request.Path == "/auth/login")
        {
            var body = JObject.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
            string answer = "{\"status\":\"NOK\"}";
            lock (Gate)
            {
                var account = World.accounts.FirstOrDefault(a => a.username == (string)body["username"] && a.password == (string)body["password"]);
                if (account != null)
                {
                    string jwt = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
                    Tokens[jwt] = account.username;
                    answer = JsonConvert.SerializeObject(new { status = "OK", result = new { jwt } });
                }
            }

            context.Response.ContentType = "application/json";
            await context.Response.WriteAsync(answer);
        }
        else
        {
            context.Response.StatusCode = (int)HttpStatusCode.NotFound;
        }
    }

    static async Task ServeSocket(System.Net.WebSockets.WebSocket socket)
    {
        var p = new Player { Socket = socket };
        lock (Gate)
        {
            p.SID = ++lastSid;
            Players.Add(p);
            Send(p, new STCSendSecurityKey
            {
                InitialKey = Random.Shared.Next(1, 100000),
                SID = p.SID,
                MinimumRequiredClientVersion = World.minimumClientVersion,
                TimestampServer = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                Atmosphere = World.atmosphere,
                Quests = World.QuestsRows(),
                Npcs = World.npcs,
            });
        }

        var writer = WriteLoop(p);
        var buffer = new byte[1 << 16];
        var frame = new MemoryStream();
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                var r = await socket.ReceiveAsync(buffer, CancellationToken.None);
                if (r.MessageType == WebSocketMessageType.Close)
                {
                    break;
                }

                frame.Write(buffer, 0, r.Count);
                if (r.EndOfMessage)
                {
                    Receive(p, frame.ToArray());
                    frame.SetLength(0);
                }
            }
        }
        catch (Exception)
        {
        }

        lock (Gate)
        {
            Drop(p);
        }

        await writer;
    }

    static async Task WriteLoop(Player p)
    {
        try
        {
            await foreach (var text in p.Outbox.Reader.ReadAllAsync())
            {
                await p.Socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
            }

            if (p.Socket.State == WebSocketState.Open)
            {
                await p.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                await Task.Delay(1000);
                p.Socket.Abort();
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>Decodes Base64(UTF-8("key|||TypeName|||json")) into the message class of that name and handles it.</summary>
    static void Receive(Player p, byte[] bytes)
    {
        object message;
        try
        {
            var parts = Encoding.UTF8.GetString(Convert.FromBase64String(Encoding.UTF8.GetString(bytes))).Split("|||", 3);
            var type = typeof(CTSJoinRoom).Assembly.GetType(parts[1]);
            if (type == null)
            {
                return;
            }

            message = JsonConvert.DeserializeObject(parts[2], type);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("Bad frame: " + e.Message);
            return;
        }

        lock (Gate)
        {
            if (Players.Contains(p))
            {
                Handle(p, message);
            }
        }
    }

    /// <summary>A closed (or kicked) socket leaves its room and the world; its last frames are still sent.</summary>
    static void Drop(Player p)
    {
        if (Players.Remove(p))
        {
            LeaveRoom(p);
            if (p.Account != null)
            {
                SendToAll(PlayersCounter());
            }
        }

        p.Outbox.Writer.TryComplete();
    }

    static void Send(Player p, object message)
    {
        p.Outbox.Writer.TryWrite(message.GetType().Name + "|||" + JsonConvert.SerializeObject(message));
    }

    static void SendToAll(object message)
    {
        foreach (var p in Players.Where(p => p.Account != null))
        {
            Send(p, message);
        }
    }

    /// <summary>To the players of that room (the sender too unless left out).</summary>
    static void SendToRoom(string room, object message, Player except = null)
    {
        foreach (var p in Players.Where(p => p.Room != null && p.Room == room && p != except))
        {
            Send(p, message);
        }
    }

    static void Later(int seconds, Action action)
    {
        int gen = generation;
        Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(t =>
        {
            lock (Gate)
            {
                if (gen == generation)
                {
                    action();
                }
            }
        });
    }
}
