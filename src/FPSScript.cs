/*
 * Shows a smoothed frame time and frame rate as a white label on the left side of the screen.
 */
using UnityEngine;

public class FPSScript : MonoBehaviour
{
	float deltaTime = 0.0f;

	void Update()
	{
		// Moves the average 10% toward each new delta, so steady 16.7 ms frames settle at about 60
		// fps.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;

		GUIStyle style = new GUIStyle();

		Rect rect = new Rect(0, 200, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 100;
		style.normal.textColor = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(rect, text, style);
	}
}
