// A stand-in for the REST server the library calls: it answers every request with an echo of it.
// Usage: EchoServer PORT  (listens on http://127.0.0.1:PORT/ until stopped)
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class EchoServer
{
    private readonly HttpListener listener = new HttpListener();

    public static void Main(string[] args)
    {
        new EchoServer().Start("http://127.0.0.1:" + args[0] + "/");
        Console.WriteLine("Echo server on http://127.0.0.1:" + args[0] + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start(string prefix)
    {
        listener.Prefixes.Add(prefix);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // Stopped.
                }
                Answer(context);
            }
        }) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    private static void Answer(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        HttpListenerResponse response = context.Response;
        string path = request.Url.AbsolutePath;
        if (path.EndsWith("/redirect"))
        {
            response.StatusCode = 302;
            response.RedirectLocation = path.Substring(0, path.Length - "/redirect".Length);
            response.Close();
            return;
        }

        StringBuilder head = new StringBuilder(request.HttpMethod + " " + request.RawUrl + "\n");
        foreach (string name in request.Headers.AllKeys)
        {
            head.Append(name + ": " + request.Headers[name] + "\n");
        }
        MemoryStream echo = new MemoryStream();
        echo.Write(Encoding.UTF8.GetBytes(head.Append("\n").ToString()));
        request.InputStream.CopyTo(echo);
        byte[] body = echo.ToArray();

        string range = request.Headers["Range"];
        if (range != null && range.StartsWith("bytes="))
        {
            string[] ends = range.Substring("bytes=".Length).Split('-');
            int start = int.Parse(ends[0]);
            int end = ends[1] == "" ? body.Length - 1 : Math.Min(int.Parse(ends[1]), body.Length - 1);
            response.StatusCode = start < body.Length ? 206 : 416;
            body = start < body.Length ? body[start..(end + 1)] : new byte[0];
        }
        response.ContentType = "text/plain";
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body);
        response.Close();
    }
}
