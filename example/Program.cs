// Calls a REST server with a Session: dotnet run --project example -- URL [USER PASSWORD]
using System;
using System.Text;

using Bentley.ConnectionCenter.RestClient;
using Common.Logging;
using Common.Logging.Simple;

public class ConsoleLogger : AbstractSimpleLogger
{
    /// <summary>
    /// Names the log Example and sets Debug as the lowest level written. It shows the level but not
    /// the date, time or log name.
    /// </summary>
    public ConsoleLogger()
        : base("Example", LogLevel.Debug, true, false, false, null)
    {
    }

    /// <summary>
    /// FormatOutput builds one line from the level, message and any exception, and that line goes
    /// to the console.
    /// </summary>
    protected override void WriteInternal(LogLevel level, object message, Exception exception)
    {
        StringBuilder line = new StringBuilder();
        FormatOutput(line, level, message, exception);
        Console.WriteLine(line);
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // Missing user and password arguments fall back to user and pass, but args[0] is read
        // unguarded, so a run with no URL throws.
        ILogin login = new BasicLogin(args.Length > 1 ? args[1] : "user", args.Length > 2 ? args[2] : "pass");
        Session session = new Session(args[0], login, new ConsoleLogger());
        // The array initializer makes the calls in order, so the item is created, read, replaced
        // and then deleted.
        Response[] responses =
        {
            session.DoPost("items", "{\"name\": \"first\"}"),
            session.DoGet("items/1"),
            session.DoPut("items/1", "{\"name\": \"second\"}"),
            session.DoDelete("items/1"),
        };
        foreach (Response response in responses)
        {
            Console.WriteLine("{0} in {1} ms:\n{2}", (int) response.StatusCode, response.Elapsed.TotalMilliseconds, response.Content);
        }
    }
}
