// The host's part for the scene "gameScene": it makes the objects and sets the values that the
// scripts leave to the scene, runs frames and shows the board as text. Art and sounds are blank
// placeholders, named so that the board can tell them apart.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameScene {

	static Sprite[] Sprites(string name, int count) =>
		Enumerable.Range(0, count).Select(i => new Sprite(name + i, 100, 100)).ToArray();

	static AudioClip[] Sounds(string name) =>
		new[] { new AudioClip(name + "Sound0", 0.5f), new AudioClip(name + "Sound1", 0.5f) };

	static void Build() {
		new GameObject().AddComponent<Camera>().orthographicSize = 5;

		// undoButton hands stolenHeight to the controller in its Start, so it is made first.
		GameObject undo = new GameObject();
		undo.AddComponent<SpriteRenderer>().sprite = new Sprite("undo", 200, 100);
		undoButton undoScript = undo.AddComponent<undoButton>();

		GameObject newGame = new GameObject();
		newGame.AddComponent<SpriteRenderer>().sprite = new Sprite("newGame", 200, 100);
		newButton newScript = newGame.AddComponent<newButton>();

		new GameObject().AddComponent<FPSScript>();

		GameObject prefab = new GameObject();
		BlankScript blank = prefab.AddComponent<BlankScript>();
		blank.backgroundSprites = Sprites("background", 9);
		prefab.AddComponent<SpriteRenderer>().sprite = blank.backgroundSprites[0];
		prefab.AddComponent<AudioSource>();
		blank.circleSprites = Sprites("circle", 3);
		blank.crossSprites = Sprites("cross", 3);
		blank.circleSuccess = new Sprite("circleWin", 100, 100);
		blank.crossSuccess = new Sprite("crossWin", 100, 100);
		blank.soundsCircle = Sounds("circle");
		blank.soundsCross = Sounds("cross");

		GameController controller = new GameObject().AddComponent<GameController>();
		controller.blank = blank;
		controller.boardHeight = 15; // 22 on a tablet
		undoScript.controller = newScript.controller = blank.controller = controller;
	}

	public static void Start(int width, int height, float dpi) {
		Screen.width = width;
		Screen.height = height;
		Screen.dpi = dpi;
		Time.deltaTime = 1 / 60f;
		Engine.scenes["gameScene"] = Build;
		Engine.LoadScene("gameScene");
		Engine.RunFrame();
	}

	// Runs frames for ms of game time.
	public static void Wait(int ms) {
		for (int i = (int)System.Math.Round(ms / 1000f / Time.deltaTime); i > 0; i--)
			Engine.RunFrame();
	}

	// The field in front at each board place.
	public static Dictionary<(int x, int y), BlankScript> FrontFields() {
		var front = new Dictionary<(int x, int y), BlankScript>();
		foreach (BlankScript b in Engine.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<BlankScript>())
			.Where(b => b != null).OrderByDescending(b => b.transform.position.z))
			front[(b.x, b.y)] = b;
		return front;
	}

	// '.' a background, 'o' and 'x' a circle or cross frame, 'O' and 'X' their win sprites.
	static char Mark(BlankScript field) {
		string name = field.GetComponent<SpriteRenderer>().sprite.name;
		char c = name.StartsWith("circle") ? 'o' : name.StartsWith("cross") ? 'x' : '.';
		return name.EndsWith("Win") ? char.ToUpper(c) : c;
	}

	// The GUI labels, then the board, top row first.
	public static string Show() {
		var front = FrontFields();
		int width = front.Keys.Max(k => k.x) + 1, height = front.Keys.Max(k => k.y) + 1;
		IEnumerable<string> rows = Enumerable.Range(0, height).Reverse()
			.Select(y => new string(Enumerable.Range(0, width).Select(x => Mark(front[(x, y)])).ToArray()));
		return string.Join("\n", GUI.labels.Concat(rows));
	}
}
