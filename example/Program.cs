using System;
using RalraNix.Example;

// The start: the engine player's part, with the player's commands read from standard input.
var game = new Game();
game.Boot(args.Length > 0 ? int.Parse(args[0]) : null);
string line;
while (!game.Ended && (line = Console.ReadLine()) != null)
{
    game.Execute(line);
}
