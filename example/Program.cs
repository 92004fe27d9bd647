// The start: plays the game from standard input, one command a line, and prints what a player
// would see after each. It ends at the end of the input or when the game quits.
using System;
using UnityEngine;

namespace Ice.Example
{
    public static class Program
    {
        public static void Main()
        {
            Game.Boot();
            Console.Write(Game.Screen());
            string line;
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                Console.Write(Game.Do(line));
            }
        }
    }
}
