/*
 * Points the game's cross-promotion request at a local HttpListener and checks when the menu's
 * splash appears. The constructor starts the server before each test, and Serve answers each
 * request ending in .json with the current m_data and any other request with a small PNG. Served
 * rewrites that data between starts, so a test can change the interval or the app list. Splash
 * starts a fresh player and returns the splash's line from the dump, or null. Dispose stops the
 * server and then the player test.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PhonePlayer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The cross-promotion splash of the menu against a server on 127.0.0.1 that serves its data and image.
    /// </summary>
    public class CrossPromoTests : PlayerTest, IDisposable
    {
        private readonly HttpListener m_server = new HttpListener();
        private readonly string m_address;
        private string m_data;

        public CrossPromoTests()
        {
            // Binding to port 0 lets the system pick a free port. The listener is stopped at once
            // so that HttpListener can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            m_address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            m_server.Prefixes.Add(m_address);
            m_server.Start();
            // Runs in the background for the whole test, answering one request at a time.
            Task.Run(Serve);
            // The default data: an interval of 3 days and one app.
            Served(3);
        }

        private async Task Serve()
        {
            byte[] image = new Texture2D(4, 4).EncodeToPNG();
            while (m_server.IsListening)
            {
                HttpListenerContext context = await m_server.GetContextAsync();
                // m_data is read at request time, so a later call to Served changes the next
                // answer.
                byte[] body = context.Request.Url.AbsolutePath.EndsWith(".json") ? Encoding.UTF8.GetBytes(m_data) : image;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private void Served(int intervalDays, string store = "other")
        {
            m_data = "{\"IntervalDays\":" + intervalDays + ",\"Apps\":[{\"AppName\":\"Other\",\"SplashScreenUrlSquare\":\"https://promo.test/square.png\","
                + "\"SplashScreenUrlWide\":\"https://promo.test/wide.png\",\"AndroidStoreUrl\":\"market://details?id=" + store + "\"}]}";
        }

        private string Splash(string url = null)
        {
            // Each call builds a new player on the same data folder, so state saved by an earlier
            // start is kept.
            Player = new GamePlayer(new PlayerSettings { DataFolder = DataFolder, CrossPromoUrl = url ?? m_address + "crosspromo.json" });
            Player.Start();
            Run("wait 1");
            // Gives the splash's trimmed line, or null when the dump has no CrossPromoSplash.
            return Player.Dump().Split('\n').FirstOrDefault(line => line.StartsWith("CrossPromoSplash"))?.Trim();
        }

        [Fact]
        public void ShowsOnTheFirstStartWithTimePausedAndOpensTheStore()
        {
            Assert.Equal("CrossPromoSplash (SelectMode)", Splash());
            // Game time stays paused while the splash shows.
            Assert.Equal(0f, Time.timeScale);
            Run("click SplashImage");
            // The image opens the store URL from the served data and restores time.
            Assert.True(Logged("OpenURL market://details?id=other"));
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("CrossPromoSplash", Player.Dump());
        }

        [Fact]
        public void NotAgainWithinTheIntervalButAgainWhenTheDataChanges()
        {
            Splash();
            Run("click CrossPromoSplash/CloseButton", "quit");
            // A second start within the interval shows nothing.
            Assert.Null(Splash());
            Run("quit");
            Served(2);
            // Changing only the interval from 3 to 2 makes the data differ, so the splash shows
            // again.
            Assert.Equal("CrossPromoSplash (SelectMode)", Splash());
        }

        [Fact]
        public void AgainWithinTheIntervalWhenOnlyTheAppsChange()
        {
            Splash();
            Run("click CrossPromoSplash/CloseButton", "quit");
            // Same interval, but a different store id in the app list.
            Served(3, "another");
            Assert.Equal("CrossPromoSplash (SelectMode)", Splash());
        }

        [Fact]
        public void IntervalMinusOneTurnsItOff()
        {
            Served(-1);
            Assert.Null(Splash());
        }

        [Fact]
        public void AFailedRequestLeavesTheMenuAsItIs()
        {
            m_server.Stop();
            // With the server gone, the splash object exists but stays hidden, and time keeps
            // running.
            Assert.Equal("CrossPromoSplash (SelectMode) [hidden]", Splash());
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains("StoryButton", Player.Dump());
        }

        void IDisposable.Dispose()
        {
            // Closes the listener before the inherited Dispose.
            m_server.Close();
            Dispose();
        }
    }
}
