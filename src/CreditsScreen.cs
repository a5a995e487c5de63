/// <summary>
/// Per-screen scroll factor and time rate read by Credits.
/// </summary>
public class CreditsScreen : UIControl
{
	public float scroll = 0.0f;
	public float frameRate = 0.5f;
}
