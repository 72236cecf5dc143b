using System;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;

namespace JalvaRex.WebServer.Middleware
{
    /// <summary>
    /// Custom Exception that can be used to specify the StatusCode.
    /// An Exception will not lead always to InternalServerError (500).
    /// If the specification requires that for some reason always a special statuscode is returned throw this exception.
    /// </summary>
    public class HttpStatusCodeException : Exception
    {
        public int StatusCode { get; set; }
        public string ContentType { get; set; } = @"text/plain";

        public HttpStatusCodeException(int statusCode)
            : base()
        {
            StatusCode = statusCode;
        }

        public HttpStatusCodeException(int statusCode, string message)
            : base(message)
        {
            StatusCode = statusCode;
        }

        /// <summary>
        /// The inner exception's full ToString text, including its stack trace, becomes the
        /// response body.
        /// </summary>
        public HttpStatusCodeException(int statusCode, Exception inner)
            : this(statusCode, inner.ToString()) { }

        /// <summary>
        /// The JSON text of the error object becomes the message, and the content type is switched
        /// to JSON after the chained constructor runs.
        /// </summary>
        public HttpStatusCodeException(int statusCode, JObject errorObject)
            : this(statusCode, errorObject.ToString())
        {
            ContentType = @"application/json";
        }
    }
}
