/*
 * Handles the rate prompt's buttons and reports each choice as an analytics event. NoThanks and
 * ImReadyNow set the Rate preference to 1, which stops MainMenu from offering the prompt again.
 * Later and Close leave that preference unchanged, and Close is reported as Later.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class RateUs : UIControl
{
    public override void Show(bool show, bool attenuate = true)
    {
        base.Show(show, attenuate);
    }

    public override bool OnTapHandler(UIControl reciever, string path, Vector2 pointerPosition)
    {
        switch (reciever.name)
        {
	        case "NoThanks":
	            PlayerPrefs.SetInt("Rate", 1);
	            Show(false, true);


	            Analytics.CustomEvent("rateUs", new Dictionary<string, object>
	            {
	                {"control", "NoThanks"}
	            });

	            return true;
	        case "Later":
	            Show(false, true);


	            Analytics.CustomEvent("rateUs", new Dictionary<string, object>
	            {
	                {"control", "Later"}
	            });

	            return true;
	        case "ImReadyNow":
	            PlayerPrefs.SetInt("Rate", 1);
	            // The store page opens before the prompt hides.
	            Application.OpenURL("market://details?id=example.studio.game");
	            Show(false, true);


	            Analytics.CustomEvent("rateUs", new Dictionary<string, object>
	            {
	                {"control", "ImReadyNow"}
	            });

	            return true;

	        case "Close":
	            Show(false, true);


	            Analytics.CustomEvent("rateUs", new Dictionary<string, object>
	            {
	                {"control", "Later"}
	            });

	            return true;

	        default:
	            return true;
    	}
	}
}
