/*
 * Scales a button sprite to half the screen width and pins it to the bottom-left corner; tapping
 * it starts a new game.
 */
using UnityEngine;

public class newButton : MonoBehaviour {
	private float worldScreenWidth;
	private float worldScreenHeight;
	public GameController controller;

	// Use this for initialization
	void Start () {
		ResizeSpriteToScreen();
		PositionSprite();
	}


	void ResizeSpriteToScreen() {
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		transform.localScale = Vector3.one; //(1, 1) x1 pixels per unit
		float width = sr.sprite.bounds.size.x;
		float height = sr.sprite.bounds.size.y;
		worldScreenHeight = Camera.main.orthographicSize * 2.0f;
		worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
		// Example: a 5.625-unit-wide screen and a 2-unit sprite give a stretch of about 1.41.
		float stretch = worldScreenWidth / 2 / width;
		this.transform.localScale = new Vector3(stretch, stretch, 1);
	}

	void PositionSprite() {
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		float posX = -1 * worldScreenWidth/2;
		// Dividing the pixel rect by 100 turns it into world units at 100 pixels per unit; moving
		// in by half the scaled size puts the sprite's corner on the screen corner.
		posX = posX + sr.sprite.rect.size.x / 2 / 100 *sr.transform.localScale.x;
		float posY = -1 * worldScreenHeight/2;
		// Uses localScale.x for the vertical offset too, which is correct because the scale set
		// above is uniform.
		posY = posY + sr.sprite.rect.size.y / 2 / 100 * sr.transform.localScale.x;

		this.transform.position = new Vector3(posX, posY, this.transform.position.z);
	}


	void OnMouseUp()
	{
		controller.NewGame ();
	}
}
