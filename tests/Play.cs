using System;
using System.IO;
using System.Linq;
using Ice.Example;
using Ice.Models;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ice.Tests
{
    // Each test plays the example's game from a fresh start with a save folder of its own, and
    // fails on any exception that the engine logged.
    public abstract class Play : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "ice-tests-" + Guid.NewGuid().ToString("N"));

        protected Play()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        }

        // A fresh run of the program, with levels 1..unlocked open in its save when given.
        protected static string Boot(int unlocked = 0)
        {
            if (unlocked > 0)
                ES2.Save(Enumerable.Range(1, unlocked).Select(n => new UnlockedLevel { LevelNumber = n, Unlocked = true }).ToList(), "levels");
            Game.Boot();
            return Game.Screen();
        }

        protected static string Do(params string[] commands)
        {
            string screen = null;
            foreach (var command in commands) screen = Game.Do(command);
            return screen;
        }

        protected static string Level(int number)
        {
            Boot(number);
            return Do("click play", $"click level {number}");
        }

        protected static T[] All<T>() => UnityEngine.Object.FindObjectsOfType<T>();

        protected static (int, int) Cell(Component c) =>
            ((int)Math.Round(c.transform.position.x), (int)Math.Round(-c.transform.position.y));

        public void Dispose()
        {
            var errors = Engine.Errors.ToList();
            Engine.Reset();
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            Assert.Empty(errors);
        }
    }
}
