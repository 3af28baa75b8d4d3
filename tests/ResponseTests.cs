/*
 * Checks how Response keeps range, redirect and error answers from the echo server, reached
 * through a Session rooted at api/. It also checks that a port with no listener gives a
 * WebException.
 */
using System.Collections.Generic;
using System.Net;

using Bentley.ConnectionCenter.RestClient;
using Xunit;

public class ResponseTests : IClassFixture<ServerFixture>
{
    private readonly Session session;

    public ResponseTests(ServerFixture server)
    {
        session = new Session(server.Url + "api/");
    }

    [Fact]
    public void RangeBeyondTheEndComesBackAs416()
    {
        // The echo is far shorter than 100000 bytes, so the server answers 416, and Response keeps
        // that answer instead of throwing.
        Response response = session.DoGet("file", null, new Dictionary<string, string> { { "Range", "bytes=100000-" } });

        Assert.Equal(HttpStatusCode.RequestedRangeNotSatisfiable, response.StatusCode);
    }

    [Fact]
    public void RangeWithAnEndComesBackWithExactlyThoseBytes()
    {
        Response response = session.DoGet("file", null, new Dictionary<string, string> { { "Range", "bytes=4-8" } });

        Assert.Equal(HttpStatusCode.PartialContent, response.StatusCode);
        // Bytes 4 to 8 are inclusive, so five come back.
        Assert.Equal(5, response.Bytes.Length);
    }

    [Fact]
    public void RedirectIsFollowedUnlessTurnedOff()
    {
        Response followed = session.DoGet("file/redirect");
        // The test expects an AllowAutoRedirect entry of false to stop following, leaving the 302
        // and its Location.
        Response kept = session.DoGet("file/redirect", null, new Dictionary<string, string> { { "AllowAutoRedirect", "false" } });

        Assert.StartsWith("GET /api/file\n", followed.Content);
        Assert.Equal(HttpStatusCode.Found, kept.StatusCode);
        Assert.Equal("/api/file", kept.Headers["Location"]);
    }

    [Fact]
    public void NoAnswerThrows()
    {
        // FreePort gives a port that was just released, so nothing answers there and no response
        // exists to wrap.
        Assert.Throws<WebException>(() => new Request().MakeRequest("http://127.0.0.1:" + ServerFixture.FreePort() + "/"));
    }
}
