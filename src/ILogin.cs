/*
 * Exposes one read-only token, which Session copies into the Authorization header of each request.
 */
namespace Bentley.ConnectionCenter.RestClient
{
	public interface ILogin
	{
		string AuthorizationToken { get; }
	}
}
