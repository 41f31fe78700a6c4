/*
 * Exercises the developer and notification screens: the score cheat, permission and notification
 * calls, particle capture, screenshots, ids and texture downloads. Most tests start the player at
 * a named scene through StartAt and drive it with clicks, keys and waits. They then check the
 * screen dump, the engine log through Logged, or the files and objects the game produced. A quit
 * followed by a new start shows which values persist in the save data.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PhonePlayer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DeveloperScreenTests : PlayerTest
    {
        private void StartAt(string scene, string textureUrl = null)
        {
            // A new GamePlayer over the same DataFolder, so a second StartAt in one test reads
            // what the first run saved; textureUrl may stay null when no download is needed.
            Player = new GamePlayer(new PlayerSettings { DataFolder = DataFolder, FirstScene = scene, TextureUrl = textureUrl });
            Player.Start();
        }

        [Fact]
        public void CheatScoreAddsTenThousandSoulsAClickAndSavesThem()
        {
            Start();
            Run("click CheatScoreButton", "click CheatScoreButton", "quit");
            Start();
            // Two clicks at 10,000 each give 20,000, and the value is still there after the quit
            // and restart.
            Assert.Equal(20000, SaveManager.CurrentScoreCount());
        }

        [Fact]
        public void TheNotificationScreenAsksThePermissionPushesAndCancels()
        {
            StartAt("NotificationTest");
            Run("click GrantAudioButton");
            Assert.True(Logged("PermissionGranter.grantPermission(\"We need Audio\""));
            Assert.Contains("StatusText \"Permission granted !\nandroid.permission.RECORD_AUDIO\"", Player.Dump());
            Run("click PushNotifButton");
            Assert.True(Logged("LocalNotification.SetNotification(0, "));
            Assert.Contains("StatusText \"Notif Pushed\"", Player.Dump());
            Run("click CancelNotifButton");
            Assert.True(Logged("LocalNotification.CancelAll()"));
            Assert.Contains("StatusText \"Cancel notif \"", Player.Dump());
        }

        [Fact]
        public void SpaceStartsAndStopsTheParticleCaptureToPngFiles()
        {
            StartAt("Developer");
            // Space toggles the capture: the first press starts it and the second, half a second
            // later, stops it, so the frame count depends on frame timing and is checked within a
            // range.
            Run("key Space down", "wait 0.5", "key Space up", "key Space down", "wait 0.5");
            // Frames may sit in subfolders of ScreenShots/Effect under the data path, hence the
            // recursive search.
            string[] frames = Directory.GetFiles(Path.Combine(Application.dataPath, "ScreenShots", "Effect"), "*.png", SearchOption.AllDirectories);
            Assert.InRange(frames.Length, 31, 34);
            Texture2D frame = new Texture2D(1, 1);
            Assert.True(frame.LoadImage(File.ReadAllBytes(frames[0])));
            // Each captured frame decodes as a PNG 256 pixels wide.
            Assert.Equal(256, frame.width);
        }

        [Fact]
        public void AScreenshotIsShownAndIdsCountOnAcrossARestart()
        {
            StartAt("Developer");
            // Two NextIdButton clicks give id number 2, followed by an eight-character code of
            // capitals and digits.
            Run("click ScreenshotButton", "wait 0.1", "click NextIdButton", "click NextIdButton");
            Assert.Contains("ScreenshotText \"Screenshot 1080 x 1920\"", Player.Dump());
            Assert.Matches("IdText \"2 [A-Z0-9]{8}\"", Player.Dump());
            Run("quit");
            StartAt("Developer");
            Run("click NextIdButton");
            // After the restart the number goes on to 3 instead of starting over, so the counter
            // is saved.
            Assert.Matches("IdText \"3 [A-Z0-9]{8}\"", Player.Dump());
        }

        [Fact]
        public void TheScreenshotMakerIsFoundAgainOnceTheScreenIsReloaded()
        {
            StartAt("Developer");
            // Reloading the scene replaces its objects; the singleton must then be the maker
            // living in the new scene, not the destroyed one.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Developer");
            Run("wait 0.1");
            Assert.NotNull(SA_ScreenShotMaker.Instance);
            Assert.Same(UnityEngine.Object.FindObjectOfType<SA_ScreenShotMaker>(), SA_ScreenShotMaker.Instance);
        }

        [Fact]
        public void TheTextureLoaderShowsAnImageFromThisMachineOrThatTheDownloadFailed()
        {
            // A 3 x 2 image with one red pixel at (2, 1) makes the downloaded texture recognisable
            // by both size and colour.
            Texture2D image = new Texture2D(3, 2);
            image.SetPixel(2, 1, Color.red);
            byte[] png = image.EncodeToPNG();
            // Port 0 lets the system choose a free loopback port, which is read back from
            // LocalEndpoint when the URL is built.
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            // A one-shot HTTP server: it accepts a single connection, reads the request into a 4
            // KB buffer without parsing it, and answers with the PNG and Connection: close.
            Task.Run(() =>
            {
                using (TcpClient client = server.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    stream.Read(new byte[4096], 0, 4096);
                    stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + png.Length + "\r\nConnection: close\r\n\r\n"));
                    stream.Write(png);
                }
            });
            StartAt("Developer", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/image.png");
            Texture2D loaded = null;
            // The handler keeps whatever texture the loader reports, so its pixels can be checked
            // after the run.
            UnityEngine.Object.FindObjectOfType<WWWTextureLoader>().OnLoad += texture => loaded = texture;
            Run("click LoadTextureButton", "wait 5");
            server.Stop();
            Assert.Equal(3, loaded.width);
            Assert.Equal(Color.red, loaded.GetPixel(2, 1));
            Assert.Contains("TextureText \"Texture 3 x 2\"", Player.Dump());
            // The listener is stopped by now, so the second load reaches nothing and the screen
            // reports the failure.
            Run("click LoadTextureButton", "wait 5");
            Assert.Contains("TextureText \"Download failed\"", Player.Dump());
        }
    }
}
