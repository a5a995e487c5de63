/*
 * Text control on a TextMesh. It resolves its text through Main.strings, scales the font to the
 * camera's pixel density, can wrap to a RectTransform width, and switches text colour on hover.
 * UpdateText recomputes the font size and then calls TranslateWrapAndAssign, which SetText also
 * calls directly. SetTextHard writes the text with no translation or wrapping. The class is marked
 * ExecuteInEditMode, so its Unity callbacks also run in the editor.
 */
using System.Collections.Generic;
using UnityEngine;
//------------------------------------------------------------------------
[ExecuteInEditMode]
public class UITextButton : UISpeedButton
{
    //########################################################################
    //  PUBLIC PROPERTIES

    private const string separators = "~!@#$%^&*()_+=-`\\[];/.,<>?|";
    /// <summary>
    /// Either a string ID, a label to translate, or literal text. When empty, a label is built from
    /// object names.
    /// </summary>
    public string text;
    public int fontSize;
    public bool wrap;
	public bool translate = true;
	
    //########################################################################
    //  PUBLIC METHODS
	
	//------------------------------------------------------------------------
	string translatedText;
	

	//------------------------------------------------------------------------
	public override void SceneObjectInitialize()
	{
		base.SceneObjectInitialize();
				
		var textMesh = GetComponent<TextMesh>();
		// The text starts in the normal colour.
		textMesh.color = normalColor;
	}
	
	
	//------------------------------------------------------------------------
    public override void UpdateText()
    {
        base.UpdateText();

        if (fontSize < 1)
            fontSize = 1;

        var p0 = new Vector3(0.0f, 0.0f, 0);
        var p1 = new Vector3(1.0f, 0.0f, 0);

        var cam = GameObject.FindObjectOfType<Camera>();
        var p0s = cam.WorldToScreenPoint(p0);
        var p1s = cam.WorldToScreenPoint(p1);

        // Gives screen pixels per world unit divided by 100. Example: 200 px per unit and fontSize
        // 30 give distance 2, mesh font size 60 and character size 0.025.
        var distance = (p1s.x - p0s.x) * 0.01f;

        var textMesh2 = GetComponent<TextMesh>();
        textMesh2.fontSize = (int)(distance * fontSize);
        // Font size times character size comes to 0.05 × fontSize on any screen. Text keeps its
        // world size, while glyph resolution follows screen density.
        textMesh2.characterSize = 0.05f / distance;

		TranslateWrapAndAssign();
    }
	
