using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using KorvexServer;
using Microsoft.AspNetCore.Builder;
using RenvaLix.Entities;
using RenvaLix.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenvaLix.Tests
{
    /// <summary>
    /// The company's servers stand-in, started once on a free loopback port before anything reads WebServiceUrls,
    /// and a fresh phone for each test (its own data folder), driven with the phone stand-in's own commands.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        public static KorvexState Server;
        static WebApplication serverApp;
        static readonly string ServerUrl;
        static readonly StringWriter Output = new StringWriter();
        static readonly string ServerData = Path.Combine(Path.GetTempPath(), "korvex-tests-" + Guid.NewGuid());

        static PhoneTest()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ServerUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            Environment.SetEnvironmentVariable("KORVEX_SERVER", ServerUrl);
            StartServer();
            Console.SetOut(TextWriter.Synchronized(Output));
        }

        /// <summary>A new server on the same address and data folder, as a new run of stubs/start.</summary>
        protected static void StartServer()
        {
            // Off the phone's main loop, which is this thread's synchronization context. The task reads and sets no
            // static of this class: the first call comes from its static constructor, which would block the task.
            var (oldApp, url, data) = (serverApp, ServerUrl, ServerData);
            (serverApp, Server) = Task.Run(async () =>
            {
                if (oldApp != null)
                    await oldApp.StopAsync();
                var app = KorvexServerApp.Build(new[] { "--urls", url, "--data", data }, out var state);
                await app.StartAsync();
                return (app, state);
            }).Result;
        }

        protected Phone phone;
        int outputStart;

        protected PhoneTest()
        {
            Environment.SetEnvironmentVariable("RENVALIX_DATA", Path.Combine(Path.GetTempPath(), "renvalix-tests-" + Guid.NewGuid()));
            NewProcess();
        }

        /// <summary>A new phone starts a new process: no cookies from an earlier session.</summary>
        protected static void NewProcess()
        {
            UserCookies.CookieContainer = new CookieContainer();
            App.GlobalCookieContainer = UserCookies.CookieContainer;
        }

        protected static string DataFolder => PhoneSetup.DataFolder;

        protected void Start(string runtimePlatform = "Android")
        {
            outputStart = Output.GetStringBuilder().Length;
            phone = Phone.Start(runtimePlatform);
        }

        /// <summary>Runs the commands as the user types them; the printed lines since then, and the screen.</summary>
        protected string Do(params string[] commands)
        {
            foreach (var command in commands)
                phone.Execute(command);
            if (commands.Length == 0)
                phone.RunUntilIdle();
            return Printed() + phone.Screen();
        }

        /// <summary>Runs the commands with the servers gone, as with no network; a new server comes back after them.</summary>
        protected string DoWithoutServers(params string[] commands)
        {
            var app = serverApp;
            Task.Run(() => app.StopAsync()).Wait();
            try
            {
                return Do(commands);
            }
            finally
            {
                StartServer();
            }
        }

        /// <summary>What was printed (toasts, intents, outbox, activities) since the last call.</summary>
        protected string Printed()
        {
            var all = Output.ToString();
            var printed = all.Substring(outputStart);
            outputStart = all.Length;
            return printed;
        }

        protected string Screen => phone.Screen();

        /// <summary>The last code the outbox holds for the user, read as the user reads the message.</summary>
        protected static string LastCode(string username) =>
            File.ReadLines(Path.Combine(ServerData, "outbox.txt")).Last(l => l.Contains("\\" + username + "\t")).Split(' ').Last();

        /// <summary>Signs a user in and activates by e-mail: the home menu is shown.</summary>
        protected void SignInAndActivate(string username = "budi", string password = "Rahasia123", int domain = 0)
        {
            Start();
            Do("type EntryUsername " + username, "type EntryPassword " + password, "pick PickerDomain " + domain, "tap ButtonLogin", "E-mail");
            Do("type EntryActivationCode " + LastCode(username), "tap ButtonActivate");
            Assert.Contains("== FormHomeMenu", Screen);
        }

        public void Dispose() => phone?.Dispose();
    }
}
