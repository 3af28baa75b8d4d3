/*
 * Checks that BasicLogin's token is Basic, a space, then a fixed Base64 value.
 */
using Bentley.ConnectionCenter.RestClient;
using Xunit;

public class BasicLoginTests
{
    [Fact]
    public void TokenIsBasicWithBase64OfUserColonPassword()
    {
        Assert.Equal("Basic dXNlcjpwYXNz", new BasicLogin("user", "pass").AuthorizationToken);
    }
}
