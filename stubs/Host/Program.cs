// Stand-in for the phone's platform project: starts the backend stand-in on this machine (unless
// BACKEND_URL names one), starts the app, prints the home screen, then runs one command a line
// from standard input until "quit" or the end of input.
using DalriVik.Host;

string backend = Environment.GetEnvironmentVariable("BACKEND_URL");
string key = Phone.Setting("BACKEND_KEY", "local-dev-key");
Microsoft.AspNetCore.Builder.WebApplication server = null;
if (string.IsNullOrEmpty(backend))
{
    server = BackendApp.Create(new[] { "--Urls=http://127.0.0.1:" + Phone.Setting("BACKEND_PORT", "0"), "--ApiKey=" + key });
    await server.StartAsync();
    backend = server.Urls.First();
}

var phone = new Phone();
Console.Write(phone.Start(backend, key, Phone.Setting("SHARE_URL", backend + "/app")));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Console.WriteLine("> " + line);
    Console.Write(phone.Run(line));
}
if (server != null)
    await server.StopAsync();
