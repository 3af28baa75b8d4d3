/*
 * Tests Request.MakeRequest against the echo server. Its reply is the request line, each header as
 * name, colon and value, a blank line, then the body. Asserting on Content therefore checks
 * exactly what was sent.
 */
using System;
using System.Collections.Generic;

using Bentley.ConnectionCenter.RestClient;
using Xunit;

public class RequestTests : IClassFixture<ServerFixture>
{
    private readonly string url;

    public RequestTests(ServerFixture server)
    {
        url = server.Url;
    }

    [Fact]
    public void BytePayloadGoesAsItIsWithMappedHeaders()
    {
        var headers = new Dictionary<string, string>
        {
            { "Accept", "text/plain" },
            { "Referer", "http://example.test/" },
            { "X-Custom", "yes" },
        };

        // The byte array goes out unchanged, so the echo ends with AB right after the blank line.
        Response response = new Request().MakeRequest(url + "raw", new byte[] { 0x41, 0x42 }, "PUT", headers);

        Assert.StartsWith("PUT /raw\n", response.Content);
        Assert.Contains("\nAccept: text/plain\n", response.Content);
        Assert.Contains("\nReferer: http://example.test/\n", response.Content);
        Assert.Contains("\nX-Custom: yes\n", response.Content);
        Assert.EndsWith("\n\nAB", response.Content);
    }

    [Fact]
    public void MethodDefaultsToGetWithoutPayloadAndPostWithOne()
    {
        Request request = new Request();

        Assert.StartsWith("GET /raw\n", request.MakeRequest(new Uri(url + "raw")).Content);
        Assert.StartsWith("POST /raw\n", request.MakeRequest(new Uri(url + "raw"), "x").Content);
    }

    [Fact]
    public void UnsupportedPayloadTypeThrows()
    {
        // An int payload is rejected with a plain Exception. Assert.Throws needs that exact type
        // and would fail on a subclass.
        Exception error = Assert.Throws<Exception>(() => new Request().MakeRequest(url + "raw", 42));

        Assert.Equal("Unsupported object type", error.Message);
    }
}
