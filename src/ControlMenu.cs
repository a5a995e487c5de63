public class ControlMenu : UIControl {
    public override void Show(bool show, bool attenuate=true) {
        base.Show(show, attenuate);
    }

    public override bool OnTapHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition) {
	    switch(reciever.name) {
		    case "Classic":
				GetControl("../MAIN").Show(true, false);	
				Show(false, false);
				Main.instance.SettingsSetInterface(UIInterfaceType.oldschool);
				Main.instance.SettingsSave();
				Main.instance.MusicSetMusic(null);
				GetControl("../").Show(false, false);
				GetControl("../../videoPanel").Show(true);
#if !UNITY_WEBGL
#if UNITY_5_5_OR_NEWER
				UnityEngine.Analytics.Analytics.CustomEvent(
					"startGame",
					new System.Collections.Generic.Dictionary<string, object>
					{
						{ "typeControl", "Classic"}
					});
#else
				UnityEngine.Analytics.UnityAnalytics.CustomEvent(
					"startGame",
					new System.Collections.Generic.Dictionary<string, object>
					{
						{ "typeControl", "Classic"}
					});
#endif
#endif
				return(true);
			case "Easy":
				GetControl("../MAIN").Show(true, false);
				Show(false, false);
				Main.instance.SettingsSetInterface(UIInterfaceType.kiddy);
				Main.instance.SettingsSave();
				Main.instance.MusicSetMusic(null);
				GetControl("../").Show(false, false);
				GetControl("../../videoPanel").Show(true);
#if !UNITY_WEBGL
#if UNITY_5_5_OR_NEWER
				UnityEngine.Analytics.Analytics.CustomEvent(
					"startGame",
					new System.Collections.Generic.Dictionary<string, object>
					{
						{ "typeControl", "Easy"}
					});
#else
				UnityEngine.Analytics.UnityAnalytics.CustomEvent(
					"startGame",
					new System.Collections.Generic.Dictionary<string, object>
					{
						{ "typeControl", "Easy"}
					});
#endif
#endif
				return(true);
			case "Back":
				Show(false, false);
				GetControl("../MAIN").Show(true, false);
				return(true);
			default:return(true);
		}
	}
}
