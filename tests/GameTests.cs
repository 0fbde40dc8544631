/*
 * Tests drive the example game end to end through the stub engine. Each test's constructor
 * captures standard output, silences standard error and loads the scene on a 1080 by 1920 screen
 * at 440 dpi. The tests then tap screen pixels, run frames and read the board back as text through
 * GameScene.Show. Sounds, vibration, banner and analytics show up only as printed lines, which
 * Printed counts. Engine.Tap runs no frames, so anything that needs Update has to be followed by
 * Wait or RunFrame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test loads the example's "gameScene" on the default phone screen and taps at screen pixels.
public class GameTests {
	readonly StringWriter output = new StringWriter();

	public GameTests() {
		Console.SetOut(output);
		Console.SetError(TextWriter.Null);
		GameScene.Start(1080, 1920, 440);
	}

	// Field centres on the default screen: column c, row r from the bottom-left.
	static void Tap(int c, int r) => Engine.Tap(80 + 92 * c, 316 + 92 * r);
	/// <summary>
	/// At 1080 by 1920 the world is 5.625 by 10 units, so pixel (810, 135) maps to (1.406, -4.297),
	/// the undo button's centre asserted in the first test.
	/// </summary>
	static void Undo() => Engine.Tap(810, 135);
	/// <summary>
	/// This drops the first line of Show, so it assumes a single GUI label, the frame-rate readout.
	/// </summary>
	static string[] Rows() => GameScene.Show().Split('\n')[1..];
	/// <summary>
	/// Rows run top first, so row r from the bottom is index ^(r + 1), and r = 0 is the last row.
	/// </summary>
	static char At(int c, int r) => Rows()[^(r + 1)][c];
	/// <summary>
	/// This counts lines printed since the constructor that start with the given text.
	/// </summary>
	int Printed(string start) => output.ToString().Split('\n').Count(line => line.StartsWith(start));

	/// <summary>
	/// Moves are space-separated "c,r" pairs tapped in order, so circle and cross alternate, circle
	/// first.
	/// </summary>
	static void Play(string moves) {
		foreach (string[] move in moves.Split(' ').Select(m => m.Split(',')))
			Tap(int.Parse(move[0]), int.Parse(move[1]));
	}

	[Fact]
	public void StartLaysOutTheBoardTheButtonsAndTheBanner() {
		Assert.Equal(Enumerable.Repeat("...........", 15), Rows());
		List<BlankScript> fields = Engine.objects.Select(o => o.GetComponent<BlankScript>()).Where(b => b != null).ToList();
		Assert.Single(fields, b => !b.gameObject.activeSelf);
		var layers = fields.Where(b => b.gameObject.activeSelf).GroupBy(b => b.transform.position.z).ToDictionary(g => g.Key,
			g => g.Select(b => (b.x, b.y, b.transform.position.x, b.transform.position.y)).OrderBy(p => p).ToList());
		// There are 165 fields per layer, which is 11 columns by 15 rows.
		Assert.Equal(165, layers[-1].Count);
		Assert.Equal(layers[-1], layers[1]);
		Assert.Equal(2, layers.Count);
		Vector3 undo = Engine.objects.First(o => o.GetComponent<undoButton>() != null).transform.position;
		Vector3 newGame = Engine.objects.First(o => o.GetComponent<newButton>() != null).transform.position;
		Assert.Equal(new[] { 1.406, -4.297, -1.406, -4.297 }, new[] { undo.x, undo.y, newGame.x, newGame.y }.Select(v => Math.Round(v, 3)));
		Assert.Equal(1, Printed("banner: loaded at Top"));

		// A 1536 by 2048 screen at 264 dpi gives the 22-row tablet board.
		GameScene.Start(1536, 2048, 264);
		Assert.Equal(22, Rows().Length);
	}

	[Fact]
	public void FieldsShowEdgeAndCornerBackgrounds() {
		var fields = GameScene.FrontFields();
		var places = new[] { (0, 0), (0, 14), (10, 0), (10, 14), (0, 5), (10, 5), (5, 0), (5, 14), (5, 5) };
		Assert.Equal(new[] { 7, 1, 5, 3, 8, 4, 6, 2, 0 }.Select(id => "background" + id),
			places.Select(p => fields[p].GetComponent<SpriteRenderer>().sprite.name));
	}

	[Fact]
	public void TapsPlaceCircleThenCrossWithTheirSounds() {
		Tap(0, 0);
		Tap(1, 0);
		Assert.Equal(('o', 'x'), (At(0, 0), At(1, 0)));
		Assert.Equal((1, 1), (Printed("sound: circle"), Printed("sound: cross")));
	}

	[Fact]
	public void ClicksOnMarkedFieldsAndBackgroundCopiesChangeNothing() {
		Tap(0, 0);
		Tap(0, 0);
		// This is called directly because a tap always hits the front copy at z -1 (the lowest z
		// wins in Engine.Tap), never this background copy at z 1.
		Engine.objects.Select(o => o.GetComponent<BlankScript>())
			.First(b => b != null && b.x == 2 && b.y == 2 && b.transform.position.z == 1).OnMouseDown();
		Assert.Equal(('o', '.'), (At(0, 0), At(2, 2)));
		Tap(1, 0);
		Assert.Equal('x', At(1, 0));
	}

	[Fact]
	public void FiveInARowWinsAndOnlyVibratesAfter() {
		// Circle fills row 0 from column 0 to column 4, and cross fills row 1 from column 0 to
		// column 3.
		Play("0,0 0,1 1,0 1,1 2,0 2,1 3,0 3,1 4,0");
		Assert.Equal("OOOOO......", Rows()[^1]);
		Assert.Equal("xxxx.......", Rows()[^2]);
		// After 300 ms of frames, a winning field is 1.3 times the size of an untouched one, and a
		// cross of the losing side is 1.3 times smaller.
		GameScene.Wait(300);
		var fields = GameScene.FrontFields();
		float size = fields[(5, 5)].transform.localScale.x;
		Assert.Equal(size * 1.3f, fields[(0, 0)].transform.localScale.x, 4);
		Assert.Equal(size / 1.3f, fields[(0, 1)].transform.localScale.x, 4);

		Tap(6, 6);
		Undo();
		Assert.Equal(2, Printed("vibrate"));
		Assert.Equal(('.', 'O'), (At(6, 6), At(4, 0)));
	}

	[Theory]
	[InlineData("0,0 0,1 1,0 1,1 2,0 2,1 3,0 9,9", 0)] // four in a row
	[InlineData("0,0 4,0 1,0 9,9 2,0 9,7 3,0 9,5 5,0", 0)] // a cross breaks the line
	[InlineData("0,0 1,0 0,1 1,1 0,2 1,2 0,3 1,3 0,4", 5)] // vertical
	[InlineData("0,0 1,0 1,1 2,0 2,2 3,0 3,3 5,0 4,4", 5)] // diagonal
	[InlineData("4,0 6,0 3,1 7,0 2,2 8,0 1,3 10,0 0,4", 5)] // the other diagonal
	[InlineData("0,0 10,14 1,0 8,14 2,0 6,14 3,0 10,12 4,1 8,12 4,2 6,12 4,3 10,10 4,4 8,10 4,0", 9)] // two lines at once
	public void WinLinesMarkTheirFields(string moves, int winners) {
		Play(moves);
		// This counts win sprites on the board. In the last case, the final move at (4,0)
		// completes row 0 and column 4 together, and they share that field, so the count is 5 + 5
		// - 1 = 9.
		Assert.Equal(winners, string.Concat(Rows()).Count(char.IsUpper));
	}

	[Fact]
	public void UndoTakesBackNewestMarksFirst() {
		Play("0,0 1,0 2,0");
		Undo();
		Assert.Equal(('o', 'x', '.'), (At(0, 0), At(1, 0), At(2, 0)));
		// The turn is handed back; the circle's sound is still playing, so it is not started again.
		Tap(2, 0);
		Assert.Equal('o', At(2, 0));
		Assert.Equal(2, Printed("sound: circle"));
		Undo();
		Undo();
		Assert.Equal(('o', '.', '.'), (At(0, 0), At(1, 0), At(2, 0)));

		// The second of these undos finds no mark left, and across all the undos one vibration is
		// expected.
		Undo();
		Undo();
		Assert.Equal(Enumerable.Repeat("...........", 15), Rows());
		Assert.Equal(1, Printed("vibrate"));
	}

	[Fact]
	public void NewGameReportsAndReloadsAnEmptyBoard() {
		Play("0,0 1,0");
		// Pixel (270, 135) maps to world (-1.406, -4.297), the new-game button.
		Engine.Tap(270, 135);
		// Frames must run because SceneManager.LoadScene takes effect only at the end of a frame.
		GameScene.Wait(100);
		Assert.Equal(Enumerable.Repeat("...........", 15), Rows());
		Assert.Equal(1, Printed("analytics: newGame boardHeight=15"));
		// The banner is loaded once per scene load (two loads) and destroyed once.
		Assert.Equal((1, 2), (Printed("banner: destroyed"), Printed("banner: loaded at Top")));
		Tap(0, 0);
		Assert.Equal('o', At(0, 0));
	}

	[Fact]
	public void MarkFramesStepNoMoreOftenThanEvery200Ms() {
		Tap(0, 0);
		SpriteRenderer renderer = GameScene.FrontFields()[(0, 0)].GetComponent<SpriteRenderer>();
		var shown = new List<string> { renderer.sprite.name };
		// Sixty frames at 1/60 s make one second, and 12 frames are 200 ms, the minimum gap
		// between sprite changes asserted below.
		for (int frame = 0; frame < 60; frame++) {
			Engine.RunFrame();
			shown.Add(renderer.sprite.name);
		}
		Assert.Equal(new[] { "circle0", "circle1", "circle2" }, shown.Distinct());
		List<int> changes = Enumerable.Range(1, 60).Where(i => shown[i] != shown[i - 1]).ToList();
		Assert.All(changes.Zip(changes.Skip(1)), pair => Assert.True(pair.Second - pair.First >= 12));
	}

	[Fact]
	public void FrameRateReadoutSettlesAtTheFrameTime() {
		GameScene.Wait(3000);
		// With fixed 1/60 s frames, the readout settles at 1000 / 60 ≈ 16.7 ms and 60 fps.
		Assert.Equal("16.7 ms (60 fps)", GUI.labels.Single());
	}
}
