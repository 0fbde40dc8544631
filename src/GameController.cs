/*
 * Builds a grid of cell clones sized to the camera, then runs a two-player game in which circle
 * moves first and five in a row wins. BoardClick records each move on an undo stack, updates the
 * board array and the matching cell view, then checks the lines through that cell. The board array
 * and boardControls share [x, y] indexing, with x as the column and y as the row counting up from
 * the bottom.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour {

	public enum FieldState {empty, cross, circle}
	public enum GameState {GameInProgress, GameCompleted}
	GameState gameState = GameState.GameInProgress;

	public class ClickLocation  {
		public int x;
		public int y;

		public ClickLocation(int _x, int _y) {
			x = _x; y = _y;
		}
	}

	/// <summary>
	/// Holds a ClickLocation for every placed move, newest on top, so Undo can revert moves in
	/// reverse order.
	/// </summary>
	Stack undoStack;

	FieldState[,] board;
	BlankScript[,] boardControls;

	/// <summary>
	/// Whose turn is next; BoardClick and Undo flip it between circle and cross.
	/// </summary>
	FieldState nextMove = FieldState.circle;

	public BlankScript blank;

	public int boardHeight;
	int boardWidth;

	public float stolenHeight;  //wysokość przeznaczona na bannera i guziki

	float heightToUseForOneBlank; //dostępna wysokość podzielona przez liczbę wierszy

	GoogleMobileAds.Api.BannerView bannerView;

	// Use this for initialization
	void Start () {
		// This order matters: boardHeight must be final before scaleBlanks sizes the cells, and
		// scaleBlanks sets boardWidth and the cell size that initBoard and cloneBlanks need.
		ResizeBoardForTablets();
		RequestBanner();
		scaleBlanks();
		initBoard ();
		cloneBlanks ();
	}

	public static float DeviceDiagonalSizeInInches()
	{
		float screenWidth = Screen.width/Screen.dpi;
		float screenHeight = Screen.height/Screen.dpi;
		// Example: 1080x1920 pixels at 440 dpi gives 2.45 by 4.36 inches, a diagonal of about 5.0.
		float diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));

		Debug.Log ("Getting device inches: " + diagonalInches);
		return diagonalInches;
	}

	void ResizeBoardForTablets() {
		if (DeviceDiagonalSizeInInches () > 6.5f) {
			// Screens above 6.5 inches get half again as many rows, for example 10 becomes 15 and
			// 9 becomes 13.
			boardHeight = (int)Mathf.Floor(boardHeight * 1.5f);
		}
	}

	void RequestInterstitial ()
	{
	}

	void RequestBanner() {
		string bannerAdName = "ca-app-pub-0000000000000000/0000000000";
		bannerView = new GoogleMobileAds.Api.BannerView(bannerAdName, GoogleMobileAds.Api.AdSize.SmartBanner,
			GoogleMobileAds.Api.AdPosition.Top);
		GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder ().Build ();
		request.TestDevices.Add("TEST_DEVICE_ID");
		bannerView.LoadAd(request);
		// The smart banner height is only logged; the space for the banner comes from
		// stolenHeight.
		int h = GoogleMobileAds.Api.AdSize.SmartBanner.Height;
		Debug.Log ("Height: " + h);
	}


	void scaleBlanks() {
		//obliczam dostępną nam wysokość (wysokość ekranu - wysokość banera - wysokość guzików)
		float dostepnaWysokoscEkranu = Camera.main.orthographicSize * 2.0f - stolenHeight*2;
		// Example: orthographicSize 5 gives 10 units, minus 2 for stolenHeight 1, leaves 8; over
		// 10 rows each cell is 0.8 units tall.
		heightToUseForOneBlank = dostepnaWysokoscEkranu / boardHeight;
		Debug.Log ("height to use:" + dostepnaWysokoscEkranu);
		Debug.Log ("height to use for one" + heightToUseForOneBlank);


		SpriteRenderer blankRenderer = blank.gameObject.GetComponent<SpriteRenderer>();
		float blankWidth = blankRenderer.sprite.bounds.size.x;
		float blankHeight = blankRenderer.sprite.bounds.size.y;
		Debug.Log ("blank dimensions:" + blankWidth + "x" + blankHeight);

		// The scale comes from height only and is applied to both axes, so a cell is as wide as it
		// is tall only if the sprite is square.
		float devisor = blankHeight / heightToUseForOneBlank;
		blank.gameObject.transform.localScale = new Vector3(1/devisor, 1/devisor, 1);

		blank.gameObject.transform.position = new Vector3 (0, (4-heightToUseForOneBlank/2), 0);

		float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
		float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

		// Columns are as many 0.8-unit cells as fit across: a 9:16 screen is 5.625 units wide,
		// which gives 7.
		boardWidth = Mathf.FloorToInt (worldScreenWidth / heightToUseForOneBlank);

		Debug.Log ("Zmieszczę w poziomie:" + boardWidth);

	}

	void initBoard () {
		gameState = GameState.GameInProgress;
		undoStack = new Stack ();
		board = new FieldState[boardWidth, boardHeight];

		for(int x = 0; x < boardWidth; x++) {
			for (int y = 0; y < boardHeight; y++) {
				board [x, y] = FieldState.empty;
			}
		}
	}

	void cloneBlanks() {
		boardControls = new BlankScript[boardWidth, boardHeight];
		float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
		float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;


		// Half the unused width, which centres the grid: (5.625 - 7*0.8)/2 = 0.0125.
		float leftEdge = (worldScreenWidth - boardWidth * heightToUseForOneBlank) / 2;

		for(int x = 0; x < boardWidth; x++) {
			for (int y = 0; y < boardHeight; y++) {
				BlankScript clone = Instantiate(blank);
				clone.x = x;
				clone.y = y;

				boardControls[x, y] =  clone;

				// Cell centres start half a cell in from the board edges, and the bottom row sits
				// stolenHeight above the screen bottom. Example: cell (0,0) lands at x = 0.0125 +
				// 0.4 - 2.8125 = -2.4 and y = 0.4 - 5 + 1 = -3.6.
				clone.setEmpty(getBlankSpriteIDFromCoords(x, y));
				clone.transform.position = new Vector3(
					leftEdge + (heightToUseForOneBlank * (x+0.5f)) - worldScreenWidth/2,
					(heightToUseForOneBlank * (y+0.5f)) - worldScreenHeight/2 + stolenHeight,
					-1
				);

				//ciemna gwiazdka w tle
				BlankScript cloneBackground = Instantiate(clone);
				var cloneBackgroundPosition = cloneBackground.transform.position;
				cloneBackgroundPosition.z = 1;
				cloneBackground.transform.position = cloneBackgroundPosition;
				// This copy at z 1 lies behind the playable cell at z -1. It is not stored in
				// boardControls, so it keeps its empty background sprite and takes no clicks.
				cloneBackground.disable();
			}
		}

		//usuwamy głównego klona
		blank.gameObject.SetActive(false);
	}

	//gwiazdki rozmieszczane losowo nie wyglądają dobrze
	int getBlankSpriteIDFromCoords(int x, int y) {
		//ograniczenie rotacji wyłącznie do krawędzi
		if (x == 0) {

			//lewy dolny
			if (y == 0) {
				// Corners, edges and the interior map to background indices 0 to 8, so
				// backgroundSprites needs nine entries; (0,0) gives 7 and an interior cell gives
				// 0.
				return 7;
			} 
			//lewy gorny
			else if (y == boardHeight-1) {
				return 1;
			}

			return 8;

		} else if (x == boardWidth-1) {

			//prawy dolny
			if (y == 0) {
				return 5;
			} 
			//prawy gorny
			else if (y == boardHeight-1) {
				return 3;
			}

			return 4;

		} else {

			//dolna krawędź
			if (y == 0) {
				return 6;
			} 
			//górna krawędź
			else if (y == boardHeight-1) {
				return 2;
			}

			return 0;
		}
	}


	// Update is called once per frame
	void Update () {


	
	}

	public void NewGame() {
		// Logs boardHeight after the tablet resize, so tablets report the larger row count.
		Analytics.CustomEvent("newGame", new Dictionary<string, object>	{
			{ "boardHeight", boardHeight },
		});
		if (bannerView != null)
			bannerView.Destroy ();
		else
			Debug.Log ("bannerView = NULL !!!");
		// Reloading the scene runs Start again, which rebuilds the board and requests a new
		// banner; the old banner is destroyed first.
		UnityEngine.SceneManagement.SceneManager.LoadScene("gameScene");
	}

	public void Undo() {
		Debug.Log ("Undo Clicked");
		// A finished game cannot be undone; the phone vibrates instead.
		if (gameState == GameState.GameCompleted) {
			doVibrate ();
			return;
		}

		if (undoStack.Count > 0) {

			ClickLocation cl = undoStack.Pop () as ClickLocation;
			Debug.Log ("Undo at:" + cl.x + "," + cl.y);
			board [cl.x, cl.y] = FieldState.empty;
			boardControls [cl.x, cl.y].setEmpty(getBlankSpriteIDFromCoords(cl.x, cl.y));

			// Flipping the turn back gives the move to the player whose piece was removed: after
			// circle plays, nextMove is cross, and undo makes it circle again.
			if (nextMove == FieldState.circle) {
				nextMove = FieldState.cross;
			} else {
				nextMove = FieldState.circle;
			}
		} else {
			doVibrate ();
		}
	}

	void doVibrate() {
		Handheld.Vibrate ();
	}

	/// <summary>
	/// Counts consecutive cells matching (x,y)'s state, stepping by (dx,dy) and excluding the start
	/// cell, until a mismatch or the board edge. Example: circle at (3,3),(4,3),(5,3) and cross at
	/// (6,3) gives 2 going east.
	/// </summary>
	public int CheckSameFieldsLength(int x, int y, int dx, int dy) {
		FieldState t = board [x, y];
		int same = 0;

		while (true) {

			// Checking bounds
			if ((x + dx) < 0) break;
			if ((y + dy) < 0) break;
			if ((x + dx) >= boardWidth) break;
			if ((y + dy) >= boardHeight) break;

			Debug.Log ("Checking:" + (x + dx) + ", " + (y + dy));

			if (board [x + dx, y + dy] == t) {
				same++;
				x += dx;
				y += dy;
				continue;
			} else {
				break;
			}
		}

		return same;
	}

	public void CheckForWinner(int x, int y) {
		Debug.Log ("CheckForWinner");
		FieldState t = board [x, y];
		int sameNorth = CheckSameFieldsLength (x, y, 0, 1);
		int sameNorthEast = CheckSameFieldsLength (x, y, 1, 1);
		int sameEast = CheckSameFieldsLength (x, y, 1, 0);
		int sameSouthEast = CheckSameFieldsLength (x, y, 1, -1);
		int sameSouth = CheckSameFieldsLength (x, y, 0, -1);
		int sameSouthWest = CheckSameFieldsLength (x, y, -1, -1);
		int sameWest = CheckSameFieldsLength (x, y, -1, 0);
		int sameNorthWest = CheckSameFieldsLength (x, y, -1, 1);

		bool isWin = false;

		// Each sum leaves out the placed cell, so 4 means five in a line; longer lines also win.
		if ((sameNorth + sameSouth) >= 4) {
			isWin = true;
		} else if ((sameEast + sameWest) >= 4) {
			isWin = true;
		} else if ((sameNorthEast + sameSouthWest) >= 4) {
			isWin = true;
		} else if ((sameNorthWest + sameSouthEast) >= 4) {
			isWin = true;
		}

		if (isWin) {
			Debug.Log ("Win!");
			// Shrinks all placed pieces before marking, so the winners' later growth in Update is
			// relative to the reduced size.
			scaleDown ();
			MarkWinner (x, y, sameNorth, sameNorthEast, sameEast, sameSouthEast, sameSouth, sameSouthWest, sameWest, sameNorthWest);
			gameState = GameState.GameCompleted;
		}
	}

	void scaleDown()
	{
		for(int x = 0; x < boardWidth; x++) {
			for (int y = 0; y < boardHeight; y++) {
				boardControls [x, y].scaleDown ();
			}
		}
	}

	public void MarkWinner(int x, int y, 
	                       int sameNorth, int sameNorthEast, int sameEast, int sameSouthEast,
	                       int sameSouth, int sameSouthWest, int sameWest, int sameNorthWest
	)
	{
		boardControls [x, y].MarkWinner ();

		// Every line that reaches the threshold is highlighted, so one move that completes two
		// lines marks both. The offsets stay in bounds because the counts were limited by the
		// board edges.
		if ((sameNorth + sameSouth) >= 4) {
			for (int i = 1; i <= sameNorth; i++) {
				boardControls [x, y + i].MarkWinner ();
			}
			for (int i = 1; i <= sameSouth; i++) {
				boardControls [x, y - i].MarkWinner ();
			}
		} 
		if ((sameEast + sameWest) >= 4) {
			for (int i = 1; i <= sameEast; i++) {
				boardControls [x + i, y].MarkWinner ();
			}
			for (int i = 1; i <= sameWest; i++) {
				boardControls [x - i, y].MarkWinner ();
			}
		}
		if ((sameNorthEast + sameSouthWest) >= 4) {
			for (int i = 1; i <= sameNorthEast; i++) {
				boardControls [x + i, y + i].MarkWinner ();
			}
			for (int i = 1; i <= sameSouthWest; i++) {
				boardControls [x - i, y - i].MarkWinner ();
			}
		}
		if ((sameNorthWest + sameSouthEast) >= 4) {
			for (int i = 1; i <= sameNorthWest; i++) {
				boardControls [x - i, y + i].MarkWinner ();
			}
			for (int i = 1; i <= sameSouthEast; i++) {
				boardControls [x + i, y - i].MarkWinner ();
			}
		}

	}

	public void BoardClick(int x, int y) {
		// A click after a win only vibrates.
		if (gameState == GameState.GameCompleted)
			doVibrate ();

		if (gameState != GameState.GameInProgress) {
			return;
		}
		if (board [x, y] != FieldState.empty) {
			return;
		}


		// Pushed before the board changes, so the stack exactly mirrors the placed pieces.
		undoStack.Push (new ClickLocation (x, y));

		board [x, y] = nextMove;

		BlankScript bc = boardControls [x, y];

		if (nextMove == FieldState.circle) {
			bc.setCircle();
			nextMove = FieldState.cross;
		} else {
			bc.setCross();
			nextMove = FieldState.circle;
		}

		CheckForWinner (x, y);
	}
}
