/*
 * Draws a dismissable message panel with Unity's immediate-mode GUI. Each OnGUI pass wraps the
 * stored text, centres it at three quarters of the screen height, stretches a three-slice sprite
 * behind it and draws the text over a dark outline. SetText only stores the string for the next
 * frame, and a tap hides the panel.
 */
using UnityEngine;

public class Info : UIControl
{
	private const float leftOffsetInLines = 2;
	private const int fontSize = 24;
	private string text = null;
	private Color textColor = Color.white;

	// Rendering
	public Sprite sprite;

	/// <summary>
	/// Any tap begin hides the panel and is reported as handled.
	/// </summary>
	public override bool OnTapBeginHandler(UIControl reciever, string path, Vector2 pointerPosition)
	{
		Show(false);

		return true;
	}

	public void SetText(string text)
	{
		this.text = text;
	}

	public void OnGUI()
	{
		GUIStyle style = GUI.skin.GetStyle("Label");
		style.alignment = TextAnchor.MiddleLeft;
		style.font = Main.ui.GetFont();
		style.fontSize = Main.ui.FindFontSize(fontSize);
		style.wordWrap = true;

		// The height of one empty line at this font size is the unit for the side margins, two
		// lines on each side.
		float em = style.CalcHeight(new GUIContent(string.Empty), 0);
		float leftOffset = em * leftOffsetInLines;
		float labelWidth = Screen.width - leftOffset * 2;
		
		float labelHeight = style.CalcHeight(new GUIContent(text), labelWidth);
		float labelY = Screen.height * 0.75f - labelHeight * 0.5f;

		// Фоновая подложка
		Color saveColor = Color.white;
		saveColor.a= attenuation;
		GUI.color = saveColor;

		// The panel is the label grown by 1.5 label heights left and right and by one above and
		// below: with labelHeight 40 and leftOffset 48 it starts at x -12 and y labelY-40, and is
		// 120 high.
		Rect rect = new Rect(leftOffset - labelHeight * 1.5f, labelY - labelHeight, labelWidth + labelHeight * 1.5f * 2.0f, labelHeight + labelHeight * 2.0f);
		rect.width = Utils.Max(rect.width, rect.height * 2);

		// The left and right caps are squares of panel height and the middle stretches between
		// them; the minimum width of twice the height keeps that middle width non-negative.
		Rect rect0 = new Rect(rect.x, rect.y, rect.height, rect.height);
		Rect rect1 = new Rect(rect.x + rect.width - rect.height, rect.y, rect.height, rect.height);
		Rect rect2 = new Rect(rect.x + rect.height, rect.y, rect.width - rect.height * 2.0f, rect.height);


		Rect u = Utils.GetSpriteUV(sprite);

		Rect u0 = new Rect(u.x, u.y, u.height, u.height);
		Rect u1 = new Rect(u.x + u.width - u.height, u.y, u.height, u.height);
		Rect u2 = new Rect(u.x + u.height, u.y, u.width - u.height * 2.0f, u.height);

		GUI.DrawTextureWithTexCoords(rect0, sprite.texture, u0);
		GUI.DrawTextureWithTexCoords(rect1, sprite.texture, u1);
		GUI.DrawTextureWithTexCoords(rect2, sprite.texture, u2);

		// Текст
		Color panelTextColor = textColor;

		Rect labelRect = new Rect(leftOffset, labelY, labelWidth, labelHeight);

		// Half-alpha black at four one-pixel offsets forms an outline under the label, which is
		// then drawn in textColor.
		style.normal.textColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);

		GUI.Label(new Rect(labelRect.x - 1.0f, labelRect.y + 0.0f, labelRect.width, labelRect.height), text);
		GUI.Label(new Rect(labelRect.x + 1.0f, labelRect.y + 0.0f, labelRect.width, labelRect.height), text);
		GUI.Label(new Rect(labelRect.x + 0.0f, labelRect.y - 1.0f, labelRect.width, labelRect.height), text);
		GUI.Label(new Rect(labelRect.x + 0.0f, labelRect.y + 1.0f, labelRect.width, labelRect.height), text);

		style.normal.textColor = panelTextColor;

		GUI.Label(labelRect, text);

		GUI.color = Color.white;
	}
}
