/*
 * Runs the game against a local promo server, started from the stubs folder as a python3 process,
 * and checks how a fetched special is either shown or ignored. WithPromoServer picks a port,
 * starts the server, waits for it to accept connections and points HttpClient's default proxy at
 * it. Afterwards it restores the proxy and kills the process. Each test builds a Play and waits
 * one second for the fetch before it asserts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class SpecialTests
{
    /// <summary>
    /// Climbs four levels up from the test output folder to reach the stubs directory that holds
    /// promo_server.py.
    /// </summary>
    static readonly string stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs"));

    /// <summary>Runs the promo server stand-in on a free port, with the game's requests sent through it.</summary>
    static void WithPromoServer(string root, Action test)
    {
        // Binding to port 0 lets the OS pick a free port, which is read and then released so the
        // server can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var start = new ProcessStartInfo("python3") { RedirectStandardError = true };
        start.ArgumentList.Add(Path.Combine(stubs, "promo_server.py"));
        start.ArgumentList.Add(port.ToString());
        if (root != null) start.ArgumentList.Add(root);
        Process server = Process.Start(start);
        // Standard error is redirected and drained into an empty handler so that unread server
        // output does not fill the pipe.
        server.ErrorDataReceived += (sender, e) => { };
        server.BeginErrorReadLine();
        // The default proxy is process-wide, so the old one is kept and restored in finally, even
        // when the test throws.
        IWebProxy proxy = HttpClient.DefaultProxy;
        try
        {
            // Polls up to 100 times, 50 ms apart, for about five seconds in all. If the server
            // never answers, the test still runs.
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", port).Dispose(); break; }
                catch (SocketException) { Thread.Sleep(50); }
            }
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
            test();
        }
        finally
        {
            HttpClient.DefaultProxy = proxy;
            server.Kill();
        }
    }

    [Fact]
    public void TheSpecialIsShownOnceInPlaceOfARound()
    {
        WithPromoServer(null, () =>
        {
            var play = new Play();
            Host.Wait(1, true);   // the special is fetched meanwhile
            Assert.True(eSpecial.ready);
            // The first Start shows the special instead of a round, unlocks Candy and leaves state
            // at menu. The second Start begins play.
            play.Do("Start");
            Assert.Equal("Special", play.OpenMenu);
            Assert.Equal("SWEET TREAT", play.Label("Title"));
            Assert.Equal("THE CANDY THEME IS YOURS, FREE!", play.Label("Message"));
            Assert.Equal("Candy", play.game.currentTheme.name);
            Assert.Equal(1, PlayerPrefs.GetInt("theme_Candy"));
            Assert.Equal("menu", play.game.state);

            play.Do("Start");
            Assert.Equal("playing", play.game.state);

            // Fetched again on the next start, it is known as collected.
            play = new Play(fresh: false);
            Host.Wait(1, true);   // the special is fetched meanwhile
            Assert.False(eSpecial.ready);
        });
    }

    [Fact]
    public void ASpecialWithTheWrongFieldsIsIgnored()
    {
        // A unique temp root lets the server read a custom special from
        // promo/dots-android/special.txt.
        string root = Path.Combine(Path.GetTempPath(), "promo-" + Guid.NewGuid());
        Directory.CreateDirectory(Path.Combine(root, "promo", "dots-android"));
        // These fields are expected to be rejected, so Start goes straight to play and the theme
        // stays Default.
        File.WriteAllText(Path.Combine(root, "promo", "dots-android", "special.txt"), "theme_Candy|Sweet Treat|true");
        try
        {
            WithPromoServer(root, () =>
            {
                var play = new Play();
                Host.Wait(1, true);   // the special is fetched meanwhile
                play.Do("Start");
                Assert.Equal("playing", play.game.state);
                Assert.Equal("Default", play.game.currentTheme.name);
            });
        }
        finally
        {
            // Removes the temp root even when an assertion fails.
            Directory.Delete(root, true);
        }
    }
}
