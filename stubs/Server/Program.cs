// Stand-in for the CaldeTo backend API: command line entry point.
// dotnet run --project stubs/Server -- --port 5080 [--seed path/to/seed.json]
using System;
using System.Threading.Tasks;

namespace StubServer
{
    static class Program
    {
        /// <summary>
        /// Starts the server on 127.0.0.1 at the port given with --port and runs until Ctrl+C or SIGTERM.
        /// </summary>
        static async Task Main(string[] args)
        {
            var port = 5080;
            string seed = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[++i]);
                }
                else if (args[i] == "--seed")
                {
                    seed = args[++i];
                }
            }
            await using (var server = await BackendServer.StartAsync(port, seed))
            {
                Console.WriteLine("CaldeTo backend stand-in listening on " + server.ApiUrl + " (Ctrl+C stops it)");
                await server.WaitForShutdownAsync();
            }
        }
    }
}
