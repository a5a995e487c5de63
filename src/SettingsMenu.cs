/*
 * The settings panel. On initialisation it sets up the monitor selector on desktop and hides the
 * display controls on mobile. Each Show syncs the toggles, sliders and Google Play buttons with
 * the settings held by Main.instance, and hiding the panel saves those settings. Taps and drags
 * change the settings right away, and the toggles call UpdateControls again so their animations
 * match the new values.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class SettingsMenu : UIControl
{
	/// <summary>
	/// The monitor index read at initialisation. Later selections are compared with it to decide
	/// whether DisplayDescription is shown.
	/// </summary>
	private int numSysttemMon;
    public SettingsMenu()
    {

    }

    public override void SceneObjectInitialize()
    {
        base.SceneObjectInitialize();

		if (!Main.isMobile)
		{
            numSysttemMon = PlayerPrefs.GetInt("UnitySelectMonitor");

            // The stored index is 0-based and is shown 1-based.
            GetControl<UITextButton>("NumDisplay").SetText((numSysttemMon + 1).ToString());

		}else{
            GetControl("../SettingsMenu/InfoGamePad").Show(false);
			GetControl("../SettingsMenu/Display").Show(false);
			GetControl("../SettingsMenu/NumDisplay").Show(false);
			GetControl("../SettingsMenu/DisplayDescription").Show(false);
        }

        // Hiding all five and then showing GooglePlay leaves only GooglePlay visible here; the
        // sign-in and achievement buttons appear only when UpdateControls runs.
        GetControl("../SettingsMenu/GooglePlay").Show(false);
        GetControl("../SettingsMenu/GogglePlayInActiv").Show(false);
        GetControl("../SettingsMenu/GogglePlayAchActiv").Show(false);
        GetControl("../SettingsMenu/GogglePlayIn").Show(false);
        GetControl("../SettingsMenu/GogglePlayAch").Show(false);

		GetControl("../SettingsMenu/GooglePlay").Show(true);

		if(Main.instance.isAuthorization()){
		    GetControl("../SettingsMenu/GogglePlayIn").Show(false);
    		GetControl("../SettingsMenu/GogglePlayAch").Show(false);	
		}else{
            GetControl("../SettingsMenu/GogglePlayInActiv").Show(false);
        	GetControl("../SettingsMenu/GogglePlayAchActiv").Show(false);
		}

    }
	public override void Show(bool show, bool attenuate = true)
    {
        base.Show(show, attenuate);

        // ContinueGame is offered only when the main menu is not visible, so it appears only when
        // settings are opened from inside the game.
        GetControl("ContinueGame").Show(!GetControl("../MainMenu").Visible);

        if (Visible)
        {
            UpdateControls();
        }
        else
        {
            // Closing the panel is the point where settings are saved.
            Main.instance.SettingsSave();
        }
	}

    public void UpdateControls()
    {
        if (Main.instance.SettingsGetSubtitles())
        {
            // The subtitles and language buttons show on or off; every language other than EN
            // shows on.
            GetControl<UISpeedButton>("Subtitles").PlayAnimation("on".GetHashCode());
        }
        else
        {
            GetControl<UISpeedButton>("Subtitles").PlayAnimation("off".GetHashCode());
        }

        if (Main.Lang.EN == Main.instance.SettingsGetLanguage())
        {
            GetControl<UISpeedButton>("Language").PlayAnimation("off".GetHashCode());
        }
        else
        {
            GetControl<UISpeedButton>("Language").PlayAnimation("on".GetHashCode());
        }

        if (UIInterfaceType.oldschool == Main.instance.SettingsGetInterface())
        {
            GetControl<UISpeedButton>("Interface").PlayAnimation("classic".GetHashCode());

            // An analytics event for the current interface type is sent on every call, so it is
            // sent on each show and after each toggle.
            Analytics.CustomEvent("chooseControl", new Dictionary<string, object>
            {
                { "typeControl", "Classic" }
            });
        }
        else
        {
            GetControl<UISpeedButton>("Interface").PlayAnimation("simple".GetHashCode());

            Analytics.CustomEvent("chooseControl", new Dictionary<string, object>
            {
                { "typeControl", "Easy" }
            });
        }

        GetControl("volumeSlider").GetComponent<UISlider>().SetValue(Main.instance.SettingsGetVolume());
        GetControl("musicVolumeSlider").GetComponent<UISlider>().SetValue(Main.instance.SettingsGetMusicVolume());

        // All four Google Play buttons are shown, then one pair is hidden. A signed-in player
        // keeps the Activ pair (sign out and achievements), and anyone else keeps the sign-in
        // pair.
        GetControl("../SettingsMenu/GogglePlayInActiv").Show(true);
        GetControl("../SettingsMenu/GogglePlayAchActiv").Show(true);
        GetControl("../SettingsMenu/GogglePlayIn").Show(true);
        GetControl("../SettingsMenu/GogglePlayAch").Show(true);

		if(Main.instance.isAuthorization()){
		    GetControl("../SettingsMenu/GogglePlayIn").Show(false);
    		GetControl("../SettingsMenu/GogglePlayAch").Show(false);	
		}else{
            GetControl("../SettingsMenu/GogglePlayInActiv").Show(false);
        	GetControl("../SettingsMenu/GogglePlayAchActiv").Show(false);
		}
    }

    /// <summary>
    /// Dragging a volume slider applies its value live. Taps on the same sliders are handled in
    /// OnTapHandler by control name.
    /// </summary>
    public override bool OnDragHandler(UIControl reciever, string path, Vector2 pointerPosition)
    {
        if ("VolumeSlider" == path)
        {
            float v = reciever.GetComponent<UISlider>().GetValue();
			Main.instance.SettingsSetVolume(v);
	        return true;
        }
        else

        if ("MusicVolumeSlider" == path)
        {
            float v = reciever.GetComponent<UISlider>().GetValue();
			Main.instance.SettingsSetMusicVolume(v);
	        return true;
        }

    	return true;
	}

	public override bool OnTapHandler(UIControl reciever, string path, Vector2 pointerPosition)
	{
        switch (reciever.name)
        {
        case "GogglePlayInActiv" :
            // Signing out swaps the visible Google Play pair without waiting for the result of the
            // call.
            Main.instance.LogOutSocial();
            GetControl("../SettingsMenu/GogglePlayInActiv").Show(false);
            GetControl("../SettingsMenu/GogglePlayAchActiv").Show(false);
            GetControl("../SettingsMenu/GogglePlayIn").Show(true);
            GetControl("../SettingsMenu/GogglePlayAch").Show(true);
            return true;

        case "GogglePlayAchActiv" :
            Main.instance.AchievementsUI();
            return true;

        case "GogglePlayIn" :
            Main.instance.Authorization();
            GetControl("../SettingsMenu/GogglePlayInActiv").Show(true);
            GetControl("../SettingsMenu/GogglePlayAchActiv").Show(true);
            GetControl("../SettingsMenu/GogglePlayIn").Show(false);
            GetControl("../SettingsMenu/GogglePlayAch").Show(false);
            return true;

        case "InfoGamePad" :
            GetControl("../GamePad").Show(true, true);
            return true;

	    case "Language":
	    {
	        // The language toggles only between EN and RU; any language other than EN switches to
	        // EN.
	        if (Main.Lang.EN == Main.instance.SettingsGetLanguage())
	        {
	            Main.instance.SettingsSetLanguage(Main.Lang.RU);
	        }
	        else
	        {
	            Main.instance.SettingsSetLanguage(Main.Lang.EN);
	        }

	        UpdateControls();

	        return true;
	    }

	    case "SubtitlesBack":
	    {
	        Main.instance.SettingsSetSubtitles(!Main.instance.SettingsGetSubtitles());

	        UpdateControls();

	        return true;
	    }

	    case "InterfaceBack":
	    {
	        // The interface type alternates between oldschool and kiddy.
	        if (UIInterfaceType.oldschool == Main.instance.SettingsGetInterface())
	        {
	            Main.instance.SettingsSetInterface(UIInterfaceType.kiddy);
	        }
	        else
	        {
	            Main.instance.SettingsSetInterface(UIInterfaceType.oldschool);
	        }

	        UpdateControls();

	        return true;
	    }

		case "ContinueGame":
		{
			Show(false, true);
			return true;
		}

        case "Display":
        {
            // Monitors cycle with wrap-around: with 3 displays and a stored index of 2, the index
            // becomes 3, wraps to 0, and the button shows 1. With one display nothing changes.
            int max = Display.displays.Length;

            if (max <= 1) return true;
            int numMon = PlayerPrefs.GetInt("UnitySelectMonitor");

            ++numMon;

            if (numMon >= max)
                numMon = 0;

            PlayerPrefs.SetInt("UnitySelectMonitor", numMon);

            // The chosen display's native resolution is stored next to the monitor index.
            PlayerPrefs.SetInt("Screenmanager Resolution Height", 
				Display.displays[numMon].systemHeight);
            PlayerPrefs.SetInt("Screenmanager Resolution Width", 
				Display.displays[numMon].systemWidth);
            GetControl<UITextButton>("NumDisplay").SetText((numMon+1).ToString());

			// DisplayDescription is shown only while the selection differs from the monitor read
			// at initialisation.
			if(numMon == numSysttemMon){
                GetControl("../SettingsMenu/DisplayDescription").Show(false);
			}else{
                GetControl("../SettingsMenu/DisplayDescription").Show(true);
			}
            return true;
        }

		case "QuitGame":
		{
            // The game is unloaded and then slot 0, the slot SaveLoadMenu labels as auto, is saved
            // before the main menu returns.
            Main.instance.UnloadGame();
            Main.instance.StatesSave(0);

			Show(false, true);
			GetControl("../mainMenu").Show(true, true);

			return true;
		}

	    case "VolumeSlider":
	    {
	        float v = reciever.GetComponent<UISlider>().GetValue();
			Main.instance.SettingsSetVolume(v);
	        return true;
	    }

	    case "MusicVolumeSlider":
	    {
	        float v = reciever.GetComponent<UISlider>().GetValue();
			Main.instance.SettingsSetMusicVolume(v);
	        return true;
	    }

        case "SaveGame":
        {
            GetControl<SaveLoadMenu>("../SaveLoadMenu").SetSaveMode();
            GetControl("../SaveLoadMenu").Show(true, true);
            return true;
        }

        case "LoadGame":
        {
            GetControl<SaveLoadMenu>("../SaveLoadMenu").SetLoadMode();
            GetControl("../SaveLoadMenu").Show(true, true);
            return true;
        }

	    default:
	    {
	        return true;
	    }
	}
    
	
    }
}
