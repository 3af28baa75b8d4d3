/*
 * Sends HTTP calls relative to one server address through a single Request instance, which every
 * call shares along with its logger. Each call starts from the caller's headers or, when none are
 * given, from DefaultHeaders. It copies them, adds the Login token under Authorization when a
 * login is set, resolves the path against ServerUri and hands everything to Request.MakeRequest.
 * DoGet, DoDelete, DoPost and DoPut only fix the method name. ServerUri must be set before any
 * call, since the parameterless constructor leaves it null.
 */
using System;
using System.Collections.Generic;
using System.Net;

using Common.Logging;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Bentley.ConnectionCenter.RestClient {
    public class Session
    {
        private Request request;

        public ILogin Login
        {
            get;
            set;
        }

        public Uri ServerUri
        {
            get; 
            set;
        }

        public ILog Logger
        {
            get
            {
                return request.Logger;
            }
            set
            {
                this.request.Logger = value;
            }
        }

        public Dictionary<string, string> DefaultHeaders
        {
            get;
            set;
        }

        public Session()
        {
            this.request = new Request();
            // Every call passes a non-null dictionary to Request, so Request sets Content-Length
            // from the payload size unless the dictionary names one itself.
            this.DefaultHeaders = new Dictionary<string, string> { { "Content-Type", "application/json" } };
        }

        /// <summary>
        /// A trailing slash is added so relative paths extend the base path: ".../api" plus "items"
        /// gives ".../api/items" rather than ".../items".
        /// </summary>
        public Session(string url, ILogin login=null, ILog logger=null)
            : this(new Uri(url + (url.EndsWith("/")? "" : "/")), login, logger)
        {
        }

        public Session(Uri uri, ILogin login = null, ILog logger=null)
            : this()
        {
            this.ServerUri = uri;
            this.Login = login;
            this.request.Logger = logger;
        }

        private Dictionary<string, string> AddAuthorizationToHeaders(Dictionary<string, string> headers)
        {
            if (this.Login != null)
            {
                headers["Authorization"] = this.Login.AuthorizationToken;
            }

            return headers;
        }

        public Response Request(string urlPath, object payload=null, string method=null, Dictionary<string, string> headers = null)
		{
			if(headers == null) {
				// Add default headers only if no headers are found. This allows client to overwrite session class requests.
				headers = DefaultHeaders;
			}

			// The Authorization entry goes onto a copy for this call only, so DefaultHeaders and
			// the caller's dictionary are left as they were.
			headers = AddAuthorizationToHeaders(new Dictionary<string, string>(headers, headers.Comparer));

            // A urlPath that starts with "/" replaces the whole base path, so "/items" against
            // ".../api/" resolves to the server root plus "items".
            Uri requestUri = new Uri(ServerUri, urlPath);

			return request.MakeRequest(requestUri, payload, method, headers);
        }

        public Response DoGet(string urlPath, object payload = null, Dictionary<string, string> headers = null)
        {
            return this.Request(urlPath, payload, "GET", headers);
        }

        public Response DoDelete(string urlPath, object payload = null, Dictionary<string, string> headers = null)
        {
            return this.Request(urlPath, payload, "DELETE", headers);
        }

        public Response DoPost(string urlPath, object payload = null, Dictionary<string, string> headers = null)
        {
            return this.Request(urlPath, payload, "POST", headers);
        }

        public Response DoPut(string urlPath, object payload = null, Dictionary<string, string> headers = null)
        {
            return this.Request(urlPath, payload, "PUT", headers);
        }
    }
}
