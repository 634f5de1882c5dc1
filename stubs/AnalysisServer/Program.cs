// Stands in for the analysis server: starts the TalveTro SOAP service stand-in on 127.0.0.1.
// Usage: dotnet run --project stubs/AnalysisServer -- [--port 5080]
// The connector reaches it through its server URL setting, e.g. http://127.0.0.1:5080/TalveTroWCFService.svc

namespace AnalysisServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = AnalysisServerHost.Start(args);
            Console.WriteLine("Analysis server stand-in listening on " + host.BaseAddress);
            host.App.WaitForShutdown();
        }
    }
}
