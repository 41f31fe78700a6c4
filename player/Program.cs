using System;

namespace PhonePlayer
{
    /// <summary>
    /// The start: builds the first scene, then runs one typed command a line from standard input
    /// until its end or `quit`.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            GamePlayer player = new GamePlayer(PlayerSettings.Read(args));
            player.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!player.Command(line))
                {
                    return;
                }
            }
            player.Command("quit");
        }
    }
}
