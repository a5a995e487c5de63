/// <summary>
/// A popup closed by its Close button. Once Main.instance.buyFullVersion is true, it hides itself
/// on every update, and every tap is reported as handled.
/// </summary>
public class F2PWindow : UIControl
{
	public override void Show(bool show, bool attenuate = true)
	{
		base.Show(show, attenuate);
	}
	
	public override bool OnTapHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
	{
		switch(reciever.name)
		{
			case "Buy":
				return(true);
			case "Close":
				Show(false, false);
				return(true);
		}
		return(true);
	}
	public override void SceneObjectUpdate()
	{
		base.SceneObjectUpdate();
		if(Main.instance.buyFullVersion)
		{
			Show(false, false);
		}
	}
}
