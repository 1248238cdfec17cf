using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// "Another player" for tests: a raw websocket client of the server stand-in, speaking the wire
/// format of Engine (sends Base64("key|||TypeName|||json") binary frames, reads "TypeName|||json").
/// </summary>
public class OtherPlayer : IDisposable
{
    public const string Url = "wss://localhost:17443/";
    public string Username;
    public int SID;
    /// <summary>Every frame received, in order ("TypeName|||json").</summary>
    public readonly List<string> Frames = new List<string>();

    readonly List<string> pending = new List<string>();
    readonly ClientWebSocket socket = new ClientWebSocket();
    int key;

    /// <summary>Connects, reads the handshake, sends CTSSendClientInfo and waits for the guest's login info.</summary>
    public static OtherPlayer Connect(int timeoutMs = 10000)
    {
        var player = new OtherPlayer();
        player.socket.Options.RemoteCertificateValidationCallback = (sender, certificate, chain, errors) => true;
        player.socket.ConnectAsync(new Uri(Url), CancellationToken.None).Wait(timeoutMs);
        Task.Run(player.ReadLoop);
        var handshake = player.WaitFor<STCSendSecurityKey>(null, timeoutMs);
        (player.SID, player.key) = (handshake.SID, handshake.InitialKey);
        player.Send(new CTSSendClientInfo { ClientVersion = CommonSettings.VERSION, ClientLanguage = "en", OperatingSystem = "test", MacAddressList = "" });
        player.Username = player.WaitFor<STCSendLoginInfo>(null, timeoutMs).User.Username;
        return player;
    }

    /// <summary>Logs in to an account of world.json through the website API and CTSLoginFromJWT.</summary>
    public STCSendLoginInfo Login(string username, string password, int timeoutMs = 10000)
    {
        using var http = new HttpClient();
        var body = JsonConvert.SerializeObject(new { username, password, gameusername = "test" });
        var answer = http.PostAsync("http://localhost:17080/auth/login?from=game", new StringContent(body, Encoding.UTF8, "text/plain")).Result;
        var jwt = (string)JObject.Parse(answer.Content.ReadAsStringAsync().Result)["result"]["jwt"];
        Send(new CTSLoginFromJWT { Jwt = jwt });
        var info = WaitFor<STCSendLoginInfo>(null, timeoutMs);
        Username = info.User.Username;
        return info;
    }

    /// <summary>Joins a room and waits for its STCSendInfoRoom.</summary>
    public STCSendInfoRoom JoinRoom(string room = "Map_0_0", float x = 0, float y = 1, int timeoutMs = 10000)
    {
        Send(new CTSJoinRoom { Username = Username, Room = room, InitialX = x, InitialY = y });
        return WaitFor<STCSendInfoRoom>(m => m.RoomName == room, timeoutMs);
    }

    public void Send(object message)
    {
        key++;
        var text = key + "|||" + message.GetType().Name + "|||" + JsonConvert.SerializeObject(message);
        var bytes = Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(text)));
        lock (socket) socket.SendAsync(bytes, WebSocketMessageType.Binary, true, CancellationToken.None).Wait();
    }

    /// <summary>Takes the first not yet taken frame of type T that matches (waiting for it); throws TimeoutException.</summary>
    public T WaitFor<T>(Func<T, bool> match = null, int timeoutMs = 10000)
    {
        var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        lock (pending)
        {
            while (true)
            {
                foreach (var frame in pending.Where(f => f.StartsWith(typeof(T).Name + "|||")))
                {
                    var message = JsonConvert.DeserializeObject<T>(frame.Substring(typeof(T).Name.Length + 3));
                    if (match == null || match(message))
                    {
                        pending.Remove(frame);
                        return message;
                    }
                }

                var left = until - DateTime.UtcNow;
                if (left <= TimeSpan.Zero || !Monitor.Wait(pending, left))
                {
                    throw new TimeoutException(Username + " got no " + typeof(T).Name + "; frames: " + string.Join("\n", Frames));
                }
            }
        }
    }

    /// <summary>True when a frame of type T arrives within the time (and takes it).</summary>
    public bool Receives<T>(Func<T, bool> match = null, int timeoutMs = 2000)
    {
        try { WaitFor(match, timeoutMs); return true; }
        catch (TimeoutException) { return false; }
    }

    public bool IsOpen => socket.State == WebSocketState.Open;

    /// <summary>Closes the socket; the server tells the room that this player left.</summary>
    public void Close()
    {
        if (IsOpen) socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(2000);
        socket.Abort();
    }

    public void Dispose() => Close();

    async Task ReadLoop()
    {
        var buffer = new byte[1 << 16];
        var frame = new System.IO.MemoryStream();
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
                    var text = Encoding.UTF8.GetString(frame.ToArray());
                    frame.SetLength(0);
                    lock (pending)
                    {
                        Frames.Add(text);
                        pending.Add(text);
                        Monitor.PulseAll(pending);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }
}
