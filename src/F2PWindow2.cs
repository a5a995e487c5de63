/// <summary>
/// A popup whose Close button hides it and reopens the sibling MainMenu. Once buyFullVersion is
/// true, an update starts loading Location29 through Main.instance.LoadLocation and hides the
/// popup. Taps always report handled.
/// </summary>
public class F2PWindow2 : UIControl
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
				GetControl("../MainMenu").Show(true);
				return(true);
		}
		return(true);
	}
	public override void SceneObjectUpdate()
	{
		base.SceneObjectUpdate();
		if(Main.instance.buyFullVersion)
		{
			StartCoroutine(Main.instance.LoadLocation("Location29"));
			Show(false, false);
		}
	}
}
