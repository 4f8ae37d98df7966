using System;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// Starts the game as a Unity player would, then runs typed commands, one a line, until quit or
    /// the end of input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            PlayHost.Start(null);
            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
                PlayHost.Run(line);
            PlayHost.Quit();
        }
    }
}
