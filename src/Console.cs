/// <summary>
/// Handles taps on an on-screen keyboard that edits the TextConsole text. Each key's name is
/// appended, upper-cased while caps lock is on, with Enter, Space and BackSpace as special keys.
/// Execute passes the text to the scenario loader: success hides the console, and failure replaces
/// the text with Error. CapsText toggles caps lock and its indicator animation.
/// </summary>
public class Console : UIControl
{
	private bool capsLock = false;

	public override bool OnTapHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
	{
		string counted = reciever.name;
		if(capsLock)
		{
			counted = counted.ToUpper();
		}
		string ccounted = GetControl<UITextButton>("TextConsole").text;
		switch(reciever.name)
		{
			case "Enter": counted = "\n"; break;
			case "Execute":
				if(false == Main.scenario.Load(ccounted))
				{
					ccounted = "Error";
					counted = string.Empty;
				}
				else
				{
					Show(false);
					return(true);
				}
			break;
			case "CapsText":
				capsLock = !capsLock;
				if(capsLock)
				{
					GetControl<UISpeedButton>("Caps").PlayAnimation("on".GetHashCode());
				}
				else
				{
					GetControl<UISpeedButton>("Caps").PlayAnimation("off".GetHashCode());
				}
				return(true);
			case "BackSpace":
				if(0 == ccounted.Length)
				{
					return(true);
				}
				ccounted = ccounted.Remove(ccounted.Length - 1);
				counted = string.Empty;
			break;
			case "Close": Show(false); return(true);
			case "Space": counted = " "; break;
			case "Console":
			return(true);
		}
		GetControl<UITextButton>("TextConsole").SetTextHard(ccounted + counted);
		return(true);
	}
}
