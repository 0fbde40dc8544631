/*
 * Runs one board cell: shows its background, circle or cross sprite, plays a random sound when a
 * piece is placed, animates the piece, and passes clicks to the controller with its grid
 * coordinates. The controller changes its state through setEmpty, setCircle, setCross, MarkWinner
 * and scaleDown. Update only reads that state.
 */
using UnityEngine;

public class BlankScript : MonoBehaviour {
	/// <summary>
	/// Column and row of this cell in the controller's arrays, passed back unchanged to BoardClick.
	/// </summary>
	public int x;
	public int y;
	public GameController controller;

	public Sprite[] backgroundSprites;
	public Sprite[] circleSprites;
	public Sprite[] crossSprites;
	public Sprite circleSuccess;
	public Sprite crossSuccess;

	private bool scaled = false;

	public AudioClip[] soundsCross;
	public AudioClip[] soundsCircle;

	/// <summary>
	/// Current frame index in circleSprites or crossSprites; setCircle and setCross reset it to 0.
	/// </summary>
	private int spriteUsed = 0;
	private int mSecPerFrame = 200;
	private int blinkability = 10; //w procentach
	private bool isWinner = false;
	private float time = 0;
	private bool disabled = false;
	private bool soundPlayed = false;
	public float scale = 1.3f;

	GameController.FieldState state;

	public void disable() {
		disabled = true;
	}

	public void enable() {
		disabled = false;
	}

	void Start() {	
		// Integer Random.Range excludes the upper bound, so each cell gets a 3 to 29 percent
		// restart chance, and the cells do not blink in step.
		blinkability = Random.Range (3, 30);
	}

	public Sprite RandomSprite(Sprite[] source) {
		int i = Random.Range(0, source.Length);
		return source[i];
	}

	public void setCircle() {
		this.GetComponent<SpriteRenderer> ().sprite = circleSprites [0];
		spriteUsed = 0;
		state = GameController.FieldState.circle;
		PlayRandom ();
	}

	/// <summary>
	/// Does nothing while a clip is still playing, so rapid moves do not cut each other off. The
	/// state must be set before this call, because it chooses the clip set.
	/// </summary>
	public void PlayRandom() {
		if (this.GetComponent<AudioSource> ().isPlaying)
			return;
		
		if (state == GameController.FieldState.cross) {
			this.GetComponent<AudioSource> ().clip = soundsCross [Random.Range (0, soundsCross.Length)];
			this.GetComponent<AudioSource> ().Play ();
		} else if (state == GameController.FieldState.circle) {
			this.GetComponent<AudioSource> ().clip = soundsCircle [Random.Range (0, soundsCircle.Length)];
			this.GetComponent<AudioSource> ().Play ();
		}
		soundPlayed = true;

	}

	public void setCross() {
		this.GetComponent<SpriteRenderer> ().sprite = crossSprites [0];
		spriteUsed = 0;
		state = GameController.FieldState.cross;
		PlayRandom ();
	}

	public void setEmpty(int id) {
		this.GetComponent<SpriteRenderer> ().sprite = backgroundSprites [id];
		state = GameController.FieldState.empty; 	
	}

	// Update is called once per frame
	void Update () {
		float curTime = Time.time;
		float timePassed = curTime - time;
		// The animation advances at most once per mSecPerFrame ms. At 60 fps that is about every
		// 12th frame.
		if ((timePassed * 1000) < mSecPerFrame) {
			return;
		}
		time = curTime;
	
		if (state == GameController.FieldState.circle) {
			if (isWinner) {
				this.GetComponent<SpriteRenderer> ().sprite = circleSuccess;
				if (!scaled) {
					scaled = true;
					// The controller's scaleDown first divides every placed piece by scale. So a
					// winner ends at scale times its base size, 1.3 by default, and the other
					// pieces end at 1/1.3.
					this.transform.localScale *= (scale*scale);
				}
			} else if (spriteUsed < circleSprites.Length-1) {
				spriteUsed++;
				this.GetComponent<SpriteRenderer> ().sprite = circleSprites [spriteUsed];
			} else {
				// On the last frame the piece stays put. Each tick it has a blinkability percent
				// chance to reset the index, and the next tick then shows frame 1 and replays the
				// animation.
				if (Random.Range (0, 100) < blinkability) {
					spriteUsed = 0;
				}
			}
		} else if (state == GameController.FieldState.cross) {

			if (isWinner) {
				this.GetComponent<SpriteRenderer> ().sprite = crossSuccess;
				if (!scaled) {
					scaled = true;
					this.transform.localScale *= (scale*scale);
				}
			} else if (spriteUsed < crossSprites.Length-1) {
				spriteUsed++;
				this.GetComponent<SpriteRenderer> ().sprite = crossSprites [spriteUsed];
			} else {
				if (Random.Range (0, 100) < blinkability) {
					spriteUsed = 0;
				}
			}
		} 
	
	}

	public void OnMouseDown() {
		// Background copies made by the controller are disabled, so clicks on them do nothing.
		if (disabled == true)
			return;

		controller.BoardClick (x, y);
		
	}

	public void MarkWinner() {
		isWinner = true;
		if (state == GameController.FieldState.circle) {
			this.GetComponent<SpriteRenderer> ().sprite = circleSuccess;
		} else {
			this.GetComponent<SpriteRenderer> ().sprite = crossSuccess;
		}
	}

	public void scaleDown() {
		if (state == GameController.FieldState.empty)
			return;
		this.transform.localScale /= scale;
	}

}