	//------------------------------------------------------------------------
	void TranslateWrapAndAssign()
	{
		// With translate off, the text is used as it is.
		if( !translate)
			translatedText = this.text;
		else
		{
			var transformForHashin = transform;
			var labelToFind = this.text;
			// Empty text builds a label by walking up the hierarchy and prepending each name,
			// stopping before an object named ui or at the root. Example: start under menu under
			// ui gives "menustart".
			if( string.IsNullOrEmpty( labelToFind))
				for( ; null != transformForHashin; transformForHashin = transformForHashin.parent)
				{
					if( "ui" == transformForHashin.gameObject.name)
						break;
					labelToFind = transformForHashin.name + labelToFind;
				}
			
			// Loads the string table on first use.
			if( Main.strings == null)
				Main.LoadStrings();

            int stringId;
            // A label that parses as an int is used as a string ID; any other label goes through
            // TranslateString.
            if (int.TryParse( labelToFind, out stringId))
            {
                translatedText = Main.strings.GetString(stringId);
            }
            else
            {
                translatedText = Main.strings.TranslateString( labelToFind);
            }
            
			// A missing translation shows the label in angle brackets, for example <menustart>.
			if( translatedText == null)
				translatedText = "<" + labelToFind + ">";
		}
		
		var textMesh = GetComponent<TextMesh>();
		
		if( this.wrap)
		{
			// Wrapping needs a RectTransform for the width. Without one, the text is assigned
			// unwrapped.
			if( null == GetComponent<RectTransform>())
				Debug.LogWarning( "UITextButton::TranslateWrapAndAssign: wrap is on, but RectTransform is not assigned");
			else
			{
				// Assigned before measuring, because GetCharWidth reads each character from
				// textMesh.text by the same index.
				textMesh.text = translatedText;
				
				int lastSeparatorIndex = -1;
				float currentWidth = 0;
				string newString = string.Empty;
				var maxWidth = GetComponent<RectTransform>().rect.width;
				
				int lastLocatedIndex = 0;
				for( int index = 0; index < translatedText.Length; )
				{

					// Only characters in separators can be break points, and space is not one of
					// them. A separator counts only after some width has been used, so the first
					// character of a line is never a break point.
					if( currentWidth > 0)
					{
						for( int s = UITextButton.separators.Length - 1; s >= 0; --s)
						{
							if( UITextButton.separators[s] == translatedText[index])
							{
								lastSeparatorIndex = index;
							}
						}
					}
					// Width is added before the checks, so the character at index counts towards
					// the current line.
					currentWidth += GetCharWidth( index, textMesh);
					if( translatedText[index] == '\n')
					{
						// At a newline, the line is copied including the newline with its leading
						// spaces and tabs removed. Measuring starts fresh after it.
						var newStringPart = translatedText.Substring( lastLocatedIndex, index + 1 - lastLocatedIndex);
						int i = 0;
						for( ; i < newStringPart.Length; ++i)
							if( newStringPart[i] != ' ' && newStringPart[i] != '\t')
								break;
						newString += newStringPart.Remove( 0, i);
						index++;
						lastLocatedIndex = index;
						lastSeparatorIndex = -1;
						currentWidth = 0;
					}
					else if( currentWidth > maxWidth && lastSeparatorIndex >= 0)
					{
						// Over width with a known separator, the line ends just after that
						// separator and a newline is added. Scanning restarts after it, so
						// characters past the separator are measured again on the new line. With
						// no separator, the line keeps growing.
						var newStringPart = translatedText.Substring( lastLocatedIndex, lastSeparatorIndex + 1 - lastLocatedIndex);
						int i = 0;
						for( ; i < newStringPart.Length; ++i)
							if( newStringPart[i] != ' ' && newStringPart[i] != '\t')
								break;
						newString += newStringPart.Remove( 0, i);
						newString += "\n";
						index = lastSeparatorIndex + 1;
						lastLocatedIndex = index;
						lastSeparatorIndex = -1;
						currentWidth = 0;
					}
					else
						++index;
				}
				// Appends the unfinished tail as it is, including any leading spaces.
				newString += translatedText.Substring( lastLocatedIndex, translatedText.Length - lastLocatedIndex);
				translatedText = newString;
			}
		}
		
		textMesh.text = translatedText;
	}
    /// <summary>
    /// Width of one character: the font advance for the mesh's font size and style, times
    /// characterSize and 0.1. A character the font lacks counts as 0.
    /// </summary>
    private float GetCharWidth(int n, TextMesh mesh)
    {
        CharacterInfo info;
        float length = 0;
        if (mesh.font.GetCharacterInfo(mesh.text[n], out info, mesh.fontSize, mesh.fontStyle))
        {
            length += info.advance;
        }
        return length * mesh.characterSize * 0.1f;
    }

	//------------------------------------------------------------------------
	public void SetTextHard( string textToSet)
	{
		// Skips translation and wrapping. The text is still stored, so a later UpdateText
		// translates and wraps it.
		this.text = textToSet;
		var textMesh = GetComponent<TextMesh>();
		textMesh.text = this.text;
	}
	
	//------------------------------------------------------------------------
	public void SetText( string textToSet)
	{
		this.text = textToSet;
		TranslateWrapAndAssign();
    }
	
	//------------------------------------------------------------------------
	public void SetColor( Color color)
	{
		// Also stored as normalColor, so SetOff returns to this colour after hover.
		this.normalColor = color;
        var textMesh = GetComponent<TextMesh>();
        textMesh.color = color;
	}
	
	//------------------------------------------------------------------------
	public override void SetAttenuationAlpha( float attenuation)
	{
        base.SetAttenuationAlpha( attenuation);

        // The base call fades sprites; this line also fades the text mesh.
        var textMesh = this.gameObject.GetComponent<TextMesh>();
		var newColor = textMesh.color;
		newColor.a = attenuation;
		textMesh.color = newColor;
	}
	
	//------------------------------------------------------------------------
	protected override void SetOn()
	{		
        // Only the text colour changes; the base class's animation and sprite tint are not used.
        var textMesh = GetComponent<TextMesh>();
        textMesh.color = this.speedColor;
	}
	
	//------------------------------------------------------------------------
	protected override void SetOff()
	{		
        var textMesh = GetComponent<TextMesh>();
        textMesh.color = this.normalColor;
	}
}
//------------------------------------------------------------------------
