/*
 * Runs the title menu. Show picks the usable continue button, starts the menu music and caches the
 * background and moon controls. SceneObjectUpdate then scrolls and pulses those two every frame.
 * Taps either open sibling menus or start a fader, and the fader reports back through OnUIEvent to
 * finish continuing the game.
 */
using UnityEngine;
using System.Xml.Serialization;

public class MainMenu : UIControl
{
	private const float backgroundSpeed = 0.02f;
	private const float moonSpeed = 0.075f;
	private const float moonPower = 0.25f;

    public AudioClip music;

	private UIControl background;
	private UIControl moon;

    public override void Show(bool show, bool attenuate = true)
    {
        base.Show(show, attenuate);

        if (show)
        {
			// Exactly one of the live and grayed continue buttons is shown, depending on whether a
			// game can be continued.
			if (!Main.instance.CanContinueGame())
			{
		        var continueGame = GetControl("MAIN/continueGame");

				continueGame.Show(false);

		        var continueGameGrayed = GetControl("MAIN/continueGameGrayed");

				continueGameGrayed.Show(true);
			}
			else
			{
		        var continueGame = GetControl("MAIN/continueGame");

				continueGame.Show(true);

		        var continueGameGrayed = GetControl("MAIN/continueGameGrayed");

				continueGameGrayed.Show(false);
			}

			Main.instance.MusicSetMusic(music);


            // Cached here so the per-frame animation in SceneObjectUpdate can skip them while they
            // are null.
            background = GetControl("background");
            moon = GetControl("moon");

			GetControl("F2PUnlock").Show(false, false);
			GetControl("F2PUnlock/ENG").Show(false, false);
			GetControl("F2PUnlock/RUS").Show(false, false);
        }
    }

	public override void UpdateText()
	{
		base.UpdateText();

		// Only the Russian logo is shown for RU; every other language gets the English logo.
		if (Main.Lang.RU == Main.instance.language)
		{
			GetControl("LOGO/RUS").Show(true, false);
			GetControl("LOGO/ENG").Show(false, false);
		}
		else
		{
			GetControl("LOGO/RUS").Show(false, false);
			GetControl("LOGO/ENG").Show(true, false);
		}
	}

    public override void SceneObjectUpdate()
    {
        base.SceneObjectUpdate();

		// Once the full version is bought, the unlock offer is hidden again on every frame.
		if ( Main.instance.buyFullVersion){
			GetControl("F2PUnlock").Show(false, false);
		}

        if (null != background)
        {
            // The background scrolls left by half its scaled width over 50 seconds and then jumps
            // back. At time 0, pos is (0+25)*0.02 = 0.5, so x = -0.25 * width * scale.
            float pos = (Main.instance.TimeSinceAppStart() + 25) * backgroundSpeed;
            pos -= (int)pos;

            Vector3 lp = background.transform.localPosition;

            lp.x = -0.5f * pos * background.FindSpriteSize().x * background.transform.localScale.x;

            background.transform.localPosition = lp;
        }

        if (null != moon)
        {
            // A triangle wave with a period of about 13.3 seconds rises from 0 to 1 and falls
            // back. After Delinearize, a value v becomes 1 + (v-0.5)*0.25, so v in 0..1 scales the
            // moon between 0.875 and 1.125.
            float scale = Main.instance.TimeSinceAppStart() * moonSpeed;
            scale -= (int)scale;
            scale = 1.0f - Mathf.Abs(0.5f - scale) * 2.0f;

            scale = Utils.Delinearize(scale);

            scale = 1.0f + (scale - 0.5f) * moonPower;

            Vector3 scale3 = moon.transform.localScale;

            scale3.x = scale;
            scale3.y = scale;

            moon.transform.localScale = scale3;
        }
    }

    public override bool OnUIEvent(string eventName)
    {
        switch (eventName)
        {
			// Raised by the fader started from the ContinueGame tap. On mobile the rate prompt
			// appears while the Rate preference is 0, which is also its default when unset.
			case "faderContinueGame":
			{
				Show(false, false);

				Main.instance.ContinueGame();
					
				if( Main.isMobile){
					int state = PlayerPrefs.GetInt("Rate");

					if (state == 0)
					{
						GetControl("../RateUs").Show(true, true);
					}
				}	
                return true;
			}

            default:
                return false;
        }
    }

	public override bool OnTapHandler(UIControl reciever, string path, Vector2 pointerPosition)
	{
        switch (reciever.name)
        {
			// Taps on the unlock offer are absorbed without action.
			case "F2PUnlock":
			return true;
            case "NewGame":
            {
				GetControl("MAIN").Show(false, false);

	            // With no current scene the game goes straight to the control menu; otherwise the
	            // player must confirm first, since a game is in progress.
	            if (null == Main.instance.StatesFindCurrentSceneName())
	            {
	                GetControl("controlMenu").Show(true, true);
	            }
	            else
	            {
	                GetControl("sureMenu").Show(true, true);
	            }
                return true;
            }

            case "Settings":
            {
				GetControl("../SettingsMenu").Show(true, true);
                return true;
            }

            case "ContinueGame":
            {
                // Continuing is deferred: the fader later raises faderContinueGame, which
                // OnUIEvent handles.
                GetControl("../fader")
                .GetComponent<UIFader>().Set("loading".GetHashCode(), "faderContinueGame");
                return true;
            }

			case "Credits":
			{
				GetControl<Credits>("../Credits").Begin(true);
				return true;
			}

			case "QuitGame":
            {
                Application.Quit();
                return true;
            }

            case "LoadGame":
            {
                GetControl<SaveLoadMenu>("../SaveLoadMenu").SetLoadMode();
                GetControl("../SaveLoadMenu").Show(true, true);
                return true;
            }

		    // Unknown controls still count as handled.
		    default:
	        {
	            return true;
	        }
		}
	}
}
