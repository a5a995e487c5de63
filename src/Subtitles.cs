/*
 * Draws one line of subtitle text over a dark translucent strip on each GUI pass, building the
 * text from string ids through Main.strings. Initialize must run first to create the 1×1
 * background texture. Set and Remove change the shown text, and SetAlign picks top or bottom
 * placement. Nothing is drawn while text is null or the subtitles setting is off.
 */
using Assets.Project.Scripts.Base.Scene;
using UnityEngine;
using System.Text;
using System.Xml.Serialization;

public class Subtitles : MonoBehaviour, SubtitlesInterface
{
	private const float verticalOffsetInPercent = 90.0f;
	private const float maxWidthInPercent = 90.0f;
	private const int fontSize = 20;
	private Color textColor = Color.white;
	private Color backColor = new Color(0.0f, 0.0f, 0.0f, 0.75f);

	private string text;
	private bool topAlign = false;
	private Texture2D backgroundTexture = null;

	public void Initialize()
	{
		backgroundTexture = new Texture2D(1, 1);
		
		backgroundTexture.SetPixel(0, 0, backColor);
		backgroundTexture.Apply();
	}

	public void Set(int objectId, int textLabel)
	{
		text = string.Empty;
		if (objectId != 0)
		{
			// A nonzero object id adds a speaker prefix, giving text of the form Name: line.
			text = Main.strings.GetString(objectId);
			text += ": ";
		}
		text += Main.strings.GetString(textLabel);
	}
	
	public void Remove()
	{
		text = null;
	}
	
	public int Length()
	{
		if(text == null)
		{
			return 0;
		}
		return text.Length;
	}

	public void SetAlign(bool top)
	{
		topAlign = top;
	}
	
	void OnGUI()
	{

		if(!Main.instance.SettingsGetSubtitles() )
			return;

		if(text != null)
		{
			// These settings are written onto the skin's shared label style, which the GUI.Label
			// call below draws with.
			GUIStyle style = GUI.skin.GetStyle("Label");
			style.alignment = TextAnchor.MiddleCenter;
			style.fontSize = Main.ui.FindFontSize(fontSize);
			style.wordWrap = true;
			style.normal.textColor = textColor;
			style.font = Main.ui.GetFont();
			
			float width = Screen.width * maxWidthInPercent / 100f;
			float height = style.CalcHeight(new GUIContent(text), width);
			
			Rect labelRect = new Rect();
			labelRect.x = (Screen.width - width) / 2f;
			labelRect.width = width;
			
			Rect backgroundRect = new Rect();
			backgroundRect.x = 0;
			backgroundRect.width = Screen.width;
			
			if (!topAlign)
			{
				// The strip's bottom edge sits at 90% of screen height (10% when top-aligned) and
				// grows upward: with a screen height of 1000 and a text height of 60, y is 840.
				labelRect.y = Screen.height * verticalOffsetInPercent / 100f - height;
				backgroundRect.y = labelRect.y;
			}
			else
			{
				labelRect.y = Screen.height * 10 / 100f - height;
				backgroundRect.y = labelRect.y;
			}
			labelRect.height = height;
			backgroundRect.height = height;
			
			GUI.skin.box.normal.background = backgroundTexture;
			GUI.Box(backgroundRect, GUIContent.none);
			GUI.Label(labelRect, text);
		}
	}
}
