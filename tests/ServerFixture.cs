/*
 * xUnit builds one instance per test class that asks for it. The instance starts the echo server
 * when built and stops it on Dispose.
 */
using System;
using System.Net;
using System.Net.Sockets;

// Runs the stand-in server in-process on a free loopback port.
public class ServerFixture : IDisposable
{
    private readonly EchoServer server = new EchoServer();

    public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";

    public ServerFixture()
    {
        server.Start(Url);
    }

    public void Dispose()
    {
        server.Stop();
    }

    /// <summary>
    /// Binding port 0 lets the system choose an unused port, which is read back and released.
    /// </summary>
    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint) listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
