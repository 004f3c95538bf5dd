// Replacement for the notification feed server, which can't be had: serves
// notifications/index.php?appID=N from the stored JSON list lists/N.json, 404 for an unknown appID,
// on 127.0.0.1 only.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public static class NoticeServer
{
    /// <summary>dotnet run --project stubs/NoticeServer -- [PORT] [LISTS FOLDER]</summary>
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        string lists = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "lists");
        Start(port, lists);
        Console.WriteLine("Notice server on http://127.0.0.1:" + port + "/notifications/index.php?appID=N, lists from " + lists);
        Console.WriteLine("Press Enter to stop.");
        if (Console.ReadLine() == null) Task.Delay(-1).Wait();   // no console: serve until killed
    }

    public static HttpListener Start(int port, string lists)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                Answer(context, lists);
            }
        });
        return listener;
    }

    static void Answer(HttpListenerContext context, string lists)
    {
        var request = context.Request;
        string appID = request.QueryString["appID"];
        string file = appID != null && int.TryParse(appID, out int id) ? Path.Combine(lists, id + ".json") : null;
        var response = context.Response;
        if (request.Url.AbsolutePath == "/notifications/index.php" && file != null && File.Exists(file))
        {
            var body = Encoding.UTF8.GetBytes(File.ReadAllText(file));
            response.ContentType = "application/json";
            response.OutputStream.Write(body, 0, body.Length);
        }
        else
        {
            response.StatusCode = 404;
        }
        Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + response.StatusCode);
        response.Close();
    }
}
