/*
 * Starts the web API server used by the tests once for each fixture instance. Unless
 * CYVELIX_WEBAPI_URL names a running server, it builds the project under stubs/CyvelixWebApi with
 * dotnet, starts its DLL on a free loopback port with the news and practice files passed as
 * settings, and polls api/version until that answers. Dispose kills only a process it started.
 * WebApiCollection shares one instance across the classes of its collection, while a class that
 * declares IClassFixture gets its own.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests.CyvelixWebApiClient
{
    /// <summary>
    /// Starts the web API stand-in (stubs/CyvelixWebApi) once for the tests that share it, on a free
    /// loopback port; CYVELIX_WEBAPI_URL names one already started instead.
    /// </summary>
    public sealed class WebApiStandIn : IDisposable
    {
        private readonly Process _server;

        public Uri Uri { get; }

        public WebApiStandIn()
        {
            // When the variable is set, nothing is built or started and _server stays null, so
            // Dispose leaves that server alone.
            var url = Environment.GetEnvironmentVariable("CYVELIX_WEBAPI_URL");
            if (!string.IsNullOrEmpty(url))
            {
                Uri = new Uri(url);
                return;
            }

            Uri = new Uri($"http://127.0.0.1:{FreePort()}/");
            var folder = Path.Combine(RepositoryRoot(), "stubs", "CyvelixWebApi");
            // The build runs to its end before the DLL path below is used.
            using (var build = Process.Start(Dotnet($"build \"{Path.Combine(folder, "CyvelixWebApi.csproj")}\" -nologo -v q")))
            {
                // Output is read and discarded so that the redirected pipes do not fill up and
                // block the child.
                build.OutputDataReceived += (s, e) => { };
                build.ErrorDataReceived += (s, e) => { };
                build.BeginOutputReadLine();
                build.BeginErrorReadLine();
                build.WaitForExit();
            }
            var dll = Path.Combine(folder, "bin", "Debug", "net10.0", "CyvelixWebApi.dll");
            // The news the editors of the news server would have written (read by 025's tests).
            var news = Path.Combine(RepositoryRoot(), "tests", "Manager_Dynamik", "news.json");
            // The practice's records, the small file beside the stand-in.
            var practice = Path.Combine(folder, "practice.json");
            // TrimEnd drops the trailing slash for --urls. The two extra arguments are
            // configuration keys that give the server the paths of the news and practice files.
            _server = Process.Start(Dotnet($"\"{dll}\" --urls {Uri.AbsoluteUri.TrimEnd('/')} --Dynamik:News=\"{news}\" --Cyvelix:Practice=\"{practice}\""));
            _server.OutputDataReceived += (s, e) => { };
            _server.ErrorDataReceived += (s, e) => { };
            _server.BeginOutputReadLine();
            _server.BeginErrorReadLine();

            // Polls every half second for up to two minutes, and stops early with an exception if
            // the process has exited.
            var deadline = DateTime.UtcNow.AddMinutes(2);
            while (!Answers(Uri))
            {
                if (_server.HasExited || DateTime.UtcNow > deadline)
                    throw new InvalidOperationException("Le serveur de remplacement de la WebApi n'a pas démarré");
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// A loopback address where nothing listens, for the "server down" cases.
        /// </summary>
        public static Uri NobodyListening() => new Uri($"http://127.0.0.1:{FreePort()}/");

        /// <summary>
        /// The machine's dotnet, without the build variables of the test host around it.
        /// </summary>
        private static ProcessStartInfo Dotnet(string arguments)
        {
            var info = new ProcessStartInfo("dotnet", arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // The keys are copied into an ArrayList first because removing entries while
            // enumerating the live collection would throw.
            foreach (var name in new System.Collections.ArrayList(info.EnvironmentVariables.Keys))
            {
                // Every variable whose name starts with MSBuild, in any letter case, is removed so
                // the test host's build settings do not reach the child dotnet.
                if (((string)name).StartsWith("MSBuild", StringComparison.OrdinalIgnoreCase))
                    info.EnvironmentVariables.Remove((string)name);
            }
            return info;
        }

        private static int FreePort()
        {
            // Port 0 lets the operating system pick a free port; the listener stops at once so the
            // port can be handed to the server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static bool Answers(Uri uri)
        {
            try
            {
                // A non-success status, a refused connection or the two-second timeout all give
                // false, so the caller simply polls again.
                using (var client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(2) })
                    return client.GetAsync(new Uri(uri, "api/version")).Result.IsSuccessStatusCode;
            }
            catch
            {
                return false;
            }
        }

        private static string RepositoryRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test binaries' folder to the first folder containing
            // stubs/CyvelixWebApi; past the root, dir becomes null and the method throws.
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs", "CyvelixWebApi")))
                dir = dir.Parent;
            return dir?.FullName ?? throw new DirectoryNotFoundException("stubs/CyvelixWebApi");
        }

        public void Dispose()
        {
            if (_server != null && !_server.HasExited)
            {
                _server.Kill();
                // Waits up to five seconds for the killed process to exit.
                _server.WaitForExit(5000);
            }
        }
    }

    [CollectionDefinition(Name)]
    public class WebApiCollection : ICollectionFixture<WebApiStandIn>
    {
        /// <summary>
        /// The name that the Collection attributes of the sharing test classes refer to.
        /// </summary>
        public const string Name = "WebApi stand-in";
    }
}
