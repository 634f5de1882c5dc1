// Stands in for the analysis server that hosts the TalveTro WCF service (ITalveTroWCFService).
// A plain ASP.NET Core app bound to 127.0.0.1 that answers, as SOAP 1.1 (basicHttpBinding), the
// operations the connector calls for its jobs (see TalveTroService), from the data of StandInData.

using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace AnalysisServer
{
    /// <summary>
    /// A running stand-in: the web app and the address the connector is to be pointed at.
    /// </summary>
    public sealed class AnalysisServerHost : IAsyncDisposable
    {
        public const string ServicePath = "/TalveTroWCFService.svc";

        /// <summary>
        /// The service path the program's connection manager gives a new server entry; answered too.
        /// </summary>
        public const string DefaultServicePath = "/TalveTroWCF/TalveTroWCFService";

        private AnalysisServerHost(WebApplication app, string baseAddress, TalveTroService service)
        {
            App = app;
            BaseAddress = baseAddress;
            Service = service;
        }

        public WebApplication App { get; }

        /// <summary>
        /// e.g. http://127.0.0.1:5080
        /// </summary>
        public string BaseAddress { get; }

        /// <summary>
        /// The URL the connector's server setting takes.
        /// </summary>
        public string ServiceUrl => BaseAddress + ServicePath;

        public TalveTroService Service { get; }

        /// <summary>
        /// Starts the stand-in on 127.0.0.1. "--port N" (or the setting Port) picks the port;
        /// port 0 takes a free one. Its data come from the file the setting Data names (default:
        /// StandInData.json beside the program); the users of the setting Users may log in too, with
        /// the file's default rights. The database name comes from Database (default: Demo), the
        /// folder of the repository files from Repository (default: Repository beside the program),
        /// the folder the server file browser lists from Files (default: the repository folder).
        /// </summary>
        public static AnalysisServerHost Start(string[] args)
        {
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            var port = builder.Configuration.GetValue<int?>("port") ?? builder.Configuration.GetValue<int?>("Port") ?? 5080;
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            builder.Logging.ClearProviders();

            var users = builder.Configuration.GetSection("Users").GetChildren().Select(c => c.Value);
            var data = StandInData.Load(builder.Configuration["Data"] ?? Path.Combine(AppContext.BaseDirectory, StandInData.DefaultFileName), users);
            var service = new TalveTroService(data, builder.Configuration["Database"] ?? "Demo",
                builder.Configuration["Repository"] ?? Path.Combine(AppContext.BaseDirectory, "Repository"));
            service.FilesFolder = builder.Configuration["Files"];
            var app = builder.Build();
            app.MapPost(ServicePath, service.HandleAsync);
            app.MapPost(DefaultServicePath, service.HandleAsync);
            app.Start();

            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new AnalysisServerHost(app, address.TrimEnd('/'), service);
        }

        public async ValueTask DisposeAsync()
        {
            await App.StopAsync();
            await App.DisposeAsync();
        }
    }
}
