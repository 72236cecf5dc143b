using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace JalvaRex.WebServer.Middleware
{
    /// <summary>
    /// This middleware will take hold of a <see cref="HttpStatusCodeException"/>
    /// and convert the data into a clean response.
    /// </summary>
    public class HttpStatusCodeExceptionMiddleware
    {
        private readonly RequestDelegate _next;

        /// <param name="next">
        /// The application's request delegate. For more information see:
        /// https://docs.microsoft.com/en-us/aspnet/core/fundamentals/middleware?view=aspnetcore-2.0#create-a-middleware-pipeline-with-iapplicationbuilder
        /// </param>
        public HttpStatusCodeExceptionMiddleware(RequestDelegate next)
        {
            // A missing next delegate is reported as a status code exception with status 400
            // instead of a plain ArgumentNullException.
            _next = next ?? throw new HttpStatusCodeException(
                    (int)HttpStatusCode.BadRequest,
                    new ArgumentNullException(nameof(next)));
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                await _next(context);
            }
            catch (HttpStatusCodeException ex)
            {
                // Once headers are sent, the status and body can no longer be replaced, so the
                // exception is rethrown to the outer handlers.
                if (context.Response.HasStarted)
                {
                    Console.WriteLine("The response has already started, the http status code middleware will not be executed.");
                    throw;
                }

                // Clear drops any buffered output and headers before the exception's status,
                // content type and message are written.
                context.Response.Clear();
                context.Response.StatusCode = ex.StatusCode;
                context.Response.ContentType = ex.ContentType;
                await context.Response.WriteAsync(ex.Message);
            }
        }
    }
}
