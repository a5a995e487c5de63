/*
 * Shows an intro screen and hands over to the main menu after four visible seconds or on the first
 * tap, hiding itself in both cases.
 */
using UnityEngine;

public class IntroMenu : UIControl
{
	private const float showTime = 4.0f;

	private float introStartTime;

    public override void Show(bool show, bool attenuate = true)
    {
        base.Show(show, attenuate);

		// The timer restarts on every Show call, including hides.
		introStartTime = Main.instance.TimeSinceAppStart();
    }

	public override void SceneObjectUpdate()
	{
		base.SceneObjectUpdate();

		if (Visible)
		{
			// Таймаут для отображения заставки
			if (Main.instance.TimeSinceAppStart() - introStartTime >= showTime)
			{
				Main.ui.ShowMainMenu();

				Show(false);
			}
		}
	}

	public override bool OnTapBeginHandler(UIControl reciever, string path, Vector2 pointerPosition)
	{
		Main.ui.ShowMainMenu();

		Show(false);

		return true;
	}
}
