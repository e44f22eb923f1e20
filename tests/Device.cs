using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using StandIn;
using Volcan;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Volcan.Tests
{
    /// <summary>
    /// A fresh phone (stand-in host on a new data root) and the server replacement on a free port
    /// with a copy of its data, driven through the screen as a user would.
    /// </summary>
    public sealed class Device : IDisposable
    {
        public readonly Host Host;
        public readonly string Root = Directory.CreateTempSubdirectory("volcan").FullName;
        public readonly int Port;
        private readonly WebApplication server;

        public Device(bool signIn = true)
        {
            // The server keeps its photos folder beside this data file, so the copy puts each
            // device's uploads under its own Root.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "data.json"), Path.Combine(Root, "data.json"));
            // Port 0 lets the OS pick a free loopback port, which is read back and released so the
            // server can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = ServerApp.Build(new[] { "--urls", "https://localhost:" + Port }, Path.Combine(Root, "data.json"));
            server.StartAsync().Wait();
            Host = Host.Start(typeof(MainActivity), Path.Combine(Root, "phone"));
            if (signIn)
            {
                // SignIn leaves the settings screen open, and Back returns to the start screen,
                // where the tests begin.
                SignIn("demo", "demo");
                Host.Back();
            }
        }

        public string Screen() => Host.Screen();

        public int N(string part, int skip = 0)
        {
            // For a line "[7] #btnSynchro ...", group 1 is "7" and group 2 is the rest. With skip
            // 1, the second line containing the fragment is used, and no match throws with the
            // whole screen in the message.
            var numbered = Screen().Split('\n').Select(l => Regex.Match(l, @"^\s*\[(\d+)\] (.*)")).Where(m => m.Success && m.Groups[2].Value.Contains(part));
            return int.Parse(numbered.Skip(skip).FirstOrDefault()?.Groups[1].Value ?? throw new Exception("no \"" + part + "\" on the screen:\n" + Host.Screen()));
        }

        public void Tap(string part, int skip = 0) => Host.Tap(N(part, skip));

        public void Type(string part, string text) => Host.Type(N(part), text);

        public void SignIn(string user, string password)
        {
            Tap("#btnParametres");
            Type("#txtServeur", "localhost:" + Port);
            Type("#txtUtilisateur", user);
            Type("#txtMotDePasse", password);
            Tap("#btnValider");
        }

        public void OpenWork(string activity, string work, string child)
        {
            Tap("row: " + activity);
            Tap("group: " + work);
            Tap("child: " + child);
        }

        /// <summary>Takes one photo in the album "AV" (skip 0) or "AP" (skip 1).</summary>
        public void Photo(int album) => Tap("#gallery_add", album);

        /// <summary>Carries out the whole intervention of the open screen and closes it.</summary>
        public void Complete()
        {
            Tap("#btnDemarrer");
            Host.Gps(-20.88, 55.45);
            Tap("#btnPosition");
            Photo(0);
            Photo(0);
            Photo(1);
            Photo(1);
            foreach (var section in new[] { "PhotosAv", "Prestations", "Engins", "Equipe", "Pieces", "PhotosAp" }) Tap("#btnValider" + section);
            Tap("#intflate_close_button");
            Tap("#intsolde_mnt");
            Tap("button \"Valider\"");
        }

        public void Dispose()
        {
            server.StopAsync().Wait();
            server.DisposeAsync().AsTask().Wait();
        }
    }
}
