// Stand-in for the high-score server, written from src/HSController.cs's calls: a plain HTTP listener on a loopback port.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// addscore.php stores the level, user, score, turns and replay it is given; display.php answers
/// one line per score of a level, user, score and turns separated by tabs, best first.
/// </summary>
public class ScoreServer
{
    readonly HttpListener listener = new HttpListener();
    readonly List<(string level, string user, int score, int turns, string replay)> scores = new List<(string, string, int, int, string)>();

    public string url { get; }

    public ScoreServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(url);
        listener.Start();
        Task.Run(Serve);
    }

    public void Stop() => listener.Close();

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (HttpListenerException) { return; }
            catch (System.ObjectDisposedException) { return; }
            var q = context.Request.QueryString;
            string answer = string.Empty;
            lock (scores)
            {
                if (context.Request.Url.AbsolutePath == "/addscore.php" && int.TryParse(q["s"], out var score) && int.TryParse(q["t"], out var turns))
                    scores.Add((q["l"], q["u"], score, turns, q["r"]));
                else if (context.Request.Url.AbsolutePath == "/display.php")
                    answer = string.Concat(scores.Where(s => s.level == q["l"]).OrderByDescending(s => s.score).Select(s => s.user + "\t" + s.score + "\t" + s.turns + "\n"));
                else
                    context.Response.StatusCode = 404;
            }
            var bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
