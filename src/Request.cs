using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;

using Common.Logging;

namespace Bentley.ConnectionCenter.RestClient {
    /// <summary>
    /// Creates HTTP requests.
    /// </summary>
    public class Request {
		#region Properties
		public bool AutoRedirect 
		{
			get;
			set;
		}

		public ILog Logger
		{
			get;
			set;
		}

        #endregion

        #region Methods

        /// <summary>
        /// DefaultConnectionLimit is process-wide, so creating any Request changes the limit for
        /// every other connection in the process.
        /// </summary>
        public Request() {
			// Controls number of concurrent connections to same server
			ServicePointManager.DefaultConnectionLimit = 48;
			this.AutoRedirect = true;
		}

		public Response MakeRequest(string url, object payload = null, string method = null, Dictionary<string, string> headers = null, int timeout = 60000) {
			Uri uri = new Uri(url);

			return this.MakeRequest(uri, payload, method, headers, timeout);
		}

		// Makes the request and returns the response
		public Response MakeRequest(Uri uri, object payload = null, string method = null, Dictionary<string, string> headers = null, int timeout = 60000) {
			#region Prepare payload and headers
			byte[] bytes = null;
			if(payload != null) {
				if(payload is string) {
					// Convert string payload to UTF8 bytes
					UTF8Encoding utf8 = new UTF8Encoding();
					bytes = utf8.GetBytes(payload as string);
				} else if(payload is byte[]) {
					bytes = payload as byte[];
				} else {
					// Only string and byte[] payloads are accepted; anything else throws before
					// any request is built.
					throw new Exception("Unsupported object type");
				}
			}
			#endregion

			HttpWebRequest request = (HttpWebRequest) HttpWebRequest.Create(uri);

			//Set Redirection
			request.AllowAutoRedirect = AutoRedirect;

			// Prepare method, payload, headers & timeout
			if(method == null) {
				// Default for payload == null will be GET and default for payload != null will be PUT/POST method
				method = (payload == null) ? "GET" : "POST";
			}
            request.Method = method;

            request.UserAgent = "Bentley-CONNECT-ApiTest";

            // Set agent in a way that administrators can track usage
            request.UserAgent += " (" + Environment.MachineName + ")";
			request.Timeout = timeout;

			if(headers != null) {
				foreach(KeyValuePair<string, string> entry in headers) {
					switch(entry.Key) {
						case "Content-Type":
						request.ContentType = entry.Value;
						break;
						case "Content-Length":
						// Int64.Parse throws when the value is not a whole number.
						request.ContentLength = Int64.Parse(entry.Value);
						break;
						case "Range":
						// Character '-' denotes multipart byte ranges. For parsing this is assumed to be part of a single byte range.
						// If a segment end index points out of range then server responds with greatest end index - not bad (it seems the case in range end is greater than actual length)
						// If a segment start index points out of range then server responds with 'Requested Range Not Satisfiable'
						string range = entry.Value;
						// Takes the digits between '=' and the first '-' as the start offset, so
						// "bytes=500-999" gives 500; the digits after the '-', if any, give the end. A value without
						// '=' or '-' makes Substring or Int64.Parse throw.
						long startValue = Int64.Parse(range.Substring(range.IndexOf('=') + 1, range.IndexOf('-') - range.IndexOf('=') - 1));
						string endValue = range.Substring(range.IndexOf('-') + 1);
						// Without an end, AddRange asks for everything from the start offset to
						// the end of the resource.
						if(endValue.Length > 0) {
							request.AddRange(startValue, Int64.Parse(endValue));
						} else {
							request.AddRange(startValue);
						}
						break;
						case "Accept":
						request.Accept = entry.Value;
						break;
						case "Referer":
						request.Referer = entry.Value;
						break;
						case "AllowAutoRedirect":
						// A per-call header overrides the AutoRedirect property for this request
						// only.
						request.AllowAutoRedirect = Convert.ToBoolean(entry.Value);
						break;
						default:
						request.Headers.Add(entry.Key, entry.Value);
						break;
					}
				}
			}

			// If "Content-Length" is not specified, set it from the payload size.
			if(headers != null && !headers.ContainsKey("Content-Length")) {
				// Runs only when a headers dictionary was passed, so a call with null headers
				// leaves ContentLength unset.
				request.ContentLength = (bytes == null) ? 0 : bytes.Length;
			}

			// The payload is logged as UTF-8 text even when it came in as a byte array.
			if(Logger != null && Logger.IsDebugEnabled && bytes != null) {
				Logger.DebugFormat("Request payload: {0}", Encoding.UTF8.GetString(bytes, 0, bytes.Length));
			}

			// Initiate request - send any payload and receive response
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			{
				// Write the payload to the request stream.
				if(payload != null && bytes.Length > 0) {
					// Opening the request stream sends the headers, so every header and the
					// content length must be set before this.
					using(Stream stream = request.GetRequestStream()) {
						stream.Write(bytes, 0, bytes.Length);
					}
				}

				// Create the response.
				return new Response(request, stopwatch, Logger);
			}
		}
		#endregion
	}
}
