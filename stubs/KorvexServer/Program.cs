// Stand-in for the company's servers: starts KorvexServerApp on 127.0.0.1.
//   dotnet run --project stubs/KorvexServer -- --urls http://127.0.0.1:5080 --data /tmp/korvex
var app = KorvexServer.KorvexServerApp.Build(args, out _);
app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine("KorvexServer listening on " + string.Join(", ", app.Urls)));
app.Run();
