/*
 * Scales this sprite on start to half the main orthographic camera's visible world width and pins
 * it to the bottom-right corner. It also reports its scaled height to the controller and calls the
 * controller's Undo when a click is released on it.
 */
using UnityEngine;

public class undoButton : MonoBehaviour
{
    private float worldScreenWidth;
    private float worldScreenHeight;

    public GameController controller;

    public float stolenHeight;

    private void Start()
    {
        ResizeSpriteToScreen();
        // Must run after resizing, which sets the world screen sizes and scale this reads.
        PositionSprite();
    }
    private void ResizeSpriteToScreen()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();

        transform.localScale = Vector3.one;

        var width = sr.sprite.bounds.size.x;
        var height = sr.sprite.bounds.size.y;

        worldScreenHeight = Camera.main.orthographicSize * 2.0f;
        worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        // With orthographic size 5 on a 1920x1080 screen, width is about 17.78, so a 2-unit sprite
        // gets scale about 4.44.
        var scale = worldScreenWidth/2/ width;
        transform.localScale = new Vector3(scale, scale, 1);

        controller.stolenHeight = height* scale ;
    }

    private void PositionSprite()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();

        var xPos = 1.0f * worldScreenWidth / 2;
        // Pixel size divided by 100 gives world units at 100 pixels per unit, so subtracting half
        // the scaled width puts the right edge on the screen edge.
        xPos = xPos - sr.sprite.rect.size.x / 2 / 100 * sr.transform.localScale.x;

        var yPos = -1.0f * worldScreenHeight / 2;
        yPos = yPos+ sr.sprite.rect.size.y / 2 / 100 * sr.transform.localScale.x ;

        transform.position = new Vector3(xPos, yPos, transform.position.z);
    }
    void OnMouseUp()
    {
        controller.Undo();

    }
}
