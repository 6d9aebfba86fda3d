// Stand-in for the game's customer-support reward server: an HTTP server on 127.0.0.1 that answers a posted
// form's user id ("idx") with the hard currency that its grants file holds for that id, once, and 0
// otherwise. The grants file has a line "USER_ID AMOUNT" per grant; a paid grant is taken out of it.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

public static class RewardServer
{
    static HttpListener listener;
    static string grantsFile;
    static readonly object grantsLock = new object();

    // The URL that customer support posts to.
    public static string url { get; private set; }

    // Starts the server once (on a free port) and points it at grantsFile.
    public static string Start(string thatGrantsFile)
    {
        lock (grantsLock) grantsFile = thatGrantsFile;
        if (listener != null) return url;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = "http://127.0.0.1:" + port + "/reward/";
        listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        listener.BeginGetContext(Serve, null);
        return url;
    }

    static void Serve(IAsyncResult result)
    {
        var context = listener.EndGetContext(result);
        listener.BeginGetContext(Serve, null);
        string body;
        using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
        string userID = HttpUtility.ParseQueryString(body)["idx"] ?? string.Empty;
        var answer = Encoding.UTF8.GetBytes(Take(userID).ToString());
        context.Response.ContentType = "text/plain";
        context.Response.OutputStream.Write(answer, 0, answer.Length);
        context.Response.Close();
    }

    // The user's grant, taken out of the grants file; 0 when there is none.
    static int Take(string userID)
    {
        lock (grantsLock)
        {
            if (!File.Exists(grantsFile)) return 0;
            var lines = File.ReadAllLines(grantsFile).ToList();
            int amount = 0;
            int index = lines.FindIndex(line =>
            {
                var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                return parts.Length == 2 && parts[0] == userID && int.TryParse(parts[1], out amount);
            });
            if (index < 0) return 0;
            lines.RemoveAt(index);
            File.WriteAllLines(grantsFile, lines);
            return amount;
        }
    }
}
