/// <summary>
/// Hides itself when a tap's path is GamePadBack; every tap is reported as handled.
/// </summary>
public class GamePad : UIControl
{
	public override bool OnTapHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
	{
		if("GamePadBack" == path)
		{
			Show(false);
			return(true);
		}
		return(true);
	}
}
