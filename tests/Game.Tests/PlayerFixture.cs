using System;
using System.IO;
using System.Linq;
using PhonePlayer;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Drives the player in-process, as a phone would, on a fresh data folder for each test.
    /// </summary>
    public abstract class PlayerTest : IDisposable
    {
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        protected GamePlayer Player;

        protected GamePlayer Start(UnityEngine.SystemLanguage language = UnityEngine.SystemLanguage.English)
        {
            PlayerSettings settings = new PlayerSettings { DataFolder = DataFolder, Language = language };
            Player = new GamePlayer(settings);
            Player.Start();
            return Player;
        }

        protected void Run(params string[] commands)
        {
            foreach (string command in commands)
            {
                Player.Command(command);
            }
        }

        protected bool Logged(string text)
        {
            return Engine.Log.Any(line => line.Contains(text));
        }

        /// <summary>
        /// Whether a line of the dump of the open scenes is LINE.
        /// </summary>
        protected bool Shows(string line)
        {
            return Player.Dump().Split('\n').Any(l => l.Trim() == line);
        }

        public void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(DataFolder))
            {
                Directory.Delete(DataFolder, true);
            }
        }
    }
}
