/*
 * Builds an HTTP Basic value once, at construction, from user name and password joined by a colon
 * and passed through Base64.Encode; AuthorizationToken returns it unchanged.
 */
namespace Bentley.ConnectionCenter.RestClient
{
	//Supports explicit Login using user and password
	public class BasicLogin : ILogin 
	{
        private string m_token;

        public BasicLogin(string userName, string password) 
		{
			string userPass = Base64.Encode(userName + ":" + password);
            m_token = string.Format("Basic {0}", userPass);
        }

        public string AuthorizationToken 
		{
            get { return m_token; }
		}
	}
}
