using System.IO;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;

using Serilog;
using JalvaRex.Interface;
using JalvaRex.WebServer.ExtensionMethods;
using JalvaRex.WebServer.Utilities;

namespace JalvaRex.WebServer
{
    /// <summary>
    /// Sets up logging, services and the request pipeline.
    /// </summary>
    public class Startup
    {

        #region - (Private Properties) -

        /// <summary> The inter-process communication class </summary>
        /// <seealso cref="IPC"/>
        private IPC ipc;

        /// <summary> Instantiates and configures <see cref="Command"/> class</summary>
        /// <seealso cref="Command"/>
        private PipeCommandFactory commandFactory;
        #endregion

        #region - (Constructor) -

        /// <summary> Responsible for setting up the web environment </summary>
        /// <param name="configuration">Main App Configuration</param>
        public Startup(IConfiguration configuration)
        {
            // The log rolls at 1 MB and keeps at most two files, so disk use stays bounded.
            var logPath = Path.Combine(Defines.DataPath, "Remote.log");

            Log.Logger = new LoggerConfiguration()
                    .MinimumLevel.Warning()
                    .WriteTo.File(logPath, fileSizeLimitBytes: 1024 * 1024, rollOnFileSizeLimit: true, retainedFileCountLimit: 2)
                    .CreateLogger();

            // Written at Warning level because the minimum level would drop an Information entry.
            Log.Logger.Warning("--- Startup ---");

            Configuration = configuration;
        }
        #endregion

        #region - (Class Properties) -

        /// <summary> Main App Configuration </summary>
        public IConfiguration Configuration { get; }

        #endregion

        #region - (ConfigureServices) -

        /// <summary> Load dependencies and Services </summary>
        /// <param name="services"></param>
        public void ConfigureServices(IServiceCollection services)
        {
            // A single IPC instance is created here and shared as a singleton with the command
            // factory, so every request uses the same connection.
            ipc = new IPC("JalvaRex");

            commandFactory = new()
            {
                IPC = ipc
            };

            services.AddSession(options =>
            {
                // Sessions expire after one minute idle; state in SessionData then resets to its
                // defaults.
                options.IdleTimeout = System.TimeSpan.FromMinutes(1);
                options.Cookie.HttpOnly = true;
                // Marked essential so the session cookie is still set when cookie consent is not
                // given.
                options.Cookie.IsEssential = true;
            });

            services.AddMvc(options => options.EnableEndpointRouting = false);
            services.AddSingleton<IPC>(ipc);
            services.AddSingleton<PipeCommandFactory>(commandFactory);
        }
        #endregion

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        #region - (Configure)-

        /// <summary> Load and configure page handling </summary>
        /// <param name="app">Web session builder</param>
        /// <param name="env">Web environment</param>
        public static void Configure(IApplicationBuilder app, IHostingEnvironment env, Microsoft.Extensions.Logging.ILoggerFactory loggerFactory)
        {
            loggerFactory.AddSerilog();

            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
                app.UseBrowserLink();
                // The status-code middleware is added in both branches; in production it runs
                // before the exception handler is registered.
                app.UseHttpStatusCodeExceptionMiddleware();
            }
            else
            {
                app.UseHttpStatusCodeExceptionMiddleware();
                app.UseExceptionHandler("/Error");
            }

            app.UseStaticFiles();
            // A second static-file provider serves scan thumbnails from the temp folder under the
            // request path used by File2RequestPath.
            app.UseStaticFiles(new StaticFileOptions
            {
                FileProvider = new PhysicalFileProvider(ThumbnailHelper.FilePath),
                RequestPath = new PathString(ThumbnailHelper.RequestPath)
            });

            // Session must come before MVC so controllers and pages can read it.
            app.UseSession();
            app.UseMvcWithDefaultRoute();
        }
        #endregion
    }
}
