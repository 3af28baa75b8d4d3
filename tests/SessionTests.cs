/*
 * Exercises Session against the echo server with a Basic login: each verb's request line,
 * authorization and default JSON content type, then clearing the login, then Debug logging. xUnit
 * makes a new class instance per test, so each test gets its own Session.
 */
using System.Collections.Generic;

using Bentley.ConnectionCenter.RestClient;
using Common.Logging;
using Common.Logging.Simple;
using Xunit;

public class SessionTests : IClassFixture<ServerFixture>
{
    private readonly Session session;

    public SessionTests(ServerFixture server)
    {
        session = new Session(server.Url + "api", new BasicLogin("user", "pass"));
    }

    [Fact]
    public void CallsReachThePathWithMethodAuthorizationDefaultContentTypeAndBody()
    {
        // The calls run in initializer order, and each key is the verb expected on that echo's
        // first line.
        var responses = new Dictionary<string, Response>
        {
            { "POST", session.DoPost("items/1", "{\"n\": 1}") },
            { "GET", session.DoGet("items/1") },
            { "PUT", session.DoPut("items/1", "{\"n\": 2}") },
            { "DELETE", session.DoDelete("items/1") },
        };
        foreach (var call in responses)
        {
            Assert.Equal(200, (int) call.Value.StatusCode);
            Assert.StartsWith(call.Key + " /api/items/1\n", call.Value.Content);
            Assert.Contains("\nAuthorization: Basic dXNlcjpwYXNz\n", call.Value.Content);
            Assert.Contains("\nContent-Type: application/json\n", call.Value.Content);
        }
        Assert.EndsWith("\n\n{\"n\": 1}", responses["POST"].Content);
        Assert.EndsWith("\n\n{\"n\": 2}", responses["PUT"].Content);
    }

    [Fact]
    public void AuthorizationIsNotKeptAfterLoginIsCleared()
    {
        session.DoGet("first");
        // Clearing Login after a call that sent authorization must leave only Content-Type among
        // the default headers, so no Authorization lingers.
        session.Login = null;

        Assert.DoesNotContain("\nAuthorization:", session.DoGet("second").Content);
        Assert.Equal(new[] { "Content-Type" }, session.DefaultHeaders.Keys);
    }

    [Fact]
    public void DebugLoggerHoldsThePayloadAndTheResponse()
    {
        CapturingLoggerFactoryAdapter adapter = new CapturingLoggerFactoryAdapter();
        // Debug level lets both the payload message and Response's debug line be captured, in that
        // order.
        CapturingLogger logger = (CapturingLogger) adapter.GetLogger("test");
        logger.CurrentLogLevel = LogLevel.Debug;
        session.Logger = logger;

        Response response = session.DoPost("log", "hello");

        Assert.Equal("Request payload: hello", logger.LoggerEvents[0].RenderedMessage);
        Assert.Contains(response.Content, logger.LoggerEvents[1].RenderedMessage);
    }
}
