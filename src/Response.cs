/*
 * Turns an HttpWebRequest into a finished answer. The constructor waits for the response and
 * copies its whole body into memory. It then records the status, headers, raw bytes, UTF-8 text
 * and elapsed time. An error status becomes an ordinary Response, while a failure that yields no
 * response still throws. The stopwatch passed in is stopped only after the body is read, so
 * Elapsed runs until the end of reading.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;

using Common.Logging;

namespace Bentley.ConnectionCenter.RestClient {
    /// <summary>
    /// The server's answer to a request, read in full.
    /// </summary>
    public class Response
    {
        public HttpStatusCode StatusCode
        {
            get;
            private set;
        }

        public WebHeaderCollection Headers
        {
            get;
            private set;
        }

        public byte[] Bytes
        {
            get;
            private set;
        }

        public string Content
        {
            get;
            private set;
        }

        public TimeSpan Elapsed
        {
            get;
            private set;
        }

        public Response(HttpWebRequest request, Stopwatch stopwatch, ILog logger)
        {
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse) request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                // An error status (404, 416 ...) is still the server's answer.
                response = (HttpWebResponse) e.Response;
            }

            // Disposing the response after the copy releases it, and Bytes stays usable because
            // the body was copied into its own array.
            using (response)
            using (MemoryStream body = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(body);
                this.StatusCode = response.StatusCode;
                this.Headers = response.Headers;
                this.Bytes = body.ToArray();
            }
            stopwatch.Stop();
            this.Elapsed = stopwatch.Elapsed;
            // Content is always decoded as UTF-8, whatever charset the server declares, and Bytes
            // keeps the undecoded data.
            this.Content = Encoding.UTF8.GetString(this.Bytes);

            // The message is formatted only when a logger is given and Debug is enabled.
            if (logger != null && logger.IsDebugEnabled)
            {
                logger.DebugFormat("Response {0} in {1} ms: {2}", (int) this.StatusCode, this.Elapsed.TotalMilliseconds, this.Content);
            }
        }
    }
}
