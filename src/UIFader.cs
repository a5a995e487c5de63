/*
 * Fader that shows a background sprite and a text chosen by a label hash, then fades in. Set picks
 * the background, configures the child Text control and returns how long the caller should wait.
 * When a tag is given, SceneObjectUpdate waits for Completed, fades out once, and posts the tag
 * through Main.ui.
 */
using UnityEngine;

public class UIFader : UIControl
{
    [System.Serializable]
    public struct Background
    {
        [SerializeField]
        public string textLabel;
        public Sprite sprite;
        public float attenuationSpeed;
        /// <summary>
        /// Extra seconds added to the time that Set returns.
        /// </summary>
        public float hold;
        /// <summary>
        /// Multiplied by 10 before it is given to the Text control.
        /// </summary>
        public int fontSize;
        public Color textColor;
    }

    //########################################################################
    //  PUBLIC METHODS
    string faderTag = null;
	
	public Background[] backgrounds;
    public Background defaultBackground;
    private Background selectedBackground;
	
	//------------------------------------------------------------------------
	public float Set( int textLabel, string tag = null, bool fadeIn = true)
	{
		this.faderTag = tag;
		
        selectedBackground = this.defaultBackground;
        if(this.backgrounds != null)
        {
            foreach (Background b in this.backgrounds)
            {
                // Compares each background's label hash with the given int, the same way callers
                // pass "loading".GetHashCode(). The last match wins, and defaultBackground is used
                // when none match.
                if (b.textLabel.GetHashCode() == textLabel)
                    selectedBackground = b;
            }
        }
        
        // With a scale share of 0, only alpha changes during the fade and the size stays fixed.
        this.attenuationScale = 0;
        this.attenuationSpeed = selectedBackground.attenuationSpeed;
        SpriteRenderer(true).sprite = selectedBackground.sprite;
        this.GetControl<UITextButton>("Text").fontSize = selectedBackground.fontSize * 10;
		this.GetControl<UITextButton>("Text").SetText( Main.strings.GetString( textLabel));
        this.GetControl<UITextButton>("Text").SetColor(selectedBackground.textColor);

        this.GetControl<UITextButton>("Text").UpdateText();

		Show( true, fadeIn);
		base.gameObject.SetActive( true);
		
		// Applies the current attenuation at once, so the new sprite has the right alpha before
		// the next update.
		this.Attenuate( this.attenuation);
		
		// Example: speed 2 and hold 1.5 return 0.5 + 1.5 = 2 seconds.
		return this.GetFadeInTime() + selectedBackground.hold;
	}
	
	//------------------------------------------------------------------------
    public override void Attenuate(float attenuation)
    {
        base.Attenuate(attenuation);
    }

	//------------------------------------------------------------------------
    public float GetFadeInTime()
    {
		// A zero or negative speed counts as an instant fade, giving 0 seconds.
		if( this.selectedBackground.attenuationSpeed < Mathf.Epsilon)
			return 0;
        return 1 / this.selectedBackground.attenuationSpeed;
    }
	
	//------------------------------------------------------------------------
    public void Remove()
    {
		faderTag = null;
		Show( false);
    }
	
	//------------------------------------------------------------------------
	public bool Completed()
	{
		// Counts as done when fully faded in or when hidden.
		return (attenuation == 1 || !Visible);
	}

	//------------------------------------------------------------------------
    public override void SceneObjectUpdate()
    {
		// The tag is cleared before posting, so the event fires only once even if a handler calls
		// Set again.
		if( faderTag != null && Completed())
		{
			var tag = faderTag;
			faderTag = null;
			Show(false);
			Main.ui.PostEvent( tag);
		}
		
        base.SceneObjectUpdate();
    }
}
