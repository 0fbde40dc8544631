// The start: screen width, height and dpi on the command line (a 5-inch phone by default), then one
// command a line on standard input: "tap X Y" (a screen pixel from the bottom-left; then a second of
// frames) or "wait MS" (MS ms of frames). The screen is printed after loading and after each command.
using System;
using System.Linq;

int[] size = args.Length == 3 ? args.Select(int.Parse).ToArray() : new[] { 1080, 1920, 440 };
GameScene.Start(size[0], size[1], size[2]);
Console.WriteLine(GameScene.Show());

string line;
while ((line = Console.ReadLine()) != null) {
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 3 && words[0] == "tap" && int.TryParse(words[1], out int x) && int.TryParse(words[2], out int y)) {
		UnityEngine.Engine.Tap(x, y);
		GameScene.Wait(1000);
	} else if (words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out int ms)) {
		GameScene.Wait(ms);
	} else {
		Console.WriteLine("usage: tap X Y | wait MS");
		continue;
	}
	Console.WriteLine(GameScene.Show());
}
