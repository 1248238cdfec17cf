// Stand-in for the "simple web sockets" WebSocket wrapper (global class; its websocket-sharp branch),
// over System.Net.WebSockets.ClientWebSocket. Received frames queue for RecvString; error takes the
// websocket-sharp texts the game compares. The server certificate is checked by the process-wide
// ServicePointManager.ServerCertificateValidationCallback when one is set, else by default validation.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class WebSocket
{
    const string ConnectFailed = "An exception has occurred while connecting.";
    const string NotEstablished = "A WebSocket connection isn't established.";
    const string AlreadyClosed = "The WebSocket connection has already been closed.";

    static readonly List<WebSocket> open = new List<WebSocket>();

    readonly Uri mUrl;
    readonly ConcurrentQueue<string> messages = new ConcurrentQueue<string>();
    readonly object sendLock = new object();
    ClientWebSocket socket;
    volatile string m_Error;
    volatile bool closing;

    public WebSocket(Uri url)
    {
        mUrl = url;
        if (url.Scheme != "ws" && url.Scheme != "wss")
        {
            throw new ArgumentException("Unsupported protocol: " + url.Scheme);
        }
    }

    public string error
    {
        get { return m_Error; }
    }

    /// <summary>Yields until the socket is open or the connection failed (error is then set).</summary>
    public IEnumerator Connect()
    {
        socket = new ClientWebSocket();
        if (ServicePointManager.ServerCertificateValidationCallback != null)
        {
            socket.Options.RemoteCertificateValidationCallback = ServicePointManager.ServerCertificateValidationCallback;
        }
        lock (open)
        {
            open.Add(this);
        }
        Task connecting = socket.ConnectAsync(mUrl, CancellationToken.None);
        while (!connecting.IsCompleted)
        {
            yield return 0;
        }
        if (connecting.Status != TaskStatus.RanToCompletion || socket.State != WebSocketState.Open)
        {
            m_Error = ConnectFailed;
            yield break;
        }
        Task.Run(Receive);
    }

    async Task Receive()
    {
        var buffer = new byte[16384];
        var message = new MemoryStream();
        try
        {
            while (true)
            {
                WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    break;
                }
                message.Write(buffer, 0, result.Count);
                if (result.EndOfMessage)
                {
                    messages.Enqueue(Encoding.UTF8.GetString(message.ToArray()));
                    message.SetLength(0);
                }
            }
        }
        catch (Exception)
        {
        }
        if (!closing)
        {
            m_Error = AlreadyClosed;
        }
    }

    /// <summary>The next received frame as text, or null when none is waiting.</summary>
    public string RecvString()
    {
        string text;
        return messages.TryDequeue(out text) ? text : null;
    }

    /// <summary>Sends the bytes as one binary frame.</summary>
    public void Send(byte[] buffer)
    {
        if (socket == null || socket.State == WebSocketState.Connecting || socket.State == WebSocketState.None)
        {
            m_Error = NotEstablished;
            return;
        }
        try
        {
            lock (sendLock)
            {
                socket.SendAsync(new ArraySegment<byte>(buffer), WebSocketMessageType.Binary, true, CancellationToken.None).GetAwaiter().GetResult();
            }
        }
        catch (Exception)
        {
            m_Error = AlreadyClosed;
        }
    }

    public void Close()
    {
        closing = true;
        lock (open)
        {
            open.Remove(this);
        }
        if (socket == null)
        {
            return;
        }
        try
        {
            if (socket.State == WebSocketState.Open)
            {
                socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(1000);
            }
        }
        catch (Exception)
        {
        }
        socket.Abort();
    }

    /// <summary>Drops every socket still open (Host.Reset).</summary>
    internal static void CloseAll()
    {
        WebSocket[] sockets;
        lock (open)
        {
            sockets = open.ToArray();
            open.Clear();
        }
        foreach (WebSocket s in sockets)
        {
            s.closing = true;
            s.socket?.Abort();
        }
    }
}
