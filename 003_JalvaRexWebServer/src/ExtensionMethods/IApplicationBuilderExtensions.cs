/*
 * Registers HttpStatusCodeExceptionMiddleware, so it catches HttpStatusCodeException thrown by
 * components added after it.
 */
using Microsoft.AspNetCore.Builder;
using JalvaRex.WebServer.Middleware;

namespace JalvaRex.WebServer.ExtensionMethods
{
    public static class IApplicationBuilderExtensions
    {
        public static IApplicationBuilder UseHttpStatusCodeExceptionMiddleware(this IApplicationBuilder builder)
            => builder.UseMiddleware<HttpStatusCodeExceptionMiddleware>();
    }
}
