using GalaSoft.MvvmLight.Ioc;
using Microsoft.AspNetCore.Builder;
using PodoChallenge.Services;
using PodoServer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PodoChallenge.Tests
{
    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    public class ServerFixture : IDisposable
    {
        readonly WebApplication server;

        public ServerFixture()
        {
            // Port 0 lets the system pick a free port. The real address is read from Urls after
            // the server has started.
            server = ChallengeServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
            server.StartAsync().Wait();
            // Tests append paths such as "api/Teams/90", so the trailing slash is required.
            Environment.SetEnvironmentVariable("PODO_SERVER_URL", server.Urls.First() + "/");
        }

        public static void RegisterServices()
        {
            // Reset empties the container first, so calling this again registers into a clean
            // container.
            SimpleIoc.Default.Reset();
            SimpleIoc.Default.Register<IPodoService, PodoService>();
            SimpleIoc.Default.Register<ICryptoService, CryptoService>();
        }

        public void Dispose() => server.StopAsync().Wait();
    }
}
