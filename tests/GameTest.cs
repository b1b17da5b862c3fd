using System;
using System.IO;
using System.Linq;
using RalraNix.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalraNix.Tests
{
    /// <summary>
    /// Each test starts the game as the start does, on a clean engine with its own settings file,
    /// and plays it with the start's commands. Console output (sounds, scene loads) is captured.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _output = new StringWriter();
        protected readonly Game Host = new Game();

        protected GameTest()
        {
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "ralranix-tests", "prefs.txt");
            PlayerPrefs.DeleteAll();
            Console.SetOut(_output);
            Host.Boot(1);
        }

        public void Dispose() => Console.SetOut(_console);

        /// <summary>
        /// What was printed since the last call.
        /// </summary>
        protected string Output()
        {
            var text = _output.ToString();
            _output.GetStringBuilder().Clear();
            return text;
        }

        protected static int Count(string text, string line) => text.Split('\n').Count(l => l.Trim() == line);

        protected void Run(params string[] commands)
        {
            foreach (var command in commands) Assert.True(Host.Execute(command), command);
        }

        protected static GameObject Find(string name) => GameObject.Find(name);

        /// <summary>
        /// From the menu to the dealt board.
        /// </summary>
        protected void ToBoard() => Run("click Play", "wait 7");

        protected static CardEntity Card(int slot) => Game.CardAt(slot);

        protected static string At(int slot) => Card(slot).Data.name;

        protected static int Slot(string card, int skip = 0) => Enumerable.Range(0, 16).Where(s => At(s) == card).ElementAt(skip);

        protected static bool IsOpen(int slot) => Card(slot).transform.rotation.eulerAngles.y > 90;

        /// <summary>
        /// Picks two slots and lets the pair resolve and close.
        /// </summary>
        protected void Pair(int first, int second, float seconds = 7) => Run($"pick {first}", "wait 0.5", $"pick {second}", $"wait {seconds}");

        protected void Pair(string first, string second, float seconds = 7) => Pair(Slot(first), Slot(second), seconds);
    }
}
