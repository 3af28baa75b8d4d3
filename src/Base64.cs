using System;
using System.Text;

namespace Bentley.ConnectionCenter.RestClient
{
	// Base64 of the UTF-8 bytes of a text, as Basic authorization sends it.
	public static class Base64
	{
		public static string Encode(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}
	}
}
